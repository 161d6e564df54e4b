/*
 * Sets up one level-select button. Start labels it with buttonId and reads its stored
 * classification for the star display. It also wires the click to store the level id and load the
 * "Play" scene, then applies the lock state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonsLevels : MonoBehaviour {
    int worldId;
    PlayerPrefsManager playerPrefsManager;
    Button button;

    public Text textNum;

    int classification;
    public int buttonId;

    public GameObject[] starsOn;

    void Start() {

        playerPrefsManager = PlayerPrefsManager.Instance;
        this.worldId = playerPrefsManager.WorldId;

        this.button = this.GetComponent<Button>();

        textNum.text = this.buttonId.ToString();
        this.classification = playerPrefsManager.GetClassification(this.buttonId);

        button.onClick.AddListener(() => { LoadScene(this.buttonId); });

        SetBlock();
        SetStars();
    }

    public void LoadScene(int id) {
        playerPrefsManager.SetLevelID(id);
        SceneManager.LoadScene("Play");
    }


    private void SetStars() {
        for (int i = 0; i < starsOn.Length; i++) {
            // Star i shows when i is below the classification, so a classification of 2 lights
            // stars 0 and 1.
            if (i <= this.classification - 1)
                this.starsOn[i].SetActive(true);
            else
                this.starsOn[i].SetActive(false);
        }
    }

    private void SetBlock() {
      
        // Level 1 is never checked, so it keeps whatever interactable state the button already
        // has.
        if (this.buttonId > 1) {

            int isUnlocked = playerPrefsManager.GetBlockLevel(this.buttonId);            

            // Only a stored 1 unlocks. A missing key reads as 0, which leaves the level locked
            // with its star backgrounds hidden.
            if(isUnlocked != 1) {
                this.button.interactable = false;
                for (int i = 0; i < starsOn.Length; i++) { // Se alterar ordem ou classe, altera script bloqueio                    
                    // The Image hidden here belongs to each star's parent, so changing that
                    // hierarchy changes what gets hidden.
                    starsOn[i].transform.parent.GetComponent<Image>().enabled = false;
                }

                
            } else if (isUnlocked == 1) {

                for (int i = 0; i < starsOn.Length; i++) {
                    starsOn[i].transform.parent.GetComponent<Image>().enabled = true;
                }

                this.button.interactable = true;
            }
        }
    }
}
