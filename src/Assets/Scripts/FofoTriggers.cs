using UnityEngine;

public class FofoTriggers : MonoBehaviour {
    public FofoBodyPart bodyPart;
    private Fofo fofo;

    private void Start() {
        fofo = GetComponentInParent<Fofo>();
    }
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Projectile") && !fofo.IsSleeping) {
            BallDamage aux = coll.GetComponent<BallDamage>();
            fofo.KillBird(aux, bodyPart);
        }
    }
}
