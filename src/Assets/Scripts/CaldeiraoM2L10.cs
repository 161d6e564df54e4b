/*
 * When a "Kill"-tagged collider enters, turns off the first AreaEffector2D on this object or its
 * children, plays the sound, swaps soul particles for smoke and destroys the entering object.
 */
using UnityEngine;

public class CaldeiraoM2L10 : MonoBehaviour
{
    public ParticleSystem soulParticles;
    public ParticleSystem smokeParticles;

    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Kill")) {
            GetComponentInChildren<AreaEffector2D>().enabled = false;
            GetComponent<AudioSource>().Play();
            soulParticles.Stop();
            smokeParticles.Play();
            Destroy(coll.gameObject);
        }
    }
}
