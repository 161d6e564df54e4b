/*
 * Makes any entering Projectile's sprite unaffected by sprite masks from then on, so it shows
 * outside mask areas.
 */
using UnityEngine;

public class ExcludesMask : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll){
		if(coll.CompareTag("Projectile")){
			var sprite = coll.GetComponent<SpriteRenderer>();
			sprite.maskInteraction = SpriteMaskInteraction.None;	
		}
	}
}
