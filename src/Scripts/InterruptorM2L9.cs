/*
 * A switch that, when hit by a Projectile or Trigger object, makes both tower bodies and the motor
 * body dynamic so physics takes over, and plays the motor's sound. Each such hit repeats this and
 * replays the sound.
 */
using UnityEngine;

public class InterruptorM2L9 : MonoBehaviour {

	public Rigidbody2D bodyTorreDir;
	public Rigidbody2D bodyTorreEsq;
	public GameObject motor;
	private Rigidbody2D bodyMortor;
	private AudioSource audioMotor;

	void Start () {
		bodyMortor = motor.GetComponent <Rigidbody2D>();
		audioMotor  = motor.GetComponent <AudioSource>();
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.gameObject.CompareTag ("Projectile") || coll.gameObject.CompareTag ("Trigger")) {
			LigaMotor ();
		}
	}

	void LigaMotor(){
		bodyTorreDir.isKinematic = false;
		bodyTorreEsq.isKinematic = false;
		bodyMortor.isKinematic = false;
		audioMotor.Play ();
	}
}
