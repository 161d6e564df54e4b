/*
 * Starts each trigger's animation after a random 0.2–1 s delay at a random 0.5–1.5× speed, so
 * several triggers animate out of step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChessTriggerAnimatorControll : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
        float delay = Random.Range(0.2f, 1f);
        StartCoroutine(StartDelayAnimation(delay));
    }
    IEnumerator StartDelayAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);
        float randSpeed = Random.Range(0.5f, 1.5f);
        animator.speed = randSpeed;
        animator.SetBool("startAnim", true);
    }
}
