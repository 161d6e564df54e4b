/*
 * Passes a projectile that enters this body-part trigger to the parent Fofo's KillBird, along with
 * this bodyPart, unless Fofo is sleeping.
 */
using UnityEngine;

public class FofoTriggers : MonoBehaviour {
    public FofoBodyPart bodyPart;
    private Fofo fofo;

    private void Start() {
        fofo = GetComponentInParent<Fofo>();
    }
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Projectile") && !fofo.IsSleeping) {
            fofo.KillBird(coll.GetComponent<BallDamage>(), bodyPart);
        }
    }
}
