/*
 * Sets SensorAlavanca on the parent MotorM2L10 and plays a sound whenever a Projectile enters.
 * Each repeat entry sets the flag again and replays the sound.
 */
using UnityEngine;

public class SensorAlavancaM2L10 : MonoBehaviour {

	private MotorM2L10 motor;
	
	void Awake () {
		motor = GetComponentInParent<MotorM2L10>();	
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Projectile")) {
			motor.SensorAlavanca = true;
			GetComponent<AudioSource> ().Play ();
		}
	}
}
