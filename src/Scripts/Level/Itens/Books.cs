/*
 * Plays the book's impact sound on collisions with a relative speed above 2. This only works after
 * a random start delay of 1 to 3 s, so the scene's opening settle stays silent.
 */
using UnityEngine;
using System.Collections;

public class Books : MonoBehaviour 
{
	private AudioSource audioSource;
    private bool audioOk = false;
    
	void Start () 
	{
		StartCoroutine(GetAudioComponent());
	}	

	void OnCollisionEnter2D(Collision2D collision)
   	{
		if(collision.relativeVelocity.magnitude > 2 && audioOk)
        {
            audioSource.Play();
        }

	}

	IEnumerator GetAudioComponent()
	{
		float randtime = Random.Range(1.0f,3.0f);
        yield return new WaitForSeconds(randtime);
		audioSource = GetComponent<AudioSource>();
        audioOk = true;
	}
}
