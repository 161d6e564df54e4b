/*
 * A stone that, on hitting a Structure-tagged object, breaks both apart, awards 600 points and
 * starts the timer. It then pulls the sword out by shrinking a spring joint. Both objects become
 * triggers with hidden sprites, so they stop blocking while their particles play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PedraEspadaM2L10 : MonoBehaviour {

	public SpringJoint2D molaSensorEspadaUp;
	private ParticleSystem pedraXplode;
	private GameManager GM;
	private float rateDistance = 0.3f;
	private int scoreValue = 600;
	private float velPuxeEspada = 0.004f;
	
	void Awake () {
		// The spring stays off until EspadaGo, so the sword is not pulled before the stone breaks.
		molaSensorEspadaUp.enabled = false;
		pedraXplode = GetComponentInChildren<ParticleSystem> ();
	}

	void Start () {
		GM = GameManager.instance;
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.transform.CompareTag ("Structure")) {
			GM.TimerOn ();
			pedraXplode.Play ();
			coll.transform.GetComponentInChildren<ParticleSystem> ().Play ();
			coll.gameObject.GetComponent <Collider2D>().isTrigger = true;
			coll.gameObject.GetComponent <SpriteRenderer> ().enabled = false;
			coll.gameObject.GetComponent <Rigidbody2D>().isKinematic = true;
			GetComponent <SpriteRenderer> ().enabled = false;
			GetComponent <Collider2D>().isTrigger = true;
			GetComponent <AudioSource>().Play ();
			GM.SetCurrentScore (scoreValue);
			StartCoroutine (EspadaGo ());
		}
	}

	IEnumerator EspadaGo(){
		yield return new WaitForSeconds (1.8f);
		molaSensorEspadaUp.enabled = true;
		// Distance drops by 0.3 at each step, about once per frame because the 0.004 s wait is
		// shorter than a frame. For example, a start of 1.9 goes 1.6, 1.3, 1.0, 0.7, 0.4 and
		// stops.
		var distance = molaSensorEspadaUp.distance;
		do{
			yield return new WaitForSeconds (velPuxeEspada);
			distance -= rateDistance;
			molaSensorEspadaUp.distance = distance;
		}while(distance>=0.5f);
	}
}
