/*
 * When a Trigger-tagged collider enters the egg, plays that collider's particles and its parent's
 * sound. After 0.5 s the egg hatches: the dragon is moved to the egg's position and activated,
 * which starts its rise through Dragao.OnEnable. The cauldron bubbles then stop and the egg is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OvoDeDragao : MonoBehaviour {

	public GameObject dragao;
	public ParticleSystem bubblesCaldeirao;
	
	void Awake () {
		// The dragon stays inactive until hatching, so its OnEnable takes the egg's position as
		// the start.
		dragao.SetActive (false);
	}
	
	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Trigger")) {
			coll.GetComponent <ParticleSystem> ().Play ();
			coll.GetComponentInParent<AudioSource>().Play ();
			StartCoroutine ("ChocaOvo");
		}

	}

	IEnumerator ChocaOvo(){
		yield return new WaitForSeconds (0.5f);
		GetComponent<SpriteRenderer> ().enabled = false;
		GetComponent<Rigidbody2D> ().isKinematic = false;
		dragao.transform.position = this.transform.position;
		dragao.SetActive (true);
		bubblesCaldeirao.Stop ();
		Destroy (this.gameObject);
	}
}
