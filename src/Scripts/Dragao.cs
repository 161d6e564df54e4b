/*
 * Moves the dragon in straight legs. On enable it rises vertically to height posY, then flies to
 * target, explodes there, and flies to finalPos. Each leg resets startTime, startPos, endPos and
 * journeyLength. FixedUpdate lerps by elapsed time times speed over the leg length, and a leg ends
 * within 0.03 units of its end.
 */
using UnityEngine;

public class Dragao : MonoBehaviour {

	private Vector3 startPos;
	private Vector3 endPos;
	public float posY;
	public float speedUp;
	public float speedTarget;
	public Transform finalPos;
	private bool getUp;
	private bool goFollow;
	private float startTime;
	private float journeyLength;
	public Transform target;
	private ParticleSystem xplode;
	private Collider2D colliderXplode;
	private float distCovered;
	private float fracJourney;

	void Awake () {
		xplode = GetComponentInChildren<ParticleSystem> ();
		colliderXplode = GetComponentInChildren<Collider2D> ();
		// The explosion collider stays off until the dragon reaches target.
		colliderXplode.enabled = false;
	}

	void OnEnable(){
		startTime = Time.time;
		startPos = transform.position;
		endPos = new Vector3 (startPos.x, posY, 0f);
		journeyLength = Vector3.Distance (startPos, endPos);
		getUp = true;
	}

	void FixedUpdate () {
		if (getUp) {
			// The fraction grows linearly. For example, a 6-unit rise at speedUp 2 reaches 1 after
			// 3 s. Lerp clamps anything past 1 to endPos.
			distCovered = (Time.time - startTime) * speedUp;
			fracJourney = distCovered / journeyLength;
			transform.position = Vector3.Lerp (startPos, endPos, fracJourney);
			if(Vector3.Distance(transform.position,endPos) < 0.03f){
				getUp = false;
				StartFollowTarget ();
			}
		}

		if (goFollow) {
			distCovered = (Time.time - startTime) * speedTarget;
			fracJourney = distCovered / journeyLength;
			transform.position = Vector3.Lerp (startPos, endPos, fracJourney);
			if(Vector3.Distance(transform.position,endPos) < 0.03f){
				goFollow = false;
				// Arriving at finalPos ends all movement. Any other arrival counts as reaching
				// target, which fires the explosion and the last leg.
				if (endPos == finalPos.position)
					return;
				xplode.Play ();
				colliderXplode.enabled = true;
				StartFollowFinalPositon();
			}
		}
	}

	void StartFollowTarget(){
		startTime = Time.time;
		startPos = transform.position;
		// The target position is captured once here, so later movement of target is not followed.
		endPos = target.position;
		journeyLength = Vector3.Distance (startPos, endPos);
		goFollow = true;
	}

	void StartFollowFinalPositon(){
		startTime = Time.time;
		startPos = transform.position;
		endPos = finalPos.position;
		journeyLength = Vector3.Distance (startPos, endPos);
		goFollow = true;
	}
}
