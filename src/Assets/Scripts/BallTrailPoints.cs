/*
 * Draws a dotted trail behind a flying bird. Start creates 50 hidden dots from the Resources
 * asset, parents them to the bird's parent, and caches the next bird's BirdStateManager when there
 * is one. Once the bird is FLYING, FixedUpdate drops a dot each time the bird is ratePoint away
 * from the last dot, until a collision or a Resetter trigger stops it. When the bird's GameObject
 * is deactivated, OnDisable schedules a repeated check that hides the dots once the next bird has
 * collided.
 */
using UnityEngine;

public class BallTrailPoints : MonoBehaviour {
    Transform[] dots;
    const int numofDots = 50;

    private float startSizePoint = 0.8f;
    private float maxSizePoint = 1.5f;
    private float currentSizePoint;
    private float rateSizeScale = 0.2f;
    private float ratePoint = 0.6f;
    float dist;
    int i = 0;


    private bool makeTragectory = false;
    BirdStateManager BM, BMnextBird;
    GameManager GM;

    void Start() {

        GM = GameManager.instance;
        BM = GetComponent<BirdStateManager>();        
        // The last bird has no next bird, so BMnextBird stays null for it.
        if (BM.startIndex < GM.BirdsCount() - 1) {
            Transform dBird = GM.GetBirdTransform(BM.startIndex + 1);
            BMnextBird = dBird.GetComponent<BirdStateManager>();
            
        }        
        currentSizePoint = startSizePoint;
        dots = new Transform[numofDots];

        InstantiateDots();
    }

    void InstantiateDots() {
        string path = "BallTrailPoints/Dot";
        for (int i = 0; i < dots.Length; i++) {

            dots[i] = Instantiate(Resources.Load(path, typeof(Transform))) as Transform;
            // The dots are not children of the bird, so deactivating the bird does not hide them.
            dots[i].SetParent(this.transform.parent);
            dots[i].gameObject.SetActive(false);
        }
    }

    void Update() {
        if (BM.currentProjectileState == CurrentProjectileState.FLYING) {

            makeTragectory = true;
        }
    }
    void FixedUpdate() {

        if (makeTragectory)
            MakeTrajectoryDots(this.transform.position);

    }

    public void DisableDots() {
        for (int i = 0; i < numofDots; i++) {
            dots[i].gameObject.SetActive(false);
        }

    }


    public void MakeTrajectoryDots(Vector3 ballPos) {

        // i starts at 0 and is incremented before use, so dots 1 to 49 get placed, and dots[0]
        // serves only as the first distance reference.
        if (i >= 49) {
            return;
        }

        if (dist >= this.ratePoint) {

            i++;
            dots[i].position = ballPos;
            // The scale uses the size from before the increment, cycling 0.8, 1.0, 1.2, 1.4. The
            // next step reaches 1.6, which is above 1.5, so it resets to 0.8.
            Vector2 localScale = new Vector2(this.currentSizePoint, this.currentSizePoint);

            dots[i].gameObject.SetActive(true);

            currentSizePoint += rateSizeScale;

            if (currentSizePoint > this.maxSizePoint)
                currentSizePoint = startSizePoint;

            dots[i].transform.localScale = localScale;
        }

        // The distance from the latest dot decides, on the next step, whether another dot is due.
        dist = Vector3.Distance(dots[i].transform.position, ballPos);
    }

    void OnCollisionEnter2D(Collision2D coll) {

        this.Collided();

    }

    void OnTriggerEnter2D(Collider2D info) {
        if (info.tag == "Resetter")
            this.Collided();
    }

    void Collided() {
        makeTragectory = false;
    }

    void OnDisable() {
        if (!this.gameObject.activeSelf) {
            this.InvokeRepeating("VerifyNextBirdState", 1, 0.5f);            
        }
    }

    void VerifyNextBirdState() {
        // Only non-last birds hide their dots here, since BMnextBird is set only for them.
        if(this.BM.startIndex < GM.BirdsCount() - 1) {            
            if (this.BMnextBird.currentProjectileState >= CurrentProjectileState.COLLIDED) {                
                this.DisableDots();
                this.CancelInvoke();
            }
        }
        
    }

}
