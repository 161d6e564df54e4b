/*
 * Lid collider that breaks its parent pot through PanelaHit whenever a projectile collides with
 * it.
 */
using UnityEngine;

public class TampaColl : MonoBehaviour
{
    private PanelaAndEnemyControll panelaScript;
    void Start()
    {
        panelaScript = GetComponentInParent<PanelaAndEnemyControll>();
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {        
        if(collision.gameObject.CompareTag("Projectile"))
        panelaScript.PanelaHit();
    }
}
