/*
 * When a Kill-tagged collider enters, makes this road piece dynamic so it falls, then destroys it
 * after a random delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadStructsM2L8 : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Kill")) {
			print ("KILL ROAD ");
			GetComponent <Rigidbody2D>().isKinematic = false;
			StartCoroutine (DestroyObjs());
		}
	}

	IEnumerator DestroyObjs (){
		// The int overload of Random.Range excludes the max, so the delay is a whole 1, 2, 3 or 4
		// seconds.
		float rand = Random.Range (1,5);
		yield return new WaitForSeconds(rand);
		Destroy (this.gameObject);
	}
}
