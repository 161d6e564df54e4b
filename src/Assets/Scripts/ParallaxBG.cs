/*
 * Scrolls this object's texture horizontally with its own x position. The offset is scaled by
 * 1/localScale.x, divided by parallax and multiplied by foreForce.
 */
using UnityEngine;

public class ParallaxBG : MonoBehaviour {
	public float parallax;
	public float foreForce;
	float minX;
	float maxX;
	CameraLimits cameraLimits;
	MeshRenderer mr;
	private Vector2 offset;
	void Start () {
		cameraLimits = Camera.main.GetComponent<CameraLimits> ();
		minX = cameraLimits.minX;
		maxX = cameraLimits.maxX;
		mr = GetComponent<MeshRenderer> ();
	}

	void FixedUpdate () {
		Material mat = mr.material;
		offset = mat.mainTextureOffset;
		
		offset.x = transform.position.x / transform.localScale.x / parallax*foreForce;
		
		mat.mainTextureOffset = offset;
	}
}
