/*
 * Plays the attached AudioSource on any 2D collision whose relative speed is above 2 units per
 * second, so gentle contacts stay silent.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySound : MonoBehaviour
{
    private AudioSource audioSource;
    private float rateImpact = 2f;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.relativeVelocity.magnitude > rateImpact){
            audioSource.Play();
        }
    }
}
