/*
 * Stops the level timer 5 s after the stone appears. On the first projectile hit it loads and
 * plays a clip, restarts the timer, hides itself and explodes. After the clip's length it stops
 * the timer again and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PedraFilosofal : MonoBehaviour {

	public ParticleSystem explodeParticle;
	private AudioSource audioSource;
	private bool toDo = true;

	void Start () {
		audioSource = GetComponent <AudioSource>();
		StartCoroutine (StopTimer ());
	}

	IEnumerator StopTimer(){
		yield return new WaitForSeconds (5);
		GameManager.instance.TimerOff ();
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Projectile") && toDo) {
			string pathStr = "Sounds/FinalStoneHold";
   			// The clip's length becomes the destroy delay, so the object holding the AudioSource
   			// is not destroyed before the sound ends.
   			AudioClip audioClip = Resources.Load (pathStr , typeof(AudioClip)) as AudioClip;
   			audioSource.clip = audioClip;
			audioSource.Play ();

			GameManager.instance.TimerOn ();
			toDo = false;
			// Collider and sprite are turned off instead of destroying the object now, so its
			// AudioSource keeps playing.
			GetComponent <Collider2D>().enabled = false;
			GetComponent <SpriteRenderer> ().enabled = false;
			explodeParticle.Play ();
			StartCoroutine (DestroyStone (audioClip.length));
		}
	}

	IEnumerator DestroyStone(float delay){
		yield return new WaitForSeconds (delay);
		GameManager.instance.TimerOff ();
		Destroy (this.gameObject);
	}
}
