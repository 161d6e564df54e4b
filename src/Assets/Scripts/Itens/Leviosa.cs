/*
 * Lifts objects tagged Structure that enter its trigger by giving them a negative gravity scale,
 * and sets it to zero when they leave. It deactivates itself 2.5 s after the first structure
 * enters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Leviosa : MonoBehaviour {
    private bool toDo = true;
    private float timeToDisable = 2.5f;

    private void OnTriggerEnter2D(Collider2D coll) {
        if(coll.CompareTag("Structure")){
            // Each entering structure draws its own value between -2.1 and -0.8.
            float randownNumber = Random.Range(-2.1f, -0.8f);
            coll.GetComponent<Rigidbody2D>().gravityScale = randownNumber;

            if(toDo){
                toDo = false;
                StartCoroutine(DisableLeviosa());
            }
        }
    }

    private void OnTriggerExit2D(Collider2D coll) {
        if(coll.CompareTag("Structure")){
            coll.GetComponent<Rigidbody2D>().gravityScale = 0;
        }
    }

    private IEnumerator DisableLeviosa(){
        yield return new WaitForSeconds(timeToDisable);
        gameObject.SetActive(false);
    }
}
