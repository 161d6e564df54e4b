/*
 * Blocks level 10 of world 3 until world 3 is unlocked. Unless the stored world flag is 1, it
 * shows panelBlockFinal and freezes the game by setting Time.timeScale to 0.
 */
using UnityEngine;

public class BlockQuirrelLevel : MonoBehaviour {
    public GameObject panelBlockFinal;
    PlayerPrefsManager playerPrefsManager;
    int worldID;
    int levelID;

    private void Start() {
        panelBlockFinal.SetActive(false);
        playerPrefsManager = PlayerPrefsManager.Instance;

        this.levelID = playerPrefsManager.LevelId;
        this.worldID = playerPrefsManager.WorldId;

        if (this.levelID == 10 && this.worldID == 3) {
            if(playerPrefsManager.GetBlockWorld(3) == 1) {                
                panelBlockFinal.SetActive(false);
            } else {
                panelBlockFinal.SetActive(true);
                // Nothing in this script sets Time.timeScale back, so the game stays frozen.
                Time.timeScale = 0;
            }
        } else {
            panelBlockFinal.SetActive(false);
        }
    }
}
