/*
 * Lets the player pan the main camera with one finger and pinch-zoom with two, but only while
 * CameraFollow is not following. FixedUpdate reads the touches each step. Panning also needs the
 * PLAYING game state, a catapult that is not being pulled, and a size more than 0.5 below maxZoom.
 * After a swipe is released, the camera keeps gliding as the last swipe speed decays. Each zoom
 * recomputes CameraLimits, since the allowed x range changes with the view width, and LateUpdate
 * clamps x to the cached range.
 */
using UnityEngine;
public class CameraZoomMove : MonoBehaviour {
	[Header("Zoom Velocity")]
	public float orthoZoonSpeed;
	private float minZoom;
	private float maxZoom;
	private float minX;
	private float maxX;
	private float scrollVelocity;

	private bool invertMoveX;
	[Header("Inertia Velocity")]
	public float impulseMoveForce;
	private CameraFollow camFollow;
	private CameraLimits cameraLimits;
	private Touch[] touches;
	Vector2 scrollDirection = Vector2.zero;
	
	private Camera _camera;
	
	private GameManager GM;
	private float moveSensitivityX = 1;

	void Start(){
		_camera = Camera.main;
		camFollow = _camera.GetComponent<CameraFollow> ();
		cameraLimits = _camera.GetComponent<CameraLimits> ();
		GetLimits ();
		GM = GameManager.instance;
	}
	void GetLimits(){
		minX = cameraLimits.minX;
		maxX = cameraLimits.maxX;
		minZoom = cameraLimits.minZoom;
		maxZoom = cameraLimits.maxZoom;
	}
	void FixedUpdate(){
		touches = Input.touches;
		if(GM.gameState == GameState.PLAYING && GM.catapultState != CatapultState.PULLING && 
			!camFollow.IsFollow && _camera.orthographicSize < maxZoom-.5f){
			MoveHorizontal();
		}

		if(!camFollow.IsFollow){
			Zoom();
		}
	}
	void InertiaHorizontalMove(){
		if (touches.Length < 1 ) {
			if (scrollVelocity != 0){				
				float t = Time.deltaTime;
				// Each step keeps (1 - Δt) of the speed; with a 0.02 s step, 1000 px/s drops to
				// 980 px/s, so the glide fades gradually.
				float currentScrollVelocity =  Mathf.Lerp(scrollVelocity, 0, t);
				// Glides opposite to the swipe direction, matching the sign that dragging uses
				// while invertMoveX is false.
				_camera.transform.position += -(Vector3)scrollDirection.normalized * (currentScrollVelocity * impulseMoveForce) * Time.deltaTime;
				scrollVelocity = currentScrollVelocity;
				if (t >= 1)
					scrollVelocity = 0;
			}
			// Reaching either edge drops the remaining glide speed to zero.
			if(_camera.transform.position.x >= maxX || _camera.transform.position.x <= minX)
				scrollVelocity = 0;
		}
	}
	void MoveHorizontal(){
		if (touches.Length == 1) {
			// A new touch cancels any glide left over from the previous swipe.
			if (touches[0].phase == TouchPhase.Began){
				scrollVelocity = 0;
			}else if (touches [0].phase == TouchPhase.Moved) {				
				Vector2 deltaPosition = touches [0].deltaPosition;
				float movement = deltaPosition.x * moveSensitivityX * Time.deltaTime;				
				movement = invertMoveX ? movement : movement * -1;				
				_camera.transform.position += new Vector3 (movement, 0, 0);
				scrollDirection = touches[0].deltaPosition.normalized;
				scrollDirection.y = 0;
				// Swipe speed in pixels per second; a zero deltaTime would divide by zero, so it
				// counts as no speed.
				if(touches[0].deltaTime != 0)
					scrollVelocity = touches[0].deltaPosition.magnitude / touches[0].deltaTime;
				else
					scrollVelocity = 0;
			}
		}
		// Limits are refreshed before the glide so it stops at the current edges.
		GetLimits ();
		InertiaHorizontalMove ();
	}
	void Zoom(){
		if (touches.Length == 2) {
			Vector2 cameraViewSize = new Vector2 (_camera.pixelWidth, _camera.pixelHeight);
			
			Touch touchZero = touches [0];
			Touch touchOne = touches [1];
			
			// The previous finger positions are rebuilt from the deltas. When the fingers close,
			// difference is positive and the size grows, which zooms out.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
			
			float difference = prevMagnitude - currentMagnitude;
			// Shifts the camera by the old finger midpoint's world offset before resizing, and
			// back by the new midpoint's offset after. This keeps the point between the fingers
			// roughly fixed on screen.
			_camera.transform.position += _camera.transform.TransformDirection (new Vector3 ((touchZeroPrevPos.x + touchOnePrevPos.x - cameraViewSize.x)
			                                                                      * _camera.orthographicSize / cameraViewSize.y, 0, 0));
			_camera.orthographicSize += difference * orthoZoonSpeed;
			// The result always lies between minZoom - 0.001 and maxZoom - 0.001.
			_camera.orthographicSize = Mathf.Clamp (_camera.orthographicSize, minZoom, maxZoom) - .001f;
			_camera.transform.position -= _camera.transform.TransformDirection (new Vector3 ((touchZero.position.x + touchOne.position.x - cameraViewSize.x)
			                                                                      * _camera.orthographicSize / cameraViewSize.y, 0, 0));
			
			cameraLimits.CalculateLevelBounds ();
			GetLimits ();
		}
	}
	void LateUpdate(){
		Vector3 cameraPosition = _camera.transform.position;
		cameraPosition.x = Mathf.Clamp (cameraPosition.x, minX, maxX);
		_camera.transform.position = cameraPosition;
	}
	


}
