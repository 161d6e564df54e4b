/*
 * After a body first moves faster than 2.5, waits timeToDie seconds, then sets its mass to 100 and
 * removes its collider's shared physics material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BolasRecochete : MonoBehaviour {
    Rigidbody2D body;
    bool die = false;
    public float timeToDie = 5;

    void Start() {
        this.body = GetComponent<Rigidbody2D>();
    }
    void Update() {
        if (body.velocity.magnitude > 2.5f && die == false) {
            die = true;
            StartCoroutine(TimeToDie());
        }
    }

    IEnumerator TimeToDie() {
        yield return new WaitForSeconds(timeToDie);
        this.body.mass = 100;
        GetComponent<Collider2D>().sharedMaterial = null;
    }
}
