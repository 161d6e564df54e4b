/*
 * Breaks when a projectile hits it, or when it strikes a "Structure" or "Ground" object faster
 * than maxImpact. Breaking stops physics, hides the sprites, plays the child particles, passes
 * scoreValue to GM.SetCurrentScore and destroys the object 2 seconds later. Other knocks with a
 * relative speed above 2 play a collide sound. Start turns that sound off when a
 * GaiolaDiabreteControll is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gaiola : MonoBehaviour {
    [SerializeField]
    public int scoreValue = 2000;

    public GameObject sprites;
    private AudioSource audioGaiola;

    private GameManager GM;

    [SerializeField]
    public float maxImpact = 5f;

    [Header("Anula bird na colisao")] public bool stopBird;
    [Header("Opcao som ao coldir")] public bool withCollideSound = true;

    private void Awake() {
        audioGaiola = GetComponent<AudioSource>();
    }

    private void Start() {
        GM = GameManager.instance;

        if (GetComponent<GaiolaDiabreteControll>() != null) {
            withCollideSound = false;
        }
    }
    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.transform.CompareTag("Projectile")) {
            if (stopBird) {
                BallDamage ball = coll.transform.GetComponent<BallDamage>();
                // With stopBird set, starts the projectile's KillAfter coroutine with 0 as its
                // argument.
                ball.StartCoroutine("KillAfter", 0);
            }
            DisableGaiola();
            PlayAudioResources("GaiolaExplode");
        } else if (withCollideSound) {
            if (coll.relativeVelocity.magnitude > 2) {
                PlayAudioResources("GaiolaCollide");
            }

        }

        // A Structure hit at speed 6 against a maxImpact of 5 runs both branches: the collide clip
        // starts, and then the explode clip replaces it on the same AudioSource.
        if (coll.transform.CompareTag("Structure") || coll.transform.CompareTag("Ground")) {
            if (coll.relativeVelocity.magnitude > maxImpact) {
                DisableGaiola();
                PlayAudioResources("GaiolaExplode");
            }
        }
    }

    private void DisableGaiola() {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // body.simulated serves as the broken flag, so the score and particles happen once even
        // when both branches call this during one collision.
        if (body.simulated) {
            body.simulated = false;
            sprites.SetActive(false);
            GetComponentInChildren<ParticleSystem>().Play();
            GM.SetCurrentScore(scoreValue);
            StartCoroutine("DestroyAfter");
        }
    }

    private IEnumerator DestroyAfter() {
        yield return new WaitForSeconds(2f);
        Destroy(this.gameObject);
    }


    public void PlayAudioResources(string audioName) {
        string path = "Sounds/Gaiola/" + audioName;
        audioGaiola.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        audioGaiola.Play();
    }

}
