using System.Collections;
using UnityEngine;

public class AtackVisgo : MonoBehaviour {
    private VisgoDoDiabo[] visgoDoDiabo;
    private float timeToTurnOf;

    private float timeVisgoOut = 4f;
    private bool toDo = true;

    private void Start() {
        visgoDoDiabo = FindObjectsOfType<VisgoDoDiabo>();
        // The same duration goes to InLight and to the coroutine that turns the lights off.
        timeToTurnOf = 5f;
    }

    public void Atack() {
        for (int i = 0; i < visgoDoDiabo.Length; i++) {
            visgoDoDiabo[i].InLight(true, timeToTurnOf);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.CompareTag("Trigger") && toDo) {
            toDo = false;
            StartCoroutine(TimeToDisableLight(timeToTurnOf));
            Atack();
        }
    }

    private IEnumerator TimeToDisableLight(float time) {
        yield return new WaitForSeconds(time);

        for (int i = 0; i < visgoDoDiabo.Length; i++) {
            visgoDoDiabo[i].InLight(false);
        }

        yield return new WaitForSeconds(1.5f);
        toDo = true;
    }
}
