/*
 * Fills in the end-of-level panel once, at Start, from GameManager and PlayerPrefsManager data, so
 * IsWinner must be set before Start runs. On a win, it rates the level from the structure score,
 * saves a better rating, sets the block flags, counts the score up with beeps and reveals the
 * stars one per second. On a loss, it shows the score at once and plays a different clip. The
 * record panel is filled first and refreshed on a win if GameManager reports a new record.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FinalPanel : MonoBehaviour {
	private PlayerPrefsManager playerPrefsManager;
	private int totalScoreOfLevel;
	private int structureCurrentScore;
	private int currentScore;
	private GameManager GM;
	private int classification;
	private int worldId;
	private int LevelId;
	public Text scorePanel;
	public Text recordPanel;
	public Text labelRecord;
	public Text labelFinal;
	public Button nextButton;
	bool isWinner;
	public GameObject[] stars;
	public GameObject voldemort;
	AudioSource beepAudio;
	public AudioSource audioFinal;
    public bool IsWinner{
		get{
			return isWinner;
		}
		set{
			isWinner = value;
		}
	}
	void Awake(){
		GM = GameManager.instance;
	}
	void Start () {
		playerPrefsManager = PlayerPrefsManager.Instance;
		worldId = playerPrefsManager.WorldId;
		LevelId = playerPrefsManager.LevelId;
		AdsManager.Instance.HideBanner ();
		beepAudio = GetComponent<AudioSource> ();
		totalScoreOfLevel = GM.TotalScoreOfLevel ();
		DisableStars ();
		structureCurrentScore = GM.GetStructureCurrentScore ();
		currentScore = GM.GetCurrentScore ();
		recordPanel.text = GM.GetRecordLevelScore ().ToString ();
		nextButton.interactable = false;
		if (isWinner) {
			SetClassification();
			SetWinner();
		} else {
			SetLooser();
		}
	}
	void DisableStars(){
		for (int i = 0; i < stars.Length; i++) {
			stars[i].SetActive(false);
		}
	}
	void SetClassification(){


		// Uses integer percentages of the level total; e.g. with a total of 1000, more than 700
		// gives 3, more than 600 gives 2, and anything else gives 1.
		if (structureCurrentScore > 70 * totalScoreOfLevel / 100 ) {
			classification = 3;
		}else if(structureCurrentScore > 60 * totalScoreOfLevel / 100 ){
			classification = 2;
		}else{
			classification = 1;
		}
		// A rating is saved only if it beats the stored one for this LevelId.
		if (classification > playerPrefsManager.GetClassification (LevelId)) {
			playerPrefsManager.SetClassification (classification);
		}
		StartCoroutine (SetStars ());

	}
	IEnumerator SetStars(){
		yield return new WaitForSeconds (1f);
		for (int i = 0; i < stars.Length; i++) {
			// After an initial one-second wait, activates the first `classification` stars,
			// waiting a second after each.
			if(i <= classification -1){
				stars[i].SetActive(true);
				yield return new WaitForSeconds (1f);
			}
		}
	}
	void SetWinner(){
		playerPrefsManager.SetBlockLevel (1);
		voldemort.SetActive (false);
		labelFinal.text = "You Win";
		StartCoroutine (CounterScores ());
		GetAudioResources ("CallToAdventureFinalWinner");
		audioFinal.Play();
		// The next button is enabled only below LevelsMax; at the last level, SetBlockWorld(1) is
		// called instead.
		if (playerPrefsManager.LevelId < playerPrefsManager.LevelsMax) {
			nextButton.interactable = true;
		} else {
			playerPrefsManager.SetBlockWorld(1);
		}
		if (GM.GetIsRecordVerify()) {
			labelRecord.text = "New Record";
			recordPanel.text = GM.GetRecordLevelScore ().ToString ();
			labelRecord.color = Color.green;
		}
	}
	void SetLooser(){
		// Sets the block level to 0 only when the next level's stored value is already 0.
		if (playerPrefsManager.GetBlockLevel (LevelId + 1) == 0) {
			playerPrefsManager.SetBlockLevel (0);
		}
		voldemort.SetActive (true);
		nextButton.interactable = false;
		labelFinal.text = "You Loose";
		scorePanel.text = currentScore.ToString ();
		GetAudioResources ("InvestigationsFinalLooser");
		audioFinal.Play ();
	}
	IEnumerator CounterScores(){
		int tempScore = 0;
		// Counts up in steps of 200 every 0.02 s with a beep per step; e.g. 1000 shows 0, 200, …
		// 1000 (six steps). The exact score is then written, in case it is not a multiple of 200.
		while (tempScore <= currentScore) {
			yield return new WaitForSeconds (.02f);
			scorePanel.text = tempScore.ToString ();
			tempScore += 200;
			beepAudio.Play ();
		}
		scorePanel.text = currentScore.ToString ();
		yield return null;
	}

	/// <summary>
	/// Loads the clip from Resources under Sounds/BGM; callers must call this before playing
	/// audioFinal.
	/// </summary>
	public void GetAudioResources(string soundName){
        var path = "Sounds/BGM/" + soundName;
		audioFinal.clip = Resources.Load (path, typeof(AudioClip)) as AudioClip;
	}
	

}
