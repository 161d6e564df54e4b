/*
 * When an object tagged "Mandragora" enters its trigger, waits a random 1–3 s, then has the
 * required ObjetosDeMesa run DisableComponents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof(ObjetosDeMesa))]
public class MandragoraSensitive : MonoBehaviour
{
    private Rigidbody2D body;
    private void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.CompareTag("Mandragora"))
        {
            StartCoroutine(DelayDestroy());
        }
    }
    IEnumerator DelayDestroy()
    {
        float rand = Random.Range(1f, 3f);
        yield return new WaitForSeconds(rand);
        // The call is skipped if the body's simulation was switched off during the wait. Each
        // entry starts a separate wait of its own.
        if (body.simulated)
            CallObjdeMesa();
    }

    void CallObjdeMesa()
    {
        GetComponent<ObjetosDeMesa>().DisableComponents();
    }
    
}
