/*
 * Explodes on a collision with anything not tagged "Projectile" or "Link". It shows xplode, hides
 * the renderer, makes the body kinematic, passes 500 to GM.SetCurrentScore and destroys itself
 * after 0.7 seconds.
 */
using UnityEngine;

public class Lampeao : MonoBehaviour {
    public GameObject xplode;

    private GameManager GM;

    private int scoreValue = 500;

    private void Awake() {
        xplode.SetActive(false);
    }

    private void Start() {
        GM = GameManager.instance;
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        if (!coll.gameObject.CompareTag("Projectile") && !coll.gameObject.CompareTag("Link")) {
            Xplode();
        }
    }

    private void Xplode() {
        // Awake hides xplode, so an active xplode marks an explosion already under way and
        // prevents a second score.
        if (xplode.activeSelf)
            return;
        xplode.SetActive(true);
        GetComponent<Renderer>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;

        GM.SetCurrentScore(scoreValue);

        Invoke("Disable", 0.7f);
    }

    private void Disable() {
        xplode.SetActive(false);
        Destroy(gameObject);
    }
}
