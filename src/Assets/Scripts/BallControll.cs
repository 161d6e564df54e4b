/*
 * Drives the slingshot launch of a bird. Start ties a SpringJoint2D to the Catapult-tagged body,
 * disables the spring, and holds the bird kinematic with its collider off. While catapultState is
 * WAIT_PULL, a touch on the bird sets PULLING, and while clickedOn is set the bird follows the
 * touch within maxStretch of the catapult. Releasing calls MyOnMouseUp, which sets the launch
 * states, enables the spring and makes the body dynamic. Shoot then watches the speed and cuts the
 * spring once the bird has passed the catapult.
 */
using UnityEngine;

public class BallControll : MonoBehaviour {
    public float maxStretch = 15;
    public AudioClip launchFX;

    AudioSource audioSource;
    SpringJoint2D spring;
    bool clickedOn;
    Ray rayToMouse;
    float maxStretchSqr;
    Transform transCatapult;
    Vector2 prevVelocity;
    Rigidbody2D body;
    CircleCollider2D coll2D;

    GameManager GM;
    BirdStateManager BM;
    private bool verifyTouch = true;

    void Start() {

        GameObject catapult = GameObject.FindGameObjectWithTag("Catapult");

        transCatapult = catapult.transform;

        coll2D = GetComponent<CircleCollider2D>();
        spring = GetComponent<SpringJoint2D>();
        body = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();

        spring.connectedBody = catapult.GetComponent<Rigidbody2D>();
        spring.enabled = false;

        rayToMouse = new Ray(transCatapult.position, Vector3.zero);
        // The squared limit lets Dragging compare sqrMagnitude and skip a square root each frame.
        this.maxStretchSqr = this.maxStretch * this.maxStretch;

        body.isKinematic = true;
        coll2D.enabled = false;
        GM = GameManager.instance;
        BM = GetComponent<BirdStateManager>();
    }

    void Update() {
        if (clickedOn)
            Dragging();

        // Once launching starts, touches are no longer checked for this bird.
        if (GM.catapultState == CatapultState.IN_LAUNCH) {
            verifyTouch = false;
            Shoot();
        }
        if (verifyTouch)
            this.GetTouch();
    }

    private void GetTouch() {
        if (Input.touchCount >= 1) {
            if (GM.catapultState == CatapultState.WAIT_PULL) {

                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Vector2 touchPos = new Vector2(pos.x, pos.y);

                // The state moves to PULLING only if the collider found at the touch point is this
                // bird's own collider.
                if (coll2D == Physics2D.OverlapPoint(touchPos)) {
                    GM.catapultState = CatapultState.PULLING;
                }
            }

        }
    }

    void Dragging() {

        if (Input.touchCount >= 1) {

            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                MyOnMouseUp();
            }

            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);// Touch Position
            Vector2 vector = (Vector2)pos - (Vector2)transCatapult.position;

            // Example: with maxStretch 15 and a touch 20 units away, the bird is placed 15 units
            // out along the same direction.
            if (vector.sqrMagnitude > this.maxStretchSqr) {
                this.rayToMouse.direction = vector;
                pos = rayToMouse.GetPoint(this.maxStretch);
            }
            pos.z = 0;
            transform.position = pos;
        }
    }

    void Shoot() {
        if (spring != null) {
            // The spring speeds the bird toward the catapult. On the first frame its speed drops
            // below the previous frame's, it has passed the anchor, so the spring is destroyed and
            // the higher velocity is restored.
            if (!body.isKinematic && prevVelocity.sqrMagnitude > body.velocity.sqrMagnitude) {
                Destroy(spring);
                body.velocity = prevVelocity;

                GM.catapultState = CatapultState.LAUNCHED;
                coll2D.enabled = true;
            }

            // Recorded every frame after release, so Shoot always has the previous frame's
            // velocity to compare against.
            if (!clickedOn)
                prevVelocity = body.velocity;
        }

    }


    public void MyOnMouseUp() {
        GM.catapultState = CatapultState.IN_LAUNCH;
        GM.projectileState = ProjectileState.FLYING;
        BM.currentProjectileState = CurrentProjectileState.FLYING;

        clickedOn = false;
        // With the body now dynamic, the enabled spring pulls it back toward the catapult, and
        // that pull gives the launch its speed.
        spring.enabled = true;
        body.isKinematic = false;

        this.audioSource.clip = launchFX;
        this.audioSource.Play();
    }


    public void MyOnMouseDown() {
        spring.enabled = false;
        clickedOn = true;
    }

    public void AddItemInInventory(int itemId, int qtd) {
        GM.InventoryAddItem(itemId, qtd);
    }
}
