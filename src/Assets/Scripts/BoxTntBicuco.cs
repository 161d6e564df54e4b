/*
 * When a "Projectile" enters the trigger, calls ToFlyAnimation on the assigned hipogrifo and
 * destroys the coleira object.
 */
using UnityEngine;

public class BoxTntBicuco : MonoBehaviour {
    
    public HipogrifoM2L10 hipogrifo;

    public GameObject coleira;

    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Projectile")) {
            hipogrifo.ToFlyAnimation();
            Destroy(coleira);
        }
    }
}
