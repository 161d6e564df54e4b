/*
 * Moves each background by the camera's movement this frame, times a factor taken from that
 * background's depth. It runs in LateUpdate, after the camera has moved.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
    public Transform[] backgrounds;
    private float[] parallaxScales;
    public float smooth;

    private Vector3 previousCameraPosition;

    void Start() {
        this.previousCameraPosition = transform.position;
        this.parallaxScales = new float[backgrounds.Length];

        for (int i = 0; i < this.parallaxScales.Length; i++) {
            // The factor is minus the z position. With smooth 10, a background at z 5 gets -5 and
            // moves +0.5 for each +1 the camera moves, so it trails the camera by half.
            this.parallaxScales[i] = this.backgrounds[i].position.z * -1f;
        }
    }

    void LateUpdate() {
        for (int i = 0; i < this.backgrounds.Length; i++) {
            Vector3 parallax = (this.previousCameraPosition - this.transform.position) * (this.parallaxScales[i] / this.smooth);
            this.backgrounds[i].position = new Vector3(this.backgrounds[i].position.x + parallax.x, this.backgrounds[i].position.y + parallax.y, this.backgrounds[i].position.z + parallax.z);
        }
        this.previousCameraPosition = this.transform.position;
    }
}
