/*
 * Tracks Voldemort's three hit points once the turban is gone. StartSlider, called by
 * Quirrell.TwoFaces, shows the health bar and allows damage. Each accepted projectile hit shrinks
 * the bar by a third of its starting width. The third hit kills him through
 * Quirrell.FinalAnimationQuirrell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoldemortDamage : MonoBehaviour {

	public GameObject slider;
	public Transform sliderHandler;
	private float decreaseLifeSlide;
	private float voldemortLife = 3;
	private bool turban = true;
	public Quirrell quirrell;
	private AudioSource audioS;
	private bool toDo = true;

	void Start () {
		slider.SetActive (false);	
		// For example, a handle width of 0.9 loses 0.3 per hit: 0.6, then 0.3, then 0.
		decreaseLifeSlide = sliderHandler.localScale.x / voldemortLife;
		audioS = GetComponent <AudioSource>();
	}

	public void StartSlider(){
		turban = false;
		slider.SetActive (true);
	}

	void OnCollisionEnter2D(Collision2D collision){
		if (collision.transform.CompareTag ("Projectile") && !turban && toDo) {
			toDo = false;
			audioS.Play ();
			var ball = collision.gameObject.GetComponent<BallDamage>();
			ball.StartCoroutine("KillAfter", 0);
			StartCoroutine (BirdHitVoldemort (1));
		}
	}

	IEnumerator BirdHitVoldemort(float time){
		voldemortLife--;
		float xSize = sliderHandler.localScale.x - decreaseLifeSlide;
		sliderHandler.localScale = new Vector3 (xSize,sliderHandler.localScale.y,sliderHandler.localScale.z);

		if (voldemortLife <= 0) {
			VoldemortDeath ();
			yield return null;
		}else{
			yield return new WaitForSeconds (time);
			toDo = true;
		}
	}

	void VoldemortDeath(){
		quirrell.FinalAnimationQuirrell ();
		slider.SetActive (false);
	}
}
