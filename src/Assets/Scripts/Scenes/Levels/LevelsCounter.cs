using UnityEngine;

public class LevelsCounter : MonoBehaviour {
    int levelsCount;
    PlayerPrefsManager playerPrefs;

    // Start is called before the first frame update
    void Start() {

        // Each child is one level button, so the child count is the level total for this world.
        this.levelsCount = this.transform.childCount;

        playerPrefs = PlayerPrefsManager.Instance;

        playerPrefs.SetLevelMax(this.levelsCount);

    }

   
}
