/*
 * Animates and scores the birds that wait their turn on the ground. Start caches the bird's own
 * components and the GameManager, picks a random bob frequency, and turns the idle animation on
 * after a random delay. Each frame, Update bobs the bird while its state is WAIT_IN_CATAPULT and
 * switches its Animator off once it leaves that state. When the game reaches WIN, each bird still
 * waiting or in the catapult adds its bonus once, plays the win clip and fires its score
 * particles.
 */
using System.Collections;
using UnityEngine;

public class AnimeBirdsWaiting : MonoBehaviour {
    public ParticleSystem scoreParticle;
    Vector3 newPosition;
    int startOrder = 0;

    /// <summary>
    /// Bonus that each unused bird adds to the score at WIN.
    /// </summary>
    int ScoreValue = 2000;
    float time;

    Animator animator;
    AudioSource audioSource;
    public AudioClip winAudio;

    int birdsCount;

    // Script sum player score
    GameManager GM;
    BirdStateManager BM;
    bool toDo = true, toDoParticle = true;


    private void Start() {        

        GM = GameManager.instance;
        birdsCount = GM.BirdsCount();

        startOrder = GetComponent<BirdStateManager>().StartIndex;
        // Frequency of the sine bob used by AnimeWainting.
        time = Random.Range(1f, 4.5f);

        BM = GetComponent<BirdStateManager>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        StartCoroutine(AnimIdle(true));
    }

    IEnumerator AnimIdle(bool anim) {
        // The integer Range gives 0 to 3, so the idle animation starts after 0, 1, 2 or 3 whole
        // seconds and the birds do not move in step.
        float rand = Random.Range(0, 4);
        yield return new WaitForSeconds(rand);

        animator.SetBool("IdleAnim", anim);
    }

    public void GritoAnim() {
        // Range(1, 5) yields 1 to 4, and only 1 or 2 fire the trigger, so the chance is one in
        // two.
        int rand = Random.Range(1, 5);
        if (rand < 3) {
            animator.SetTrigger("GritoAnim");
        }
        else
            return;
    }
    public void ReturnToIdleAnim() {
        animator.SetTrigger("GritoAnim");
    }

    public void PlayAudioGrito() {
        // Range(1, birdsCount) excludes birdsCount. With 4 birds it yields 1 to 3 and always
        // passes, and with more birds the chance falls.
        int index = Random.Range(1, birdsCount);

        if (index <= 3) {
            if (!audioSource.isPlaying)
                audioSource.Play();
        }
    }

    void Update() {
        if (BM.currentProjectileState == CurrentProjectileState.WAIT_IN_CATAPULT)
            AnimeWainting();
        else {
            animator.SetBool("IdleAnim", false);
            animator.enabled = false;
        }
        // Sum in player score
        if (GM.gameState == GameState.WIN) {
            if (BM.currentProjectileState == CurrentProjectileState.WAIT_IN_CATAPULT || BM.currentProjectileState == CurrentProjectileState.IN_CATAPULT) {


                if (toDo) {
                    toDo = false;
                    GM.SetCurrentScore(ScoreValue);
                    PlayAudioWin();

                    PlayScoreParticle();

                }
            }
        }
    }

    void PlayScoreParticle() {
        scoreParticle.Play();
    }

    void PlayAudioWin() {
        // A random start delay keeps several birds' win clips from beginning together.
        float rand = Random.Range(0.01f, 0.7f);

        audioSource.clip = winAudio;
        audioSource.PlayDelayed(rand);
    }


    void AnimeWainting() {
        newPosition = transform.position;
        // Each frame adds sin(Time.time * time) * deltaTime, so over time y traces a wave of
        // amplitude 1/time: about 1 unit when time is 1, about 0.22 when time is 4.5.
        newPosition.y += Mathf.Sin(Time.time * (time)) * Time.deltaTime;
        transform.position = newPosition;
    }


}
