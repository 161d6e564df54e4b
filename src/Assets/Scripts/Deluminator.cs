/*
 * Sends lumin from ponteira out to lightTarget and back, using the go and back flags that Update
 * reads each frame. A projectile hitting the anchored deluminator fires "open". LuminGoEnvent then
 * starts the outbound leg, and GoRoutine holds lumin at the target while its particles play for
 * timeToBack seconds. The return leg fires "close" near ponteira, and LuminBackEnvent ends the
 * cycle and turns the collider back on after 2 seconds. TurnOnOfLumin only flips visibility, so
 * the calls must keep alternating (on, off, on, off) for lumin to end each cycle hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Deluminator : MonoBehaviour {
    public const float timeToBack = 5f;

    public Transform lumin;
    public Transform lightTarget;
    public Transform ponteira;
    private float speed = 5f;
    private bool go, back;
    private bool isAnchored = true;
    private Collider2D deluminatorCollider;
    private Animator animator;
    private AudioSource audioSource;
    private bool doAnim = true;

    private void Start() {
        lumin.gameObject.SetActive(false);
        lumin.position = ponteira.position;
        animator = GetComponent<Animator>();
        deluminatorCollider = GetComponent<Collider2D>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Update() {
        if (go) {
            // Lerp with Time.deltaTime * speed closes a fixed share of the remaining gap each
            // frame (at 60 fps about 5/60, or 8%), so lumin never lands exactly on the target and
            // a distance threshold ends the leg.
            lumin.position = Vector3.Lerp(lumin.position, lightTarget.position, Time.deltaTime * speed);
            float distance = Vector3.Distance(lumin.position, lightTarget.position);
            if (distance < 1f) {
                go = false;
                StartCoroutine(GoRoutine(timeToBack));
            }
        }
        if (back) {
            lumin.position = Vector3.Lerp(lumin.position, ponteira.position, Time.deltaTime * speed);
            float distance = Vector3.Distance(lumin.position, ponteira.position);

            // doAnim lets "close" and its sound fire only once per return leg; LuminBackEnvent
            // re-arms it.
            if (distance < 2f && doAnim) {
                doAnim = false;
                animator.SetTrigger("close");
                audioSource.Play();
            }

        }
    }

    private IEnumerator GoRoutine(float time) {
        ParticleSystem light = lightTarget.GetComponentInChildren<ParticleSystem>();
        light.Play();
        TurnOnOfLumin();
        yield return new WaitForSeconds(time);
        light.Stop();
        lumin.position = lightTarget.position;
        TurnOnOfLumin();
        back = true;
    }
    private void BackRoutine() {
        animator.SetTrigger("open");
        audioSource.Play();
    }
    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.transform.CompareTag("Projectile") && isAnchored) {
            animator.SetTrigger("open");
            audioSource.Play();
        }
    }

    public void LuminGoEnvent() {
        TurnOnOfLumin();
        go = true;
        deluminatorCollider.enabled = false;
        isAnchored = false;
    }
    public void LuminBackEnvent() {
        back = false;
        doAnim = true;
        TurnOnOfLumin();
        lumin.position = ponteira.position;
        StartCoroutine(DelayReativaCollider(2f));
        isAnchored = true;
    }
    private IEnumerator DelayReativaCollider(float time) {
        yield return new WaitForSeconds(time);
        deluminatorCollider.enabled = true;
    }

    private void TurnOnOfLumin() {
        lumin.gameObject.SetActive(!lumin.gameObject.activeInHierarchy);
    }

}
