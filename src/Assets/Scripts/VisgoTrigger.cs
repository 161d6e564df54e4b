/*
 * When a projectile enters, starts a 1.5-second attack on the parent VisgoDoDiabo, shows the
 * ball's damageSprite in birdFakeSprite and starts the ball's KillAfter coroutine; the attack
 * hides the sprite again.
 */
using UnityEngine;

public class VisgoTrigger : MonoBehaviour {
    private VisgoDoDiabo visgoDoDiabo;
    [SerializeField]
    public SpriteRenderer birdFakeSprite;

    private void Start() {
        visgoDoDiabo = GetComponentInParent<VisgoDoDiabo>();
        birdFakeSprite.enabled = false;
    }
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Projectile")) {
            visgoDoDiabo.PlayAtack(1.5f);
            BallDamage ballDamage = coll.GetComponent<BallDamage>();
            birdFakeSprite.sprite = ballDamage.damageSprite;
            ballDamage.StartCoroutine("KillAfter", 0);
            birdFakeSprite.enabled = true;
        }
    }
}
