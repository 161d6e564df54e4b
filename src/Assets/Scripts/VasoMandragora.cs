/*
 * Breaks on a collision with a relative speed above 4: it passes 1000 to SetCurrentScore, turns
 * off physics and the sprite, and plays its sound and particles. The mandragora is started once,
 * either on that break or when nothing on the whatIsMandrak layers overlaps mandrakCheck.
 */
using UnityEngine;

public class VasoMandragora : MonoBehaviour {

    private Rigidbody2D body;
    private SpriteRenderer render;
    private ParticleSystem particles;
    private AudioSource audioVaso;
    private bool mandrakIsCalled;
    [SerializeField]
    public Mandragora mandragora;
    [SerializeField]
    public LayerMask whatIsMandrak;
    [SerializeField]
    public Transform mandrakCheck;
    private bool noVaso;

    private int scoreValue = 1000;

    private void Start() {
        body = GetComponent<Rigidbody2D>();
        render = GetComponent<SpriteRenderer>();
        particles = GetComponentInChildren<ParticleSystem>();
        audioVaso = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.relativeVelocity.magnitude > 4) {
            GameManager.instance.SetCurrentScore(scoreValue);
            body.simulated = false;
            render.enabled = false;
            audioVaso.Play();
            particles.Play();

            if (!mandrakIsCalled) {
                CallMandrak();
            }
        }
    }

    private void Update() {
        if (!mandrakIsCalled) {
            // OverlapCircle returns the first collider found within 0.2 units, or null, which
            // converts to false, so CallMandrak fires as soon as the circle is empty.
            noVaso = Physics2D.OverlapCircle(mandrakCheck.position, 0.2f, whatIsMandrak);

            if (!noVaso && !mandrakIsCalled) {
                CallMandrak();
            }
        }

    }

    private void CallMandrak() {
        mandrakIsCalled = true;
        // Without an assigned mandragora, the flag is still set, so the check stops running.
        if (mandragora != null)
            mandragora.StartActionMandragora();
    }

}
