/*
 * Drives the catapult's two elastic bands and its pull trigger. Start collects every object tagged
 * Projectile and orders them by BirdStateManager.StartIndex, so CurrentBallIndex selects balls in
 * launch order. A first touch that lands on this object's collider during WAIT_PULL switches
 * GameManager to PULLING. During WAIT_PULL, PULLING or IN_LAUNCH, both bands are drawn from their
 * anchors to a point just past the current ball; in any other state they are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CatapultManager : MonoBehaviour {

	public LineRenderer frontCatapult;
	public LineRenderer backCatapult;
	public Transform ballStartPos;
	Ray leftCatapultProjectile;
	private GameManager GM;

	private CircleCollider2D coll2D;

	private List<GameObject> Projectiles;
	private int currentBallIndex;
	/// <summary>
	/// Must stay below the number of Projectile objects found at Start, because LineRenderUpdate
	/// indexes the list with it.
	/// </summary>
	public int CurrentBallIndex{
		get{
			return currentBallIndex;
		}
		set{
			currentBallIndex = value;
		}
	}
	void Start () {
		GM = GameManager.instance;
		Projectiles = new List<GameObject>(GameObject.FindGameObjectsWithTag("Projectile"));
		SortBallsInList ();
		coll2D = GetComponent<CircleCollider2D>();
		// Only the origin matters; the direction is overwritten on every update before the ray is
		// read.
		leftCatapultProjectile = new Ray (frontCatapult.transform.position,Vector3.zero);
		LineRenderSetup ();
	}
	void SortBallsInList(){
		Projectiles = Projectiles.OrderBy(x => x.GetComponent<BirdStateManager>().StartIndex).ToList();
	}
	void Update () {
		GetTouch ();
	}
	void GetTouch(){
		if (Input.touchCount >= 1) {
			if(GM.catapultState == CatapultState.WAIT_PULL){
				Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) ;
				Vector2 mousepos2D = new Vector2(mousepos.x, mousepos.y );

				if( coll2D == Physics2D.OverlapPoint(mousepos2D) ){
					GM.catapultState = CatapultState.PULLING;
				}
			}
		}
	}


	void FixedUpdate () {
		if(GM.catapultState == CatapultState.WAIT_PULL || 
		   GM.catapultState == CatapultState.PULLING ||
		   GM.catapultState == CatapultState.IN_LAUNCH){
			LineRenderUpdate();
		}else{
			frontCatapult.enabled = false;
			backCatapult.enabled = false;
		}
	}

	void LineRenderUpdate(){
		frontCatapult.enabled = true;
		backCatapult.enabled = true;
		
		Vector2 catapultToProjectile = Projectiles[currentBallIndex].transform.position - frontCatapult.transform.position;
		leftCatapultProjectile.direction = catapultToProjectile;
		// The hold point lies 0.8 units beyond the ball on the line from the front anchor, so both
		// bands reach past the ball.
		Vector3 holdPoint = leftCatapultProjectile.GetPoint(catapultToProjectile.magnitude+.8f);
		frontCatapult.SetPosition(1, holdPoint);
		backCatapult.SetPosition(1, holdPoint);
	}

	void LineRenderSetup(){
		// Point 0 stays fixed at each band's own anchor; only point 1 moves on each update.
		frontCatapult.SetPosition(0,frontCatapult.transform.position);
		backCatapult.SetPosition(0,backCatapult.transform.position);
		frontCatapult.GetComponent<Renderer>().sortingLayerName = "Foreground";
		backCatapult.GetComponent<Renderer>().sortingLayerName = "Foreground";
		// Within the Foreground layer, the front band (order 3) draws over the back band (order
		// 1).
		frontCatapult.GetComponent<Renderer>().sortingOrder = 3;
		backCatapult.GetComponent<Renderer>().sortingOrder = 1;
	}

    
}
