/*
 * Kills a freed creature for 2000 points. It clears the Diabrete flags so drifting and following
 * stop, and turns the body dynamic with negative gravity so it floats up spinning. After a random
 * delay it hides the sprites, plays particles and a pop sound, and destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Diabrete))]
public class DiabreteDie : MonoBehaviour 
{
	private Diabrete diabrete;

	Rigidbody2D body;
	int scoreValue = 2000;

	bool rotateEffect = false;
	float speedRotate = 10f;

	void Start () 
	{
		diabrete = GetComponent<Diabrete>();
		body     = GetComponent<Rigidbody2D>();

		// The integer range gives 0 to 9, so the spin direction is reversed half the time.
		float clockwise = Random.Range(0,10);
		if(clockwise >= 5)	{speedRotate *= -1f;}
	}

	void Update  () 
	{
		if(rotateEffect)
			Rotate();
	}
	
	
	public void KillDiabrete()
	{
        // Only a free creature scores, and clearing IsFree makes later calls do nothing.
        if(diabrete.IsFree)
        {
            SetScore(scoreValue);		
		    diabrete.IsFree = false;
		    diabrete.IsLerpFly = false;
		    EnfeitiçarDiabrete();
        }
	}

	void EnfeitiçarDiabrete()
	{
		this.GetComponent<Animator>().enabled = false;
		body.bodyType = RigidbodyType2D.Dynamic;
		body.simulated = true;
        // Negative gravity together with drag makes the body rise slowly.
        body.gravityScale = -0.2f;
		body.drag = 2f;

		rotateEffect = true;
		StartCoroutine("DestroyAfter");
	}

	void Rotate()
	{
		Quaternion rotat = this.transform.rotation;
		float zAxis = rotat.eulerAngles.z;
		zAxis += speedRotate*Time.deltaTime;
		rotat   = Quaternion.Euler(0f,0f,zAxis);

		this.transform.rotation = rotat;
	}

	/// <summary>
	/// Waits 2 to 5 s before popping, then another 3 to 4 s so the particles and sound finish
	/// before the object is destroyed.
	/// </summary>
	IEnumerator DestroyAfter()
	{
		float randTimeExplode =  Random.Range(2f,5);
		yield return new WaitForSeconds(randTimeExplode);

		SpriteRenderer[]  renders = this.GetComponentsInChildren<SpriteRenderer>();
		for(int i = 0 ; i < renders.Length ; i++)
		{
			renders[i].enabled = false;
		}


		rotateEffect = false;
		this.GetComponentInChildren<ParticleSystem>().Play();
		PlayAudioDie();

	

		float randTimeToDie =  Random.Range(3f,4);
		yield return new WaitForSeconds(randTimeToDie);

		Destroy(this.gameObject);

	}


	void PlayAudioDie()
	{
		diabrete.GetAudioResources("DiabretePopDie");
		float randPitch =  Random.Range(0.7f,1.3f);
		GetComponent<AudioSource>().pitch = randPitch;
		diabrete.PlayAudio();
	}

	
	void SetScore(int score)
	{
		GameManager.instance.SetCurrentScore(score);
	}
}
