/*
 * Uses the same break conditions as Gaiola on this object. The first time a break occurs, it calls
 * EnableOwlFly on each owl in owlsIdle and then disables this component.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Gaiola))]
public class GaiolaOwlControll : MonoBehaviour {
    [Header("Corujas na gaiola")]
    public OwlIdle[] owlsIdle;
    private Gaiola gaiola;

    private bool owlsInstantiated;

    private void Start() {
        gaiola = GetComponent<Gaiola>();
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.transform.CompareTag("Projectile")) {
            SetOwls();
        } else if (coll.transform.CompareTag("Structure") || coll.transform.CompareTag("Ground")) {
            if (coll.relativeVelocity.magnitude > gaiola.maxImpact) {
                SetOwls();
            }
        }
    }

    private void SetOwls() {
        if (!owlsInstantiated) {
            // The flag is set before the game-state check, so a break that happens outside PLAYING
            // means the owls are never released later.
            owlsInstantiated = true;

            if (GameManager.instance.gameState == GameState.PLAYING) {
                for (int i = 0; i < owlsIdle.Length; i++) {
                    owlsIdle[i].EnableOwlFly();
                }
                GetComponent<GaiolaOwlControll>().enabled = false;
            }

        }
    }

}
