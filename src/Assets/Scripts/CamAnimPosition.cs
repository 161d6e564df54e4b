/*
 * Pans the main camera horizontally toward the object tagged Catapult while AnimToStart is set,
 * and clamps the camera's x to the CameraLimits range every frame. Any touch cancels the pan in
 * Update. FixedUpdate eases only while the orthographic size is more than 0.5 below maxZoom. The
 * pan also ends once the camera is within 0.5 units of CameraLimits.minX, which is not the
 * catapult's x.
 */
using UnityEngine;

public class CamAnimPosition : MonoBehaviour {
	Transform catapultPos;
	public float lerpSpeed;
	CameraLimits cameraLimits;
	Camera _Camera;
	bool animToStartPos;
	float maxZoom;
	public bool AnimToStart {
		get{
			return animToStartPos;
		}
		set {
			animToStartPos = value;
		}
	}
	void Start () {
		_Camera = Camera.main;
		cameraLimits = GetComponent<CameraLimits> ();
		maxZoom = cameraLimits.maxZoom;
		GameObject catapultGameObject = GameObject.FindGameObjectWithTag("Catapult");
		catapultPos = catapultGameObject.transform;
	}

	void Update () {
		if (Input.touchCount > 0) {
			animToStartPos=false;
		}
	}

	void FixedUpdate(){
		if (cameraLimits == null) {
			return;
		}
		if(animToStartPos && _Camera.orthographicSize < maxZoom-.5f){
			AnimeToStartPosition();
		}
	}
	void AnimeToStartPosition(){
		Vector3 currentPos = _Camera.transform.position;
		Vector3 targetPosition = new Vector3 (catapultPos.position.x, currentPos.y, currentPos.z);
		float t = Time.deltaTime * lerpSpeed;
		// Eases t with 1 - cos(t·π/2); e.g. lerpSpeed 2 with a 0.02 s step gives t = 0.04, which
		// becomes about 0.002, so each step covers a small share of the remaining gap.
		t = 1.0f - Mathf.Cos( t * Mathf.PI * 0.5f);
		currentPos = Vector3.Lerp (currentPos, targetPosition, t);
		_Camera.transform.position = currentPos;
		StopAnim ();
	}
	void StopAnim(){
		Vector3 finalTargetPosition = new Vector3 (cameraLimits.minX, 
		                                   _Camera.transform.position.y, 
		                                   _Camera.transform.position.z);
		if(Vector3.Distance(_Camera.transform.position,finalTargetPosition) < .5f) {
			animToStartPos=false;
		}
	}
	void LateUpdate(){
		Vector3 cameraPosition = _Camera.transform.position;
		cameraPosition.x = Mathf.Clamp (cameraPosition.x, cameraLimits.minX, cameraLimits.maxX);
		_Camera.transform.position = cameraPosition;
	}

}
