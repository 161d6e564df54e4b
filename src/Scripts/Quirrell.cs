using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives Quirrell through two stages. First he shows his front for 2 s, then patrols sideways
/// between leftLimit and rightLimit. After TwoFaces he walks faster without the turban, turns at
/// the limits, enters the mirror when it is open, and pauses at random in front view. OjesedMirror
/// calls GoOutMirror to bring him back. FinalAnimationQuirrell, called by VoldemortDamage, stops
/// him and fires the killed animation trigger.
/// </summary>
public class Quirrell : MonoBehaviour {

	private Animator animator;
	public GameObject quirrellSide;
	public GameObject quirrellFront;
	public GameObject turbanQuirrellFront;
	public Transform leftLimit;
	public Transform rightLimit;
	/// <summary>
	/// First-stage patrol flag. Update moves him with it only while walkWithoutTurban is false.
	/// </summary>
	private bool isWalk;
	/// <summary>
	/// Second-stage walk flag. Update moves him with it only while isWalk is false, so the two
	/// walks never run together.
	/// </summary>
	private bool walkWithoutTurban;
	private bool isInsideMirror;
	public Transform mirrorPos;
	private float speed = 5f;
	private float speedWithoutTurban = 12f;
	private float direction = 1;
	private float noTurbanDirection = 1;
	private Vector3 endPosition;
	private float flipX = 1;
	private bool lastStageQuirrell;
	private bool toDoLastStage = true;
	private bool voldemortIsDead;
	public VoldemortDamage voldemortDamage;
	public OjesedMirror mirror;
	private AudioSource audioSource;
	public AudioSource audioSourceEffect;

	/// <summary>
	/// The setter ignores writes while the first-stage patrol is active.
	/// </summary>
	public bool WalkWithoutTurban{
		get{
			return walkWithoutTurban;
		}
		set{
			if (!isWalk) {
				walkWithoutTurban = value;
			}
		}
	}

	void Start () {
		audioSource = GetComponent <AudioSource>();
		StartCoroutine (StartWalk ());
		animator = GetComponent <Animator> ();
	}

	IEnumerator  StartWalk(){
		FrontView ();
		yield return new WaitForSeconds (2f);
		SideView ();
		direction = -1;
		isWalk = true;
	}

	void SideView(){
		quirrellFront.SetActive (false);
		quirrellSide.SetActive (true);
	}

	void FrontView(){
		quirrellSide.SetActive (false);
		quirrellFront.SetActive (true);
	}
	void Update () {
		if (isWalk) {
			if (!walkWithoutTurban) {
				// Only direction sets the heading. ChangeEndPosition's scale flip just mirrors the
				// sprite.
				transform.Translate (Vector3.right * direction * Time.deltaTime * speed);
				ChangeEndPosition ();
			}
		}

		if (walkWithoutTurban) {
			if (!isWalk) {
				transform.Translate (Vector3.right * noTurbanDirection * Time.deltaTime * speedWithoutTurban);
				VerifiIfInsideMirror ();
			}
		}
	}

	void ChangeEndPosition(){
		// For example, passing rightLimit sets direction to -1, so he walks back left, and scale x
		// 1 faces him left.
		if (transform.position.x >= rightLimit.position.x) {
			direction = -1;
			transform.localScale = new Vector2 (1, transform.localScale.y);
		} else if (transform.position.x <= leftLimit.position.x) {
			direction = 1;
			transform.localScale = new Vector2 (-1, transform.localScale.y);
		}
	}

	/// <summary>
	/// Switches to the second stage: the turban goes, the Voldemort health slider appears, and
	/// lastStageQuirrell later starts the random pauses.
	/// </summary>
	public void TwoFaces(){
		isWalk = false;
		turbanQuirrellFront.SetActive (false);
		walkWithoutTurban = true;
		voldemortDamage.StartSlider ();
		lastStageQuirrell = true;
	}

	void VerifiIfInsideMirror(){
		// Once the game leaves PLAYING, he stops and faces front.
		if(GameManager.instance.gameState != GameState.PLAYING){
			walkWithoutTurban = false;
			FrontView ();
			return;
		}

		if (lastStageQuirrell) {
			if (toDoLastStage) {
				toDoLastStage = false;
				StartCoroutine (RandFrontAndSidePosition ());
			}
		}
		
		
		// A closed mirror turns him back at rightLimit. If the mirror is open, reaching mirrorPos
		// hides him inside. If it is closed and he is between mirrorPos and rightLimit, no branch
		// acts and he keeps walking right.
		if (mirror.MirrorClosed && transform.position.x >= rightLimit.position.x) {
			noTurbanDirection = -1;
			SpriteLeft ();
		} else if (transform.position.x >= mirrorPos.position.x) {
			print ("AQUI 1");
			if (!mirror.MirrorClosed) {
				print ("AQUi 2");
				isInsideMirror = true;
				walkWithoutTurban = false;
				// He stays hidden until a later mirror turn reopens it and calls GoOutMirror.
				mirror.Rotate = true;
				FrontView ();	
			}
		} else if (transform.position.x <= leftLimit.position.x) {
			noTurbanDirection = 1;
			SpriteRight ();
		}
	}

	public void GoOutMirror(){
		if (isInsideMirror) {
			print ("Aqui 5");
			isInsideMirror = false;
			// Stepping 0.7 units left and walking left keeps him from meeting the mirror check
			// again at once.
			transform.position = new Vector3 (transform.position.x - 0.7f, transform.position.y, transform.position.z);
			noTurbanDirection = -1;
			SideView ();
			SpriteLeft ();
			walkWithoutTurban = true;
		}
	}
	IEnumerator RandFrontAndSidePosition(){
		// Loops every 2–4 s while playing. If he is not in the mirror and is at or left of
		// rightLimit, he stands in front view for 1–3 s, then walks sideways in a random
		// direction.
		while (GameManager.instance.gameState == GameState.PLAYING && !voldemortIsDead) {
			float randTime = Random.Range (2f, 4f);
			
			yield return new WaitForSeconds (randTime);

			if (!isInsideMirror && !voldemortIsDead) {
				if (transform.position.x <= rightLimit.position.x) {
					walkWithoutTurban = false;
					FrontView ();
					randTime = Random.Range (1f, 3f);
					yield return new WaitForSeconds (randTime);
					if (!voldemortIsDead) {
						SideView ();
						walkWithoutTurban = true;
						// The int overload excludes the max, so i is 1 or 2. A 2 goes left and a 1
						// goes right, each about half the time.
						int i = Random.Range (1, 3);
						if (i > 1) {
							noTurbanDirection = -1;
							SpriteLeft ();
						} else {
							noTurbanDirection = 1;
							SpriteRight ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Positive x scale faces left and negative faces right, keeping the current magnitude.
	/// </summary>
	void SpriteLeft(){
		transform.localScale = new Vector2 (Mathf.Abs (transform.localScale.x), transform.localScale.y);
	}

	void SpriteRight(){
		transform.localScale = new Vector2 (-Mathf.Abs (transform.localScale.x), transform.localScale.y);
	}


	public void FinalAnimationQuirrell(){
		// Setting voldemortIsDead ends the random-pause loop at its next check.
		voldemortIsDead = true;
		GameManager.instance.TimerOn ();
		walkWithoutTurban = false;
		animator.SetTrigger ("killed");
	}

	/// <summary>
	/// Resets the mirror, reveals the stone and removes Quirrell.
	/// </summary>
	void PedraFilosofal(){
		mirror.PhilosophicalStone ();
		Destroy (this.gameObject);
	}

	void AudioVoldemortHorror(){
		audioSource.Play ();	
	}

	void AudioVoldemortVapt(){
		// The clip is loaded from Resources on each call and played on the separate effect source,
		// leaving the main audioSource untouched.
		string pathStr = "Sounds/VaptEffect";
   		audioSourceEffect.clip = Resources.Load (pathStr , typeof(AudioClip)) as AudioClip;
		audioSourceEffect.Play ();	
	}

	void AudioVoldemortExplode(){
		string pathStr = "Sounds/ExplodeEnd";
   		audioSourceEffect.clip = Resources.Load (pathStr , typeof(AudioClip)) as AudioClip;
		audioSourceEffect.Play ();	
	}

}
