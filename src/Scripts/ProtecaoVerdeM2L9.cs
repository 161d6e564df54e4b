/*
 * A protective cover that, when struck by a Kill-tagged object, plays its explosion, hides itself
 * and the pipes, and shows the pipe particles. One second later it destroys itself and protecao.
 */
using UnityEngine;

public class ProtecaoVerdeM2L9 : MonoBehaviour {

	public GameObject protecao;
	public GameObject pipes;
	public GameObject particlesPipes;

	void Awake () {
		particlesPipes.SetActive (false);
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.transform.CompareTag ("Kill")) {
			Xplode ();
		}
	}

	void Xplode(){
		GetComponentInChildren<ParticleSystem> ().Play ();
		GetComponent <Renderer>().enabled = false;
		GetComponent <BoxCollider2D>().enabled = false;
		particlesPipes.SetActive (true);
		pipes.SetActive (false);
		// Invoke calls the local Destroy() by name. Renderer and collider are already off, so the
		// particles play for that second.
		Invoke ("Destroy", 1f);
	}

	void Destroy(){
		Destroy (protecao);
		Destroy (this.gameObject);
	}
}
