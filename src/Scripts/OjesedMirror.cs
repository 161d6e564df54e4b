using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spins the mirror about Y after a projectile hits it and toggles the back side on each finished
/// turn. It tells Quirrell when the mirror reopens. Quirrell reads MirrorClosed and sets Rotate.
/// PhilosophicalStone resets the mirror, disables its collider and reveals the stone.
/// </summary>
public class OjesedMirror : MonoBehaviour {

	private bool rotate;
	private float speedRotate = 300f;
	public GameObject backSide;
	private bool mirrorClosed;
	/// <summary>
	/// Blocks new hits for 2 s after each accepted one: the 0.5 s wait plus the 1.5 s delay.
	/// </summary>
	private bool toDo = true;
	private float startRot;
	public Quirrell quirrell;
	public GameObject pedraFilosofal;
	private AudioSource audioSource;

	public bool Rotate {
		get{
			return rotate;
		}
		set{
			rotate = value;
		}
	}

	public bool MirrorClosed {
		get{
			return mirrorClosed;
		}set{
			mirrorClosed = value;
		}
	}

	void Start () {
		audioSource = GetComponent <AudioSource>();
		pedraFilosofal.SetActive (false);
		backSide.SetActive (false);
		startRot = transform.rotation.eulerAngles.y;
	}
	
	void Update () {
		if(rotate){
			RotateMirror ();
			// The turn ends when the quaternion's y component reaches the negative of the start
			// rotation's y. The rotation then snaps back to startRot.
			if (transform.rotation.y <= Quaternion.Euler (0, startRot, 0).y * -1) {
				rotate = false;
				// Each finished turn flips the state. Showing the back side closes the mirror.
				// Hiding it reopens the mirror and lets Quirrell step out.
				if (!backSide.activeSelf) {
					backSide.SetActive (true);
					mirrorClosed = true;
				} else {
					backSide.SetActive (false);
					mirrorClosed = false;
					quirrell.GoOutMirror();
				}
				transform.rotation = Quaternion.Euler(0,startRot,0);
			}
		}
	}

	void RotateMirror(){
		Quaternion rot = transform.rotation;
		// Recovers the current Y angle in degrees as 2·atan2(y, w), then adds 300 degrees per
		// second. At 60 fps that is 5 degrees per frame.
		float z = 2 * Mathf.Atan2 (rot.y, rot.w) * Mathf.Rad2Deg;
		z +=	speedRotate * Time.deltaTime;
		rot = Quaternion.Euler(0, z, 0); 
		transform.rotation = rot; 
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Projectile") && toDo) {
			// Rotation starts 0.5 s after the hit, inside the coroutine.
			StartCoroutine (DelayToNextRotate (1.5f));
		}
	}
	IEnumerator DelayToNextRotate(float delay){
		toDo = false;
		yield return new WaitForSeconds (0.5f);
		rotate = true;
		audioSource.Play ();
		yield return new WaitForSeconds (delay);
		toDo = true;
	}
	public void PhilosophicalStone (){
		DefaultStateMirror ();
		pedraFilosofal.SetActive (true);
	}

	public void DefaultStateMirror(){
		transform.rotation = Quaternion.Euler (0, startRot, 0);
		backSide.SetActive (false);
		mirrorClosed = false;
		// With the collider off, projectiles can no longer start rotations.
		GetComponent <Collider2D>().enabled = false;
	}

}
