/*
 * Builds the level at scene start from Resources prefabs chosen by the saved world and level ids,
 * then enables the game manager object and removes itself. For world 2 and level 5 it loads
 * "Mundo2/BacksWorld2", "Mundo2/GroundsWorld2" and "Mundo2/Level5".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelConstruct : MonoBehaviour {
    private int levelId;
    private int worldId;
    public GameObject GM;
    public Transform groundAncor;
    void Awake()
    {
        // Kept inactive until the level objects exist.
        GM.SetActive(false);
    }
    void Start() {
        
        worldId = PlayerPrefs.GetInt("WorldID");
        levelId = PlayerPrefs.GetInt("LevelID");
        CreateScene(levelId);
    }
    void CreateScene(int levelId) {

        //Cria o backgound
        string pathBack = "Mundo" + worldId +"/BacksWorld"+worldId;
        GameObject backWorld = Instantiate(Resources.Load(pathBack, typeof(GameObject))) as GameObject;
        // Parented to the camera with its local values kept, so the background moves with the
        // camera.
        backWorld.transform.SetParent(Camera.main.transform, false);

        //Cria o chao do mundo
        string pathGround = "Mundo" + worldId +"/GroundsWorld"+worldId;
        GameObject groundWorld = Instantiate(Resources.Load(pathGround, typeof(GameObject))) as GameObject;
        groundWorld.transform.position = Vector3.zero;
        // Zero position with worldPositionStays false puts the ground at the anchor's local
        // origin.
        groundWorld.transform.SetParent(groundAncor, false);

        //Cria a fase        
        string path             = "Mundo" + worldId +"/Level"+ levelId;
        Instantiate(Resources.Load(path, typeof(GameObject)));       
        
        GM.SetActive(true);
        

        Destroy(gameObject);
    }    
}
