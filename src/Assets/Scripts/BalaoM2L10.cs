/*
 * On a collision with an object tagged "Trigger", plays the sound, makes the collider a trigger,
 * sets the animator's "boom" flag and disables the hinge joint.
 */
using UnityEngine;

public class BalaoM2L10 : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.transform.CompareTag("Trigger")) {
            GetComponent<AudioSource>().Play();
            GetComponent<Collider2D>().isTrigger = true;
            GetComponent<Animator>().SetBool("boom", true);
            GetComponent<HingeJoint2D>().enabled = false;
        }
    }

    public void DisableBalloon() {
        GetComponent<SpriteRenderer>().enabled = false;
    }
}
