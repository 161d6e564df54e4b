/*
 * Drives one king piece. The board sets its ids and its back-reference. Move starts a glide along
 * x that Update carries out each frame. The end sequence runs StartFinishAnim, then DestroyLooser,
 * which asks the board to break the losing king through that king's DestroyThisPiece. Breaking a
 * king swaps its intact model for a broken one already placed in the scene.
 */
using UnityEngine;

public class ChessPiece : MonoBehaviour
{
    public GameObject originalRei;
    public GameObject fakeRei;
    /// <summary>
    /// Per-frame Lerp factor: at 60 fps each frame closes about 2.5% of the remaining gap (1/60 ×
    /// 1.5).
    /// </summary>
    private float lerpSpeed = 1.5f;
    private bool isLerp;
    private Vector3 newPosition;
    private Animator animator;
    private int currentBoardhouseId;
    private int pieceId;
    private ParticleSystem particles;
    private Chessboard chessBoard;
    private AudioSource audioSource;
    public AudioClip finalBrokeSound;
    
    public Chessboard ChessBoard
    {
        get{
            return chessBoard;
        }set{
            chessBoard = value;
        }
    }        
    private void Awake()
    {
        // The broken model stays hidden until DestroyThisPiece shows it.
        fakeRei.SetActive(false);
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        particles = GetComponentInChildren<ParticleSystem>();
    }
    public int CurrentBoardhouseId
    {
        get{
            return currentBoardhouseId;
        }set{
            currentBoardhouseId = value;
        }
    }
    public int PieceId
    {
        get
        {
            return pieceId;
        }set{
            pieceId = value;
        }
    }
    private void Update() {
        if(isLerp){
            transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * lerpSpeed);
            float distance = Vector3.Distance(transform.position, newPosition);
            // Lerp only approaches the target and never quite reaches it, so the glide stops once
            // within 0.7 units and the piece rests short of the exact point.
            if(distance < 0.7f){
                isLerp = false;
            }
        }
    }

    public void Move(Vector3 casaPos)
    {
        float posX;
        // Only x changes. Piece 0 stops 0.5 right of the square's centre and piece 1 stops 0.5
        // left, so the two kings face each other from either side.
        if (pieceId == 0) posX = casaPos.x + 0.5f;
        else posX = casaPos.x - 0.5f;

        newPosition = new Vector3(posX, transform.position.y, transform.position.z);
        isLerp = true;
        audioSource.Play();
    }

    public void StartFinishAnim()
    {
        animator.SetTrigger("atack");
    }

    public void DestroyLooser()
    {
        ChessBoard.DestroyOponent(pieceId); 
        audioSource.clip = finalBrokeSound;
        // Pitch drops cumulatively, so each further call lowers it another 0.4.
        audioSource.pitch -= 0.4f;       
        audioSource.Play();
    }
    public void DestroyThisPiece()
    {
        particles.Play();
        Destroy(originalRei);
        fakeRei.SetActive(true);
    }
}
