/*
 * Opens the door when an object tagged "Trigger" enters its trigger collider. The open animation
 * fires at once and the sound follows 0.2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorM3L8 : MonoBehaviour
{
    private Animator animator;
    private AudioSource audioSource;

    private void Start()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Trigger")){
            StartCoroutine(OpenDoor(coll.gameObject));
        }
    }

    IEnumerator OpenDoor(GameObject key)
    {        
        animator.SetTrigger("open");     
        float delay = 0.2f;
        yield return new WaitForSeconds(delay);
        audioSource.Play();
    }
}
