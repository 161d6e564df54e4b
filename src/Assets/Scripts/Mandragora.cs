/*
 * Runs once StartActionMandragora is called during PLAYING. After 0.5 seconds it starts writhing
 * and its sound. After 2 more seconds, the killer object loaded from Resources pulses on and off.
 * It then settles into an idle loop that toggles "contorcer" at random intervals. Once idle,
 * projectile hits play a 0.2-second snippet of its sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mandragora : MonoBehaviour {
    private Animator animator;
    private AudioSource audioSource;
    private GameObject mandragoraKiller;

    private bool isIdle;

    private void Start() {
        animator = GetComponentInParent<Animator>();
        audioSource = GetComponent<AudioSource>();
        PreInstantiateKiller("MandragoraKiller");
    }

    public void StartActionMandragora() {
        if (GameManager.instance.gameState == GameState.PLAYING) {
            StartCoroutine("MandragoraAction");
        }
    }

    private IEnumerator MandragoraAction() {
        yield return new WaitForSeconds(0.5f);
        animator.SetBool("contorcer", true);
        audioSource.Play();

        yield return new WaitForSeconds(2f);
        mandragoraKiller.SetActive(true);
        StartCoroutine(MandragoraIdle());
    }

    private IEnumerator MandragoraIdle() {
        float timer = 10f;

        // The timer drops by 2 for each pass of one second on and one second off, so a start value
        // of 10 gives five pulses, or about 10 seconds.
        while (timer > 0) {
            mandragoraKiller.SetActive(true);
            yield return new WaitForSeconds(1f);
            mandragoraKiller.SetActive(false);

            yield return new WaitForSeconds(1f);
            timer -= 2f;
        }

        audioSource.Stop();
        audioSource.loop = false;
        animator.SetBool("contorcer", false);

        isIdle = true;
        StartCoroutine(LoopAnimationInIdle());

    }

    private IEnumerator LoopAnimationInIdle() {
        bool anim = true;
        while (GameManager.instance.gameState == GameState.PLAYING) {
            // The int overload excludes the maximum, so the waits are 5 to 8 whole seconds; the
            // first toggle sets "contorcer" to false.
            float rand = Random.Range(5, 9);
            yield return new WaitForSeconds(rand);
            anim = !anim;
            animator.SetBool("contorcer", anim);
        }
    }
    private void PreInstantiateKiller(string objName) {

        string path = "ItensDeCena/Mandragora/" + objName;
        mandragoraKiller = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        mandragoraKiller.SetActive(false);
        // SetParent keeps the world position by default, so the killer stays at the world origin
        // after it joins the parent.
        mandragoraKiller.transform.position = Vector3.zero;
        mandragoraKiller.transform.SetParent(transform.parent);
    }

    public IEnumerator PlaySectionOfClip(float timeLenght) {
        audioSource.Play();

        yield return new WaitForSeconds(timeLenght);
        audioSource.Stop();
        yield return null;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.transform.tag == "Projectile" && isIdle) {
            StartCoroutine(PlaySectionOfClip(0.2f));
        }
    }
}
