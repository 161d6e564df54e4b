/*
 * Plays the hipogrifo's body stages and flies it through three waypoints. Start sets stage 1, and
 * GetUpAnimation and ToFlyAnimation set stages 2 and 3 after short delays. LerpToPos1 calls
 * GM.TimerOn and starts the flight. Each time Update brings the body within 0.03 units of a
 * waypoint, the next leg begins with stage 4 and then 5. The third arrival stops the movement, the
 * timer and the audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HipogrifoM2L10 : MonoBehaviour
{
    private Animator bodyAnimations;
    public Animator flyAnimations;

    private Vector3 startPos;
    private Vector3 endPos;
    public Transform position1;
    public Transform position2;
    public Transform position3;

    private float currentLerpTime;
    private bool isLerp;
    private float lerpTime = 2f;
    private int nextPosition;
    private float perc;

    AudioSource audioSource;
    GameManager GM;

    private void Start() {
        GM = GameManager.instance;
        bodyAnimations = GetComponent<Animator>();
        bodyAnimations.SetInteger("stages", 1);
        // The first leg starts from this position, not from wherever the body is when LerpToPos1
        // is called.
        startPos = transform.position;
        endPos = position1.position;
        audioSource = GetComponent<AudioSource>();
    }

    public void GetUpAnimation() {

        StartCoroutine(GetUpBicuco());
    }
    private IEnumerator GetUpBicuco() {
        yield return new WaitForSeconds(2f);
        bodyAnimations.SetInteger("stages", 2);
    }

    public void ToFlyAnimation() {

        StartCoroutine(ToFlyBicuco());
        if (!audioSource.isPlaying) {
            audioSource.Play();
        }
    }
    private IEnumerator ToFlyBicuco() {
        yield return new WaitForSeconds(0.5f);
        bodyAnimations.SetInteger("stages", 3);
    }

    public void LerpToPos1() {
        GM.TimerOn();
        isLerp = true;
        nextPosition = 1;
        flyAnimations.SetInteger("stages", 1);
    }

    private void Update() {

        if (isLerp) {
            currentLerpTime += Time.deltaTime;

            if (currentLerpTime >= lerpTime) {
                currentLerpTime = lerpTime;
            }

            // Each leg takes lerpTime seconds regardless of its length. After 1 second of a
            // 2-second leg, perc is 0.5 and the body is halfway.
            perc = currentLerpTime / lerpTime;
            transform.position = Vector3.Lerp(startPos, endPos, perc);

            if (Vector3.Distance(transform.position, endPos) < 0.03f) {
                if (nextPosition == 3) { // pos 3
                    isLerp = false;
                    GM.TimerOff();
                    audioSource.Stop();

                } else if (nextPosition == 2) { // pos 2
                    startPos = transform.position;
                    endPos = position3.position;
                    bodyAnimations.SetInteger("stages", 5);
                    nextPosition = 3;

                } else if (nextPosition == 1) { // pos 1
                    startPos = transform.position;
                    endPos = position2.position;
                    bodyAnimations.SetInteger("stages", 4);
                    nextPosition = 2;
                }
                // Resets so that the next leg starts at perc 0 from the new startPos.
                currentLerpTime = 0;
            }
        }
    }
}
