/*
 * Catches the first projectile that enters this trigger and swaps in the birdFake object wearing
 * that projectile's sprite, then starts the level timer and the hat animation. Parameterless hooks
 * in ChapeuM3L2 later call BodyTrue and ImpulseBirdFake to switch on birdFake's physics and launch
 * it upward.
 */
using UnityEngine;

public class ChapeuAlvoM3L2 : MonoBehaviour {

	public GameObject birdFake;
	private Rigidbody2D bodyBirdFake;
	private SpriteRenderer spriteBirdFake;
	public GameObject particles;
	public Animator animatorChapeu;
	/// <summary>
	/// Cleared on the first projectile hit, so later projectiles are ignored.
	/// </summary>
	private bool toDo = true;
	public Transform parent;

	void Start () {
		bodyBirdFake = birdFake.GetComponent<Rigidbody2D>(); 
		// Physics stays off until BodyTrue, so the hidden bird does not fall before it is
		// launched.
		bodyBirdFake.simulated = false;
		spriteBirdFake = birdFake.GetComponent<SpriteRenderer>();
		birdFake.SetActive (false);
		particles.SetActive (true);	
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.CompareTag ("Projectile") && toDo) {
			toDo = false;
			GetComponent<AudioSource>().Play();
			GameManager.instance.TimerOn ();
			// The sprite is read before KillAfter starts on the projectile, so birdFake shows the
			// same bird that was shot.
			var spP = coll.GetComponent<SpriteRenderer>().sprite;
			coll.GetComponent<BallDamage>().StartCoroutine("KillAfter",0);
			birdFake.SetActive (true);
			spriteBirdFake.sprite = spP;
			particles.SetActive (false);
			animatorChapeu.SetBool ("action", true);
			// After 2 seconds, birdFake is moved under parent.
			Invoke ("HatSetParent",2f);
		}
	}

	void HatSetParent(){
		birdFake.transform.SetParent (parent.transform);
	}

	public void BodyTrue(){
		bodyBirdFake.simulated = true;
	}

	public void ImpulseBirdFake(){
		// Relies on BodyTrue having turned simulation on first.
		bodyBirdFake.AddForce (Vector2.up * 3000);		
		birdFake.GetComponent<AudioSource>().Play();
	}

}
