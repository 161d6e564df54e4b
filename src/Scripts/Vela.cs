/*
 * A candle that either floats with an animation, started after a random 0–2 s delay, or falls
 * under gravity with its Animator removed. Its first collision with anything but the object named
 * "Candlestick" makes it drop and puts out its flame.
 */
using UnityEngine;

public class Vela : MonoBehaviour
{
    private Animator animator;    
    private Rigidbody2D body;
    private bool candleIsLive = true;
    
    [Header("Enable/Disable Animation")]
    public bool withAnimation = true;
 

    void Start()
    {
        body = GetComponent<Rigidbody2D>();  
        if(withAnimation){
            // Gravity off keeps the animated candle in place until it is hit.
            body.gravityScale = 0;
            animator = GetComponent<Animator>();
            float delay = Random.Range(0f, 2f);
            Invoke("StartAnim", delay);
        }else{
            body.gravityScale = 1;
            animator = GetComponent<Animator>();
            Destroy(animator);
        }              
    }

    private void StartAnim()
    {
       animator.SetBool("anim", true); 
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.name == "Candlestick"){
            return;
        }
        if(withAnimation){
            if(candleIsLive){
                animator.enabled = false;
                body.gravityScale = 1;
            }    
        }
        // candleIsLive makes this block run only once. The fire is the object that holds the first
        // child ParticleSystem.
        if(candleIsLive){
            GameObject fire = GetComponentInChildren<ParticleSystem>().gameObject;
            fire.SetActive(false);
            GetComponent<Vela>().enabled = false;
        }
        candleIsLive = false;
    }
}
