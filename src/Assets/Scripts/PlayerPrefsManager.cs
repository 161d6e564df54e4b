/*
 * Keeps the chosen world and level and reads and writes progress in PlayerPrefs. Awake keeps one
 * instance alive across scene loads, destroys any later copy, and loads the last saved world and
 * level ids. Keys for record score, classification and unlock flags are a name plus the world id
 * and usually the level id, joined without a separator. GetInt returns 0 for any key never saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerPrefsManager : MonoBehaviour {
    private static PlayerPrefsManager instance = null;

    public static PlayerPrefsManager Instance {
        get {
            return instance;
        }
    }

    int worldId;
    int levelId;
    int levelsMax;

    public int WorldId {
        get {
            return this.worldId;
        }
    }
    public int LevelId {
        get {
            return this.levelId;
        }
    }
    public int LevelsMax {
        get {
            return this.levelsMax;
        }
    }


    public void SetLevelMax(int maxLevels) {
        this.levelsMax = maxLevels;
        PlayerPrefs.SetInt("MaxLevel" + this.worldId.ToString(), this.levelsMax);
    }

    private void Awake() {
        // The first instance to wake is kept; later ones destroy their GameObject before touching
        // any state.
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        } else
            instance = this;

        DontDestroyOnLoad(this.gameObject);

        this.worldId = PlayerPrefs.GetInt("WorldID");
        this.levelId = PlayerPrefs.GetInt("LevelID");        
    }

    public void SetWorldID(int id) {
        this.worldId = id;
        PlayerPrefs.SetInt("WorldID", id);
    }
    public void SetLevelID(int id) {
        this.levelId = id;
        PlayerPrefs.SetInt("LevelID", id);
    }

    #region Score Value    
    public void SetRecordScore(int score) {        
        int lastScore = GetRecordScore();
        // The level record is overwritten with whatever score is passed in.
        PlayerPrefs.SetInt("Score" + this.WorldId.ToString() + this.LevelId.ToString(), score);   
        int scoreWorld = PlayerPrefs.GetInt("Score" + this.WorldId.ToString());        
        // The world total stays equal to the sum of the level records by adding the change: a
        // total of 500, an old record of 200 and a new one of 300 give 600.
        scoreWorld = scoreWorld + score - lastScore;        
        PlayerPrefs.SetInt("Score" + this.WorldId.ToString(), scoreWorld);
    }

    public int GetRecordScore() {       
        return PlayerPrefs.GetInt("Score" + this.WorldId.ToString() + this.LevelId.ToString());
    }
    #endregion

    #region Classification      
    public void SetClassification(int classification) {                
        PlayerPrefs.SetInt("Classification" + this.WorldId.ToString() + this.LevelId.ToString(), classification);
    }

    public int GetClassification(int IDLevel) {       
        return PlayerPrefs.GetInt("Classification" + this.WorldId.ToString() + IDLevel.ToString());
    }
    #endregion

    #region Block level
    public void SetBlockLevel(int binaryValue) {
        // Unlocks the level after the current one: in world 1 after level 4 it writes the key
        // "BlockLevel15".
        int localID = this.LevelId + 1;
        PlayerPrefs.SetInt("BlockLevel" + this.WorldId.ToString() + localID.ToString(), binaryValue);
    }

    public int GetBlockLevel(int IDLevel) {
        return PlayerPrefs.GetInt("BlockLevel" + this.WorldId.ToString() + IDLevel.ToString());
    }
    #endregion

    #region Block world
    public void SetBlockWorld(int binaryValue) {
        // desbloqueando o mundo
        PlayerPrefs.SetInt("BlockLevel" + this.WorldId.ToString(), binaryValue);
       
        // desbloqueando o mundo secreto(3)
        int worldOne = PlayerPrefs.GetInt("BlockLevel1");
        // World keys share the BlockLevel prefix with level keys but carry only the world id.
        int worldTwo = PlayerPrefs.GetInt("BlockLevel2");

        // World 3 unlocks once worlds 1 and 2 are both stored as 1.
        if (worldOne == 1 && worldTwo == 1) {            
            PlayerPrefs.SetInt("BlockLevel3", 1);
        }  
    }

    public int GetBlockWorld(int IDWorld) {
        return PlayerPrefs.GetInt("BlockLevel" + IDWorld.ToString());
    }
    #endregion
}
