/*
 * Animates the attack through the "startAtack" flag. PlayAtack holds the attack for the given time
 * and hides each child trigger's fake bird sprite. It then keeps attacking while inLight stays
 * true, checking once per second. The timed InLight overload plays a short attack only when no
 * attack is running; the other overload only updates inLight, which can end a waiting attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VisgoDoDiabo : MonoBehaviour {

    private AudioSource audioSource;
    private Animator animator;
    private VisgoTrigger[] triggers;
    private bool inLight;
    private bool inAtack;

    public void InLight(bool isLight, float time) {
        inLight = isLight;
        if (!inAtack) {
            StartCoroutine(PlayInLight(time));
        }
    }

    public void InLight(bool isLight) {
        inLight = isLight;
    }

    private void Start() {
        triggers = GetComponentsInChildren<VisgoTrigger>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(InIdle());
    }

    private IEnumerator InIdle() {
        float delay = Random.Range(0f, 2f);
        yield return new WaitForSeconds(delay);
        animator.SetTrigger("startIdle");
    }

    public void PlayAtack(float time) {
        StartCoroutine(Atack(time));
    }

    private IEnumerator Atack(float time) {
        inAtack = true;
        audioSource.PlayDelayed(0.2f);
        animator.SetBool("startAtack", true);
        yield return new WaitForSeconds(time);

        if (triggers.Length > 0) {
            for (int i = 0; i < triggers.Length; i++) {
                triggers[i].birdFakeSprite.enabled = false;
            }
        }

        if (inLight) {
            // inAtack stays true during this wait, so timed InLight calls do not start PlayInLight
            // on top of it.
            while (inLight) {
                yield return new WaitForSeconds(1f);
            }
        }
        animator.SetBool("startAtack", false);
        inAtack = false;
    }

    private IEnumerator PlayInLight(float time) {
        animator.SetBool("startAtack", true);
        yield return new WaitForSeconds(time);
        animator.SetBool("startAtack", false);
    }

}
