/*
 * A cleanup zone. Any object entering it, except projectiles and ground, is destroyed after 2 s.
 * Projectiles instead get their own KillAfter coroutine started with 0.2. Reset loads the "World1"
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Resetter : MonoBehaviour {

    float resetSpeedSqr;
    public float resetSpeed = 0.04f;

    void Start () {
        resetSpeedSqr = resetSpeed * resetSpeed;
    }
    void OnTriggerEnter2D(Collider2D coll)
    {        
        if (coll == null || coll.tag != "Projectile")
           if (coll.tag != "Ground")
            StartCoroutine(DestroyAfter(coll.gameObject));

        if (coll.tag == "Projectile"){
           BallDamage ball = coll.GetComponent<BallDamage>();
            // The coroutine runs on the ball itself, so it carries on apart from this object.
            ball.StartCoroutine("KillAfter", 0.2f);
        }
        

    }

    IEnumerator DestroyAfter(GameObject obj)
    {
        yield return new WaitForSeconds(2f);
        Destroy(obj);
        
    }

    void Reset()
    {
        SceneManager.LoadScene("World1");
    }
}
