/*
 * Flies an owl away each time it is enabled, easing it toward a random distant point over 25 to 35
 * s.
 */
using UnityEngine;

public class OwlFlying : MonoBehaviour 
{

	float currentLerpTime = 0;
    float lerpTime = 8;
    Vector3 finalPos;
	bool isMove;

	void OnEnable () 
	{
        RandLerpTime();
		RandFinalPosition();
		isMove = true;
	}


    void RandLerpTime ()
    {
        lerpTime = Random.Range(25f,35f);
    }

    void RandFinalPosition()
    {
        float x = Random.Range(-120,-200);
        float y = Random.Range(5,200);
        finalPos =  new Vector3(x,y,0);
    }

	void Update () 
	{
		if (isMove)
		{
			LerpFly();
		}
	}

	void LerpFly()
    {
        currentLerpTime += Time.deltaTime;

        if ( currentLerpTime > lerpTime )
        {
            currentLerpTime = lerpTime;
        }

        float perc =  currentLerpTime/lerpTime;

        // This is an ease-in curve: halfway through the time the factor is 1 - cos(π/4) ≈ 0.29,
        // and at the end it is 1, so the owl lands on finalPos. Applying the factor to the current
        // position speeds up the approach further.
        perc = 1.0f - Mathf.Cos(perc * Mathf.PI * 0.5f);


        this.transform.position = Vector3.Lerp(this.transform.position,finalPos,perc);
    }
}
