/*
 * Starts the BallDamage.KillAfter coroutine with argument 0 on any Projectile that enters this
 * trigger.
 */
using UnityEngine;

public class QuirrellCollider : MonoBehaviour {
    
	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Projectile")) {
			var ball = coll.GetComponent<BallDamage> ();
			ball.StartCoroutine ("KillAfter",0);
		}
	}

}
