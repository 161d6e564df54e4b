/*
 * A pot that hides an enemy. After 5 s it plays its idle animation at random 5–9 s intervals, as
 * long as it is unbroken and the game is playing. PanelaHit breaks it: the pot and lid are hidden,
 * sound and particles play, and the body inside is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelaAndEnemyControll : MonoBehaviour
{
    public Rigidbody2D bodyObjInside;
    public GameObject panela;
    public GameObject tampa;
    public ParticleSystem brokenParticles;
    private Animator animator;
    private AudioSource audioSource;
    private bool broked;
    // Start is called before the first frame update
    void Start()
    {
        // Overrides the inspector value with the first ParticleSystem found on this object or its
        // children.
        brokenParticles = GetComponentInChildren<ParticleSystem>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(LoopAnimation());
    }
    IEnumerator LoopAnimation(){
        yield return new WaitForSeconds(5f);
        GameManager GM = GameManager.instance;
        while (!broked && GM.gameState == GameState.PLAYING)
        {
            // The integer overload of Random.Range excludes its upper bound, so waits last 5 to 9
            // seconds.
            int randTime = Random.Range(5, 10);
            yield return new WaitForSeconds(randTime);
            PlayAnim();
        }
    }
    void PlayAnim()
    {
        animator.SetTrigger("animaPanela");
    }

    public void PanelaHit()
    {
        broked = true;
        animator.enabled = false;
        panela.SetActive(false);
        tampa.SetActive(false);
        audioSource.Play();
        brokenParticles.Play();
        // Dynamic hands the enemy's body over to physics.
        bodyObjInside.bodyType = RigidbodyType2D.Dynamic;
        // Clears resistMandragora on the released enemy's TargetDamage.
        bodyObjInside.GetComponent<TargetDamage>().resistMandragora = false;
    }    
}
