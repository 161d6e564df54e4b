/*
 * Plays the catapult's elastic sounds. While the first touch moves over this object's collider
 * during PULLING, the stretch clip plays, and it stops when that touch holds still on the
 * collider. The launch clip plays once per launch. Any pull touch clears isLaunched, so the next
 * LAUNCHED state plays the launch clip again. isPlay keeps the stretch clip from restarting on
 * every moved frame until a stationary touch clears it.
 */
using UnityEngine;

public class CatapultSound : MonoBehaviour {
	private GameManager GM;
	private AudioSource audioSource;
	private bool isPlay;
	private bool isLaunched;
	private CircleCollider2D coll2D;

	AudioClip launchCLip;
	AudioClip moveClip;
	
	void Start () {
		GM = GameManager.instance;
		audioSource = GetComponent<AudioSource>();
		coll2D = GetComponent<CircleCollider2D> ();
		GetAudioClips ();
	}

	void GetAudioClips(){
		var path = "Sounds/LaunchElastico";
		launchCLip = Resources.Load(path, typeof (AudioClip)) as AudioClip;
		var path2 = "Sounds/MoveElastico";
		moveClip = Resources.Load(path2, typeof (AudioClip)) as AudioClip;
	}

	void Update () {
		AudioForMobile();
		if(GM.catapultState == CatapultState.LAUNCHED && !isLaunched){
			isLaunched = true;
			audioSource.clip = launchCLip;
			audioSource.Play();
		}
	}

	private void AudioForMobile(){
		// Runs every frame before the launch check, so a pull touch clears isLaunched before
		// LAUNCHED is tested.
		if (Input.touchCount >= 1) {
			if(GM.catapultState == CatapultState.PULLING){
				isLaunched = false;
				Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) ;
				Vector2 mousepos2D = new Vector2(mousepos.x, mousepos.y );
				if (Input.GetTouch (0).phase == TouchPhase.Moved ) {	
					// isPlay is set even when the touch is off the collider, so no stretch clip
					// can start until a stationary touch resets it.
					if(!isPlay){
						isPlay = true;
						if( coll2D == Physics2D.OverlapPoint(mousepos2D) ){
							audioSource.clip = moveClip;
							audioSource.Play();
						}
					}
				}
				if (Input.GetTouch (0).phase == TouchPhase.Stationary ) {	
					isPlay = false;
					if( coll2D == Physics2D.OverlapPoint(mousepos2D) ){
						audioSource.Stop();
					}
				}
			}
		}
	}

	private void AudioForPC(){
		if(Input.GetMouseButtonDown(0) && GM.catapultState == CatapultState.PULLING){
			isLaunched = false;
			Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 mousepos2D = new Vector2(mousepos.x, mousepos.y );
			if (Input.GetAxis("Mouse X") < 0  || Input.GetAxis("Mouse X") > 0 && !isPlay) {	
				isPlay = true;
				if( coll2D == Physics2D.OverlapPoint(mousepos2D) ){
					audioSource.clip = moveClip;
					audioSource.Play();
				}
			}else {
				isPlay = false;
				if( coll2D == Physics2D.OverlapPoint(mousepos2D) ){
					audioSource.Stop();
				}
			}
		}
	}
}
