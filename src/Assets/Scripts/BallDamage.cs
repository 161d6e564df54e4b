/*
 * Ends a launched bird's life and reports it. Update waits until the bird's SpringJoint2D is gone,
 * then starts KillAfter once the speed falls below dieVelocity. KillAfter plays a hit sound, hides
 * the bird and plays particles; DestroyAfter then disables its scripts, marks it DIE, tells the
 * GameManager once and deactivates the object. Collisions play sounds and particles according to
 * speed, and the first collision also swaps the sprite and marks the bird COLLIDED.
 * SetGMProjectileState decides whether this bird's state may become the GameManager's global
 * projectileState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallDamage : MonoBehaviour {
    Rigidbody2D body;
    SpringJoint2D springJoint;

    public Sprite damageSprite;
    public ParticleSystem particles;

    public AudioClip damage1FX, damage2FX;
    AudioSource audioSource;

    public float dieVelocity;
    bool dead = false;

    public float rateVelParticle;
    public float rateVelFX;

    GameManager GM;
    BirdStateManager BM;
    
    int ballIndex;

    bool toDo = true;

    bool parametersIsSet = true;

    void Start() {
        audioSource = GetComponent<AudioSource>();

        body = GetComponent<Rigidbody2D>();
        springJoint = GetComponent<SpringJoint2D>();

        particles.Stop();

        GM = GameManager.instance;
        BM = GetComponent<BirdStateManager>();
        ballIndex = BM.startIndex;
    }

    void Update() {
        // The spring is still present before launch, so a bird resting on the catapult is never
        // killed.
        if (springJoint || dead == true) {
            return;
        }

        if (body.velocity.magnitude < dieVelocity) {
            // KillAfter sets dead before its first yield, so this starts only once.
            StartCoroutine(KillAfter(0.5f));
        }
    }

    void DecreaseBird() {
        if (toDo) {
            toDo = false;
            GM.IncreaseDeadBirds();
        }
    }

    public IEnumerator KillAfter(float seconds) {
        this.dead = true;
        this.audioSource.Stop();
        PlayAudio();
        yield return new WaitForSeconds(seconds);

        this.GetComponent<SpriteRenderer>().enabled = false;
        this.GetComponent<CircleCollider2D>().enabled = false;
        // Turning off simulation stops the hidden bird from moving or colliding during the
        // particle delay.
        body.simulated = false;

        if (!particles.isPlaying) {
            particles.Play();
        }        
        StartCoroutine(DestroyAfter(0.6f));
    }

    IEnumerator DestroyAfter(float seconds) {
        yield return new WaitForSeconds(seconds);      

        DisableScripts();

        BM.currentProjectileState = CurrentProjectileState.DIE;        

        SetGMProjectileState(ProjectileState.DIE);

        DecreaseBird();

        this.gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D info) {
        if (info.collider.gameObject.layer == LayerMask.NameToLayer("Ground")) {
            if (!particles.isPlaying) {
                particles.Play();
            }
        }

        // These thresholds are compared against squared speed: a rateVelFX of 25 means a speed
        // above 5.
        if (body.velocity.sqrMagnitude > this.rateVelFX) {
            PlayAudio();
        }
        if (body.velocity.sqrMagnitude > this.rateVelParticle && !particles.isPlaying) {
            particles.Play();
        }

        // Only the first collision swaps the sprite and reports COLLIDED.
        if(parametersIsSet) {
            parametersIsSet = false;
            GetComponent<SpriteRenderer>().sprite = damageSprite;

            BM.currentProjectileState = CurrentProjectileState.COLLIDED;
            
            SetGMProjectileState(ProjectileState.COLLIDED);
        }  

    }

    void OnTriggerEnter2D(Collider2D info) {
        if (info.CompareTag("Resetter")) {
            GM.projectileState = ProjectileState.COLLIDED;
        }
    }

    void DisableScripts() {
        GetComponent<BallControll>().enabled = false;
        GetComponent<BallDamage>().enabled = false;
        GetComponent<AudioSource>().enabled = false;
    }

    public void PlayAudio() {
        
        if (!audioSource.isPlaying) {
            // Range(1, 5) yields 1 to 4, and only 1 picks damage1FX, so that clip plays one time
            // in four.
            int option = Random.Range(1, 5);                    
            if (option < 2) {
                audioSource.clip = damage1FX;
            }
            else {
                audioSource.clip = damage2FX;
            }
            audioSource.Play();
        }
    }

    void SetGMProjectileState(ProjectileState thisState) {
        // Relies on the enum order of CurrentProjectileState. The global state follows this bird
        // only when it is the GameManager's current bird or when the next bird has not yet reached
        // FLYING.
        if (this.ballIndex == GM.CurrentBirdIndex() || GM.GetCurrentprojectileState(this.ballIndex + 1) < CurrentProjectileState.FLYING) { // se for ultimo projetil, ou o proximo nao foi usado, mude seu estado
            GM.projectileState = thisState;
        } else {
            // do nothing
        }
    }
}
