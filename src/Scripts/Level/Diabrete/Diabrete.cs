/*
 * Drives a small creature that first bounces inside a cage under random pushes. Once freed, it
 * becomes a static trigger that laughs, drifts toward random points and kills any projectile that
 * touches it. Start picks the mode from withoutCage and, if addFollowBird is set, recolors the
 * wings and adds DiabreteFollowBird, which uses the IsLerpFly and IsFollow flags to chase the
 * current bird. DiabreteDie reads and clears IsFree.
 */
using UnityEngine;
using System.Collections;

public class Diabrete : MonoBehaviour 
{
	public SpriteRenderer   wingsColor;
	Vector3 endPosLerp;
	Rigidbody2D body;
	SpriteRenderer sprite;

	bool isFree  = false;
	bool isLerpFly = true;
    bool isFollowBird = false;
    
    [Header("Adiciona script")]
    public bool addFollowBird = false;


	AudioSource audioDiabrete;
	GameManager GM;

	[Header("Diabretes sem gaiola")]
	public bool   withoutCage = false;
	
	float force;
	
	void Awake()
	{
		isFree = false;
		isLerpFly = true;
        isFollowBird = false;

	}

    public bool IsFree
    {
        get {return isFree;}
        set {isFree = value;}
    }

    public bool IsLerpFly
    {
        get {return isLerpFly;}
        set {isLerpFly = value;}
    }

    public bool IsFollow
    {
        get { return isFollowBird; }
        set { isFollowBird = value; }
    }

	void Start () 
	{
		GM = GameManager.instance;
		sprite = GetComponentInChildren<SpriteRenderer>();
		body   = GetComponent<Rigidbody2D>();
		audioDiabrete = GetComponent<AudioSource>();


		// A creature without a cage is freed at once. The first target point is picked before
		// isFree is set, so that pick never flips the sprite.
		if(withoutCage)
		{	
			RandomEndPositionStage2();
            isFree = true;
			ChangeParametersInFree();
            isLerpFly = true;
		}
		else
		{
			StartCoroutine("InGaiola");
			RandomEndPositionStage2();
		}

		
		
		if(addFollowBird)
		{
			ChageColorWings();
			AddFollowBird();
		}
		
	}

	void AddFollowBird()
	{
		if(this.gameObject.GetComponent<DiabreteFollowBird>() == null)
		{
			this.gameObject.AddComponent<DiabreteFollowBird>();
		}
	}

	void Update () 
	{
		// Each frame moves Time.deltaTime of the remaining gap toward endPosLerp, so the motion
		// slows near the end. The sprite unflips within 5 units, and a new point is chosen within
		// 0.2.
		if ( isFree && isLerpFly && !isFollowBird)
        {  
            this.transform.position = Vector3.Lerp(this.transform.position,endPosLerp,Time.deltaTime);
			
			float dist = Vector3.Distance(this.transform.position,endPosLerp);

			if(dist < 5)
				InvertSprite(false);

            if (dist < 0.2f)
            {
                isLerpFly = false;
                RandomEndPositionStage2();
            }
        }	
	}

	/// <summary>
	/// Pushes with force 200 in a random direction whose x and y are each -1, 0 or 1, then waits 0
	/// to 3 s. The loop ends after the wait during which IsFree turns true.
	/// </summary>
	IEnumerator InGaiola()
	{
		force = 200f;

		while(!IsFree)
		{
			int randDirectionX = Random.Range(-1,2);		
			int randDirectionY = Random.Range(-1,2);
			
			body.AddForce(new Vector2(randDirectionX,randDirectionY) * force);

			float randDelay = Random.Range(0f,3);
			yield return new WaitForSeconds(randDelay);
		}		
	}

	
	/// <summary>
	/// A trigger collider and a static body stop physics from pushing the freed creature while
	/// still letting it register trigger contacts with projectiles.
	/// </summary>
	public void ChangeParametersInFree()
	{
		GetComponent<Collider2D>().isTrigger = true;
		body.bodyType = RigidbodyType2D.Static;
		body.simulated = true;

		GetAudioResources("DiabreteRisada");
		PlayAudio();
		StartCoroutine("PlayAudioLoop");
	}

 
	
	public void RandomEndPositionStage2()
	{  
		float lastEndPosX = endPosLerp.x;

		float x = Random.Range(-12,18);
		float y = Random.Range(11,-2);
        endPosLerp = new Vector3(x,y,0);

		// Flips the sprite when the new point lies to the right of the last one, but only once the
		// creature is free.
		if(isFree && lastEndPosX < x)
			InvertSprite(true);

        isLerpFly = true;        
	}
	
	
	void InvertSprite(bool flip)
	{
		sprite.flipX = flip;
	}

	public void InvertSpriteInFollowBird(Vector3 posBird)
	{
		if(this.transform.position.x < posBird.x)
		{
			sprite.flipX = true;
		}
		else
		{
			sprite.flipX = false;
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(!isFree)
		{
			// Range(1,10) gives 1 to 9, so the cage sound plays on 8 or 9, about 2 hits in 9.
			int randShot =   Random.Range(1,10);
			if(randShot > 7)
			{
				GetAudioResources("DiabreteGaiola");
				PlayAudio();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		// A freed creature ends any projectile it touches by starting that ball's KillAfter
		// coroutine with 0.
		if(coll.CompareTag("Projectile") && isFree)
		{	
			BallDamage bd = coll.GetComponent<BallDamage>();
			bd.StartCoroutine("KillAfter",0);
		}	
	}
	
    public void PlayAudio()
    {
        audioDiabrete.Play();
    }

	IEnumerator PlayAudioLoop()
	{

		// Every 4 s while the game is PLAYING and the creature is free, it laughs with a chance of
		// 3 in 9 (a roll of 7, 8 or 9).
		while(GM.gameState == GameState.PLAYING && IsFree)
		{
			int rand =  Random.Range(1,10);
			if(rand > 6)
				PlayAudio();

			yield return new WaitForSeconds(4f);
		}
	}
	public void GetAudioResources(string audioName)
	{
		// The clip is loaded from the Resources folder under Sounds/Diabrete.
		string audioPath = "Sounds/Diabrete/"+audioName;
		audioDiabrete.clip = Resources.Load(audioPath, typeof(AudioClip)) as AudioClip;
	}


	void ChageColorWings()
	{
		Color col = new Color32(255, 155, 0, 255);
		wingsColor.color = col;
	}


}
