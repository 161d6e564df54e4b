/*
 * Plays this object's sound each time a Projectile collides with it.
 */
using UnityEngine;

public class IronSoundM2L9 : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.transform.CompareTag ("Projectile") ) {
			GetComponent <AudioSource>().Play ();
		}
	}
}
