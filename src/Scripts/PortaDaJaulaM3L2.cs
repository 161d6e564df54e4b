/*
 * A cage door opened by an object tagged "Trigger". On impact the door stops blocking and vanishes
 * with particles and sound, and every hinge on the cage loses its limits so it swings free. The
 * key object is hidden and taken out of physics, and 3 s later the game manager timer is switched
 * off.
 */
using UnityEngine;

public class PortaDaJaulaM3L2 : MonoBehaviour
{
    public GameObject prisao;
    public GameObject porta;
    private HingeJoint2D[] hingeJoints;
    public GameObject particles;

    private void Awake()
    {
        particles.SetActive(false);
        // Collected once so AbreJaula can release all of them.
        hingeJoints = prisao.GetComponents<HingeJoint2D>();        
    }
    private void OnCollisionEnter2D(Collision2D coll)
    {
        print("Bateu");
        if (coll.transform.CompareTag("Trigger"))        
        {
            DesativaPorta();
            AbreJaula();
            coll.transform.GetComponent<SpriteRenderer>().enabled = false;
            coll.transform.GetComponent<Collider2D>().isTrigger = true;
            coll.transform.GetComponent<Rigidbody2D>().simulated = false;            
        }        
    }
    void DesativaPorta()
    {
        GetComponent<Collider2D>().isTrigger = true;
        porta.SetActive(false);
        particles.SetActive(true);
        GetComponent<AudioSource>().Play();
        Invoke("TimerOff", 3f);
    }
    void AbreJaula()
    {
        foreach (var joint in hingeJoints)
        {
            joint.useLimits = false;
        }
    }
    void TimerOff()
    {
        GameManager.instance.TimerOff();
    }
}
