/*
 * Parameterless hooks, invoked by name, that forward to ChapeuAlvoM3L2 to enable or push the bird,
 * or play this object's own sound.
 */
using UnityEngine;

public class ChapeuM3L2 : MonoBehaviour {

	public ChapeuAlvoM3L2 chapeuAlvoScript;
	
	void ActiveBody(){
		chapeuAlvoScript.BodyTrue ();
			
	}

	void Impulse(){
		chapeuAlvoScript.ImpulseBirdFake ();
	}

	void PlayVoice(){
		GetComponent<AudioSource>().Play();
	}
}
