/*
 * Frees the caged Diabretes when the cage is hit. Any contact with a Projectile counts, while
 * Structure or Ground contacts count only above the Gaiola's maxImpact relative speed. Freeing
 * sets IsFree and calls ChangeParametersInFree on each listed object that has a Diabrete, and only
 * while the game state is PLAYING. Later hits do it again.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Gaiola))]
public class GaiolaDiabreteControll : MonoBehaviour {

    [Header("Diabretes na gaiola")]
    public GameObject[] diabretes;

    private Diabrete diabrete;
    private Gaiola gaiola;

    private void Start() {
        gaiola = GetComponent<Gaiola>();
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.transform.CompareTag("Projectile")) {
            SetDiabrete();
        } else if (coll.transform.CompareTag("Structure") || coll.transform.CompareTag("Ground")) {
            if (coll.relativeVelocity.magnitude > gaiola.maxImpact) {
                SetDiabrete();
            }
        }
    }

    private void SetDiabrete() {
        if (diabretes.Length > 0 && GameManager.instance.gameState == GameState.PLAYING) {
            foreach (GameObject dia in diabretes) {
                if (dia.GetComponent<Diabrete>() != null) {
                    diabrete = dia.GetComponent<Diabrete>();
                    diabrete.IsFree = true;
                    diabrete.ChangeParametersInFree();
                }
            }
        }
    }


}
