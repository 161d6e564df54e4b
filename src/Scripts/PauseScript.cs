/*
 * Pause menu. Start resets the time scale and shows the world and level numbers. PauseGame resumes
 * at once, but when running it only starts the pause animation. The actual freeze happens in
 * PauseEnventAnim, which shows the interstitial, sets time scale to 0 and turns off the audio
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScript : MonoBehaviour
{
    public Text worldText;
    public Text levelText;
    private Animator animator;
    public AdsPlay adsPlay;
    private PlayerPrefsManager playerPrefsManager;

    void Start()
    {       
        // Time scale carries across scene loads, so without this a scene loaded while paused would
        // start frozen.
        Time.timeScale = 1;
        animator = GetComponent<Animator>();       
        playerPrefsManager = PlayerPrefsManager.Instance;

        worldText.text = playerPrefsManager.WorldId.ToString();
        levelText.text = playerPrefsManager.LevelId.ToString();
    }
    public void PauseGame(){
        if(Time.timeScale == 1)
        {
            animator.SetBool("pause", true);
        }                
        else{
            Time.timeScale = 1;
            Camera.main.GetComponent<AudioListener>().enabled = true;
            animator.SetBool("pause", false);
        }
    }

    private void PauseEnventAnim()
    {
        // The guard stops a second freeze and a second ad while already paused.
        if(Time.timeScale == 1)
        {
            adsPlay.ShowInterstitial();
            Time.timeScale = 0;            
            Camera.main.GetComponent<AudioListener>().enabled = false;
        }
    }
}
