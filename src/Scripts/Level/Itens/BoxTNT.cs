/*
 * Blows up a box when a projectile or a Trigger-tagged object hits it or enters it as a trigger.
 * The explosion child is shown, the box is hidden and frozen, 500 points are added, and after 0.7
 * s both box and explosion are deactivated.
 */
using UnityEngine;

public class BoxTNT : MonoBehaviour 
{
		public GameObject xplode;

        private GameManager GM;

        private int scoreValue = 500;	

		void Awake()
		{
			xplode.SetActive(false);
		}

		void Start() 
		{
            GM = GameManager.instance;
		}

        void OnCollisionEnter2D(Collision2D coll)
        {
        	if (coll.gameObject.CompareTag("Projectile") || coll.gameObject.CompareTag("Trigger"))
            {
            		Xplode();
            }
        }

        void OnTriggerEnter2D(Collider2D coll)
        {
            if(coll.gameObject.CompareTag("Trigger"))
            {
                Xplode();
            }
        }

        void Xplode()
        {
            // The active explosion also serves as a flag, so repeated hits within the 0.7 s score
            // only once.
            if (xplode.activeSelf)
                return;
            xplode.SetActive(true);
            GetComponent<Renderer>().enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
            GM.SetCurrentScore(scoreValue);
            Invoke("Disable",0.7f);
        }


        void Disable()
        {
            xplode.SetActive(false);
            this.gameObject.SetActive(false);
        }

}
