/*
 * Moves itself to the world origin while keeping its first child at the spawn point. It kills any
 * Diabrete touching its trigger and deactivates after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Potion1 : MonoBehaviour {
    private Vector3 playerPos;
    private Transform xplodeTrans;

    private void Awake() {
        xplodeTrans = transform.GetChild(0);
    }

    private void Start() {
        playerPos = transform.position;
        transform.position = Vector3.zero;

        // Set after the parent moves, so the child is put back at the saved spawn position.
        xplodeTrans.position = playerPos;

        StartCoroutine(DisableItem());
    }

    private void OnTriggerEnter2D(Collider2D coll) {
        if(coll.CompareTag("Diabrete")){
            coll.GetComponent<DiabreteDie>().KillDiabrete();
        }
    }

    //Caso o objeto do poder não seja recolhido
    private IEnumerator DisableItem(){
        yield return new WaitForSeconds(5);
        gameObject.SetActive(false);
    }
}
