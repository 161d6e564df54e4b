/*
 * A projectile that enters the harp while Fofo is awake plays the harp clip with particles and
 * puts Fofo to sleep, using timings taken from the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FofoArpa : MonoBehaviour {
    private Fofo fofo;
    private AudioSource audioSource;
    private ParticleSystem particles;
    private float clipLenght;

    private void Start() {
        fofo = FindObjectOfType<Fofo>();
        audioSource = GetComponent<AudioSource>();
        particles = GetComponentInChildren<ParticleSystem>();
        clipLenght = audioSource.clip.length;
    }
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Projectile") && !fofo.IsSleeping) {
            audioSource.Play();
            StartCoroutine(MusicalParticles());

            // Fofo falls asleep after a quarter of the clip and wakes when the clip ends. For
            // example, an 8-second clip gives a delay of 2 and a sleepTime of 6.
            float delay = clipLenght / 4;
            float sleepTime = clipLenght - delay;
            fofo.Sleep(sleepTime, delay);
        }
    }
    private IEnumerator MusicalParticles() {
        particles.Play();

        float sobra = 2f;
        // Particles stop 2 seconds before the clip ends.
        yield return new WaitForSeconds(clipLenght - sobra);
        particles.Stop();
    }
}
