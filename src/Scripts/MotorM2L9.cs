/*
 * Destroys the motor's game object when a Trigger-tagged collider enters it.
 */
using UnityEngine;

public class MotorM2L9 : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Trigger")) {
			DestroyMotor ();
		}
	}

	void DestroyMotor(){
		Destroy (this.gameObject);
	}

}
