/*
 * Drives Fofo's idle behaviour with two coroutines started in Start that loop while the game state
 * is PLAYING. One switches fofoState between 1 and 2 every 5 to 8 seconds, and the other replays
 * rosnado every 8 seconds; both skip their action while IsSleeping. KillBird, called by the
 * body-part triggers, starts the ball's KillAfter coroutine and fires the attack trigger for that
 * part, at most once per 2 seconds. Sleep holds fofoState 0 with the sleep sprite shown, then
 * wakes Fofo into state 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum FofoBodyPart { Cabeca, Pata, Lombo }

public class Fofo : MonoBehaviour {
    [SerializeField]
    public GameObject sleepSprite;

    private AudioSource audioSource;
    private Animator animator;

    private bool isSleeping;
    public bool IsSleeping {
        get {
            return isSleeping;
        }
        set {
            isSleeping = value;
        }
    }
    private AudioClip rosnado;
    private AudioClip latido;

    private GameManager GM;

    private bool toDo = true;

    private void Start() {
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        GM = GameManager.instance;

        sleepSprite.SetActive(false);
        latido = GetAudioClip("Latido");
        rosnado = GetAudioClip("Rosnado");

        // StartAnim runs after 1 second; it clears IsSleeping and switches to fofoState 2.
        Invoke("StartAnim", 1f);
        StartCoroutine(AudioRosnado());
        StartCoroutine(RandomAnimation());
    }

    /// <summary>
    /// Resources.Load returns null when no asset is found at the path, so a missing clip leaves the
    /// field null.
    /// </summary>
    private AudioClip GetAudioClip(string audioName) {
        string path = "Sounds/Fofo/" + audioName;
        return Resources.Load(path, typeof(AudioClip)) as AudioClip;
    }

    private void StartAnim() {
        IsSleeping = false;
        animator.SetInteger("fofoState", 2);
    }

    public void KillBird(BallDamage ballDamage, FofoBodyPart bodyPart) {
        ballDamage.StartCoroutine("KillAfter", 0);
        if (toDo) {
            toDo = false;
            StartCoroutine(DelayNextAtack(2f));
            switch (bodyPart) {
                case FofoBodyPart.Cabeca:
                    animator.SetTrigger("atackCabeca");
                    break;
                case FofoBodyPart.Pata:
                    animator.SetTrigger("atackPata");
                    break;
                case FofoBodyPart.Lombo:
                    animator.SetTrigger("atackLombo");
                    break;
                default:
                    break;
            }
        }
        // Plays only the first half of latido, so a 2-second clip stops after 1 second.
        StartCoroutine(PlaySectionOfClip(latido.length / 2, latido));
    }
    private IEnumerator DelayNextAtack(float time) {
        yield return new WaitForSeconds(time);

        toDo = true;
    }

    private IEnumerator RandomAnimation() {
        yield return new WaitForSeconds(3f);

        // The condition is checked before each wait, so one more action can run after the state
        // leaves PLAYING.
        while (GM.gameState == GameState.PLAYING) {
            float randtime = Random.Range(5f, 8f);

            yield return new WaitForSeconds(randtime);
            if (!IsSleeping) {
                // The int overload excludes the upper bound, which gives 1 to 10. The five even
                // values pick state 2 and the five odd values pick state 1, so each state is
                // equally likely.
                int iteration = Random.Range(1, 11);
                if (iteration % 2 == 0) {
                    animator.SetInteger("fofoState", 2);
                } else {
                    animator.SetInteger("fofoState", 1);
                }
            }
        }
    }

    private IEnumerator AudioRosnado() {
        yield return new WaitForSeconds(3f);

        while (GM.gameState == GameState.PLAYING) {
            yield return new WaitForSeconds(8f);
            if (!IsSleeping) {
                audioSource.clip = rosnado;
                audioSource.Play();
            }
        }
    }

    private void AudioLatido() {
        if (GM.gameState != GameState.PLAYING) return;
        if (!audioSource.isPlaying && !IsSleeping) {
            audioSource.clip = latido;
            audioSource.Play();
        }
    }

    public void Sleep(float sleepTime, float delayToSleep) {
        if (IsSleeping) return;

        // IsSleeping is set at once rather than after the delay, so body triggers and the harp
        // also ignore projectiles during delayToSleep.
        IsSleeping = true;
        StartCoroutine(ToSleep(sleepTime, delayToSleep));
    }
    private IEnumerator ToSleep(float sleepTime, float delayToSleep) {
        yield return new WaitForSeconds(delayToSleep);
        audioSource.Stop();
        animator.SetInteger("fofoState", 0);
        sleepSprite.SetActive(true);

        yield return new WaitForSeconds(sleepTime);
        animator.SetInteger("fofoState", 1);
        sleepSprite.SetActive(false);
        IsSleeping = false;
    }

    private IEnumerator PlaySectionOfClip(float timeLenght, AudioClip clip) {
        audioSource.clip = clip;
        audioSource.Play();

        yield return new WaitForSeconds(timeLenght);
        audioSource.Stop();
        yield return null;
    }

}
