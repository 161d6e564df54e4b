/*
 * Makes a freed creature chase the launched bird. After at least 2 s of drifting, a launch
 * switches Diabrete from drifting to following, and the current bird's transform is read once per
 * chase. Within 1 unit of the bird, the creature plays its sound and goes back to drifting toward
 * a new random point.
 */
using UnityEngine;

[RequireComponent(typeof(Diabrete))]
public class DiabreteFollowBird : MonoBehaviour 
{

	Diabrete diabrete;
	GameManager GM;
    float timer;
    bool toDoGetBirdPos = true;

    Transform transBird;
	float lerpSpeed = 4.3f;

	void Start () 
	{
	    GM = GameManager.instance;
		diabrete = GetComponent<Diabrete>();
		
	}
    

	void Update () 
	{
        if(diabrete.IsFree)
        {
            timer  += Time.deltaTime;

            if(  diabrete.IsLerpFly  && timer > 2f && GM.catapultState == CatapultState.LAUNCHED )
            {
                diabrete.IsLerpFly = false;
                toDoGetBirdPos     = true;
                diabrete.IsFollow  = true;  
                // The timer resets only when a chase starts, so the next chase needs another 2 s
                // of free time.
                timer = 0;

            }
          
            if(diabrete.IsFollow)
            {
               if(toDoGetBirdPos)
               {
                   toDoGetBirdPos = false;
                   transBird = GM.CurrentBirdTransform();
               }
                  
                // Each frame closes 4.3 × deltaTime of the gap, about 7% at 60 fps.
                this.transform.position = Vector3.Lerp(this.transform.position, transBird.position, Time.deltaTime*lerpSpeed);
                diabrete.InvertSpriteInFollowBird(transBird.position);

                float dist = Vector3.Distance(this.transform.position,transBird.position);

                if(dist < 1.0f)
                {
                    diabrete.IsFollow = false;
                    diabrete.PlayAudio();
                    diabrete.RandomEndPositionStage2();
                    diabrete.IsLerpFly = true;
                }
            }
        }
      
    }

				

}
