/*
 * Plays a sound on every collision. The first collision also starts the timer, and unless it came
 * from a Trigger object, the timer stops 6 s later. Disabling the potion also stops the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PotionM2L10 : MonoBehaviour {

	private GameManager GM;
	private bool toDo = true;

	void Start () {
		GM = GameManager.instance;
	}

	void OnCollisionEnter2D(Collision2D coll){
		GetComponent <AudioSource>().Play ();
		if (toDo) {
			toDo = false;
			GM.TimerOn ();
			if (!coll.transform.CompareTag ("Trigger")) {
				StartCoroutine (TimerOfManual ());
			}
		}
	}

	IEnumerator TimerOfManual(){
		yield return new WaitForSeconds (6);
		GM.TimerOff ();
	}

	void OnDisable(){
		GM.TimerOff ();
	}
}
