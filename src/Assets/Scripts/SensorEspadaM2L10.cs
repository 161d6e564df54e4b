/*
 * When a Kill-tagged collider enters, stops the level timer, sets SensorEspada on the parent
 * MotorM2L10, and plays the child particles, particleSensorDown and a sound.
 */
using UnityEngine;

public class SensorEspadaM2L10 : MonoBehaviour {

	private MotorM2L10 motor;
	public ParticleSystem particleSensorDown;
	private GameManager GM;

	void Awake(){
		motor = GetComponentInParent<MotorM2L10> ();
	}

	void Start () {
		GM = GameManager.instance;
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Kill")) {
			GM.TimerOff ();
			motor.SensorEspada = true;
			GetComponentInChildren<ParticleSystem> ().Play ();
			particleSensorDown.Play ();
			GetComponent <AudioSource>().Play ();
		}
	}
}
