/*
 * Follows a launched projectile with the main camera. Update decides whether following is on, and
 * FixedUpdate slides the camera right toward the projectile and widens the orthographic size while
 * it flies above the screen. Following starts when GameManager reports a LAUNCHED catapult and the
 * size is more than 0.5 below maxZoom. It stops when the projectile state is DIE, or when the
 * first touch moves after timeToTouh seconds of following. Limits are copied from CameraLimits and
 * recomputed on each followed step, since the allowed x range depends on the current size.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform ground;
    [Header("Time to release touch")]
    private float timeToTouh = 1.0f;
    private float lerpTime = 1;
    private float rateIncreaseZoom = 0.05f;
    float minX;
    float maxX;
    float minZoom;
    float maxZoom;
    bool isFollow;
    float timer;
    float currentLerpTime;
    Vector3 startPos;
    Rigidbody2D ballBody;
    Transform projectile;
    Camera _camera;
    GameManager GM;
    CameraLimits cameraLimits;
    /// <summary>
    /// Must be assigned by other code; while it is null, Update and FixedUpdate do no follow work.
    /// </summary>
    public Transform SetBall
    {
        get
        {
            return projectile;
        }
        set
        {
            projectile = value;
        }
    }
    public bool IsFollow
    {
        get
        {
            return isFollow;
        }
        set
        {
            isFollow = value;
        }
    }
    void Start()
    {
        GM = GameManager.instance;
        _camera = Camera.main;
        cameraLimits = _camera.GetComponent<CameraLimits>();
        startPos = transform.position;
        GetLimits();
    }
    void Update()
    {
        if (GM.catapultState == CatapultState.LAUNCHED && _camera.orthographicSize < maxZoom - .5f)
        {
            isFollow = true;
        }
        if (GM.projectileState == ProjectileState.DIE)
        {
            isFollow = false;
        }
        if (projectile != null)
        {
            ballBody = projectile.GetComponent<Rigidbody2D>();

            if (isFollow)
            {
                // The timer keeps accumulating across launches and is reset only when a moving
                // touch ends the follow.
                timer += Time.deltaTime;
                if (timer >= timeToTouh)
                {
                    VerifyToStopFollow();
                }
            }
        }
    }
    void VerifyToStopFollow()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                isFollow = false;
                timer = 0;
            }
        }
    }
    void GetLimits()
    {
        minX = cameraLimits.minX;
        maxX = cameraLimits.maxX;
        minZoom = cameraLimits.minZoom;
        maxZoom = cameraLimits.maxZoom;
    }
    void FixedUpdate()
    {
        if (projectile != null && isFollow)
        {
            HorizontalFollow();
            ZoomFollow();
        }
    }
    void HorizontalFollow()
    {
        GetLimits();
        // Only pans right; the camera never moves back when the projectile is behind it.
        if (transform.position.x < projectile.position.x)
        {
            // currentLerpTime is capped at lerpTime and never reset, so with lerpTime 1 the value
            // t reaches 1 after a second of following, and from then on the camera jumps straight
            // to the clamped projectile x.
            currentLerpTime += Time.deltaTime;

            if (currentLerpTime > lerpTime)
                currentLerpTime = lerpTime;

            float t = currentLerpTime / lerpTime;

            Vector3 targetPosition = new Vector3(projectile.position.x, transform.position.y, transform.position.z);
            targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);
            // The lerp restarts from the camera's current position each step, not from where the
            // follow began.
            startPos = transform.position;
            transform.position = Vector3.Lerp(startPos, targetPosition, t);
        }
    }
    void ZoomFollow()
    {
        // Zooms out only while the projectile is above the top edge of the screen and still moving
        // upward in the camera's frame.
        if (Camera.main.WorldToScreenPoint(projectile.position).y > Screen.height)
        {
            if (transform.InverseTransformDirection(ballBody.velocity).y > 0 && _camera.orthographicSize < maxZoom)
            {
                // Maps a speed of 0 to 200 onto 0 to 1; e.g. a speed of 50 gives 0.25, moving the
                // size a quarter of the way toward maxZoom - 0.05.
                float amount = Mathf.InverseLerp(0, 200, ballBody.velocity.magnitude);
                _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, maxZoom - rateIncreaseZoom, amount);
                _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, minZoom, maxZoom - rateIncreaseZoom);
                Vector3 posClamp = transform.position;
                posClamp.x = Mathf.Clamp(transform.position.x, minX, maxX);
                transform.position = posClamp;

            }
        }

        // Refreshes minX and maxX for the new size before the next HorizontalFollow clamps against
        // them.
        cameraLimits.CalculateLevelBounds();
        GetLimits();
    }
}
