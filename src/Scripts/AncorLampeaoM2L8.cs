/*
 * On hitting a Structure, frees the lantern from its hinge and makes its body dynamic so it falls.
 * The prints log every collision and the Structure case.
 */
using UnityEngine;

public class AncorLampeaoM2L8 : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D coll){
		print ("Collider");
		if (coll.transform.CompareTag ("Structure")) {
			print ("Structure Collider");
			var hinge = GetComponent<HingeJoint2D> ();
			hinge.connectedBody = null;
			hinge.enabled = false;
			GetComponent<Rigidbody2D> ().isKinematic = false;
		}
	}
}
