/*
 * Computes the x range the camera centre may take so the visible width stays inside a map sized in
 * Awake from maxZoom. It also holds the zoom range that the other camera scripts read.
 */
using UnityEngine;

public class CameraLimits : MonoBehaviour {
	Camera _Camera;
	float horizontalExtent;
	public float minX, maxX;
	public float minZoom = 10, maxZoom = 16;
	
	void Awake(){
		_Camera = Camera.main;

		float mapWidth = 2.0f * maxZoom + buffer;
		float mapHeight = mapWidth * _Camera.aspect + buffer;
		
		this.mapHeight = mapWidth;
		this.mapWidth = mapHeight;
		
		CalculateLevelBounds ();
	}

	float mapWidth = 1280;
	float mapHeight = 720;
	float buffer = .3f;
	public void CalculateLevelBounds(){
		// Half the visible world width; e.g. size 10 at 16:9 gives about 17.78.
		horizontalExtent = _Camera.orthographicSize * Screen.width / Screen.height;
		minX = horizontalExtent - mapWidth / 2.0f;
		maxX = mapWidth / 2.0f - horizontalExtent;
	}


}
