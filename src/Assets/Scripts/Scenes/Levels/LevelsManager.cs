/*
 * Shows the level-select background for the saved world. All BGWorlds are hidden, then the entry
 * at worldId - 1 is shown for worlds 1 to 3; any other id leaves none visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelsManager : MonoBehaviour {
    int worldId;
    public GameObject[] BGWorlds;


    void Start() {
        this.worldId = PlayerPrefs.GetInt("WorldID");

        for (int i = 0; i < BGWorlds.Length; i++) {
            BGWorlds[i].SetActive(false);
        }      

        ChangeBackground();
    }



    private void ChangeBackground() {
        switch (this.worldId) {
            case 1:
                BGWorlds[this.worldId - 1].SetActive(true);
                break;
            case 2:
                BGWorlds[this.worldId - 1].SetActive(true);
                break;
            case 3:
                BGWorlds[this.worldId - 1].SetActive(true);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns to the "Worlds" scene.
    /// </summary>
    public void BackScene() {
        SceneManager.LoadScene("Worlds");
    }
}
