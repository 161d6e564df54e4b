/*
 * Holds the row of squares and both kings, and decides the duel. Each MoveRei call steps one king
 * one square toward the other. When a step would reach or pass the opponent's square, the mover
 * plays its finish animation and the opponent becomes the loser. The shield methods toggle every
 * ChessTrigger except the one that was hit.
 */
using UnityEngine;

public class Chessboard : MonoBehaviour
{
    public Transform[] casas;

    public ChessTrigger[] triggers;
    [Header("0 = Branco :: 1 = Preto")]
    public ChessPiece[] reis;
    /// <summary>
    /// 50 means there is no loser yet. A value of 0 or 1 is the losing king's index and blocks all
    /// further moves.
    /// </summary>
    private int looserId = 50;

    private void Awake()
    {
        if (casas.Length > 0)
        {
            StartPieceParameters();            
        }
    }
    private void Start()
    {
        // Replaces any inspector assignment with every active ChessTrigger in the scene.
        triggers = FindObjectsOfType<ChessTrigger>();
    }

    public void EnableShield(int triggerId)
    { 
        for (int i = 0; i < triggers.Length; i++)
        {
            if (triggers[i].triggerID != triggerId)
            {
                triggers[i].EnableEscudo();
            }
        }
    }
    public void DisableShield(int triggerId)
    {
        for (int i = 0; i < triggers.Length; i++)
        {
            if (triggers[i].triggerID != triggerId)
            {
                triggers[i].DisableEscudo();
            }
        }
    }

    void StartPieceParameters()
    {
        reis[0].CurrentBoardhouseId = 0;
        reis[0].PieceId = 0;
        reis[0].ChessBoard = this;

        // White starts on the first square and black on the last.
        reis[1].CurrentBoardhouseId = casas.Length - 1;
        reis[1].PieceId = 1;
        reis[1].ChessBoard = this;
    }

    public void MoveRei(int reiId)
    {
        if(looserId <= 1) return;

        int boardId = reis[reiId].CurrentBoardhouseId;

        if (reiId == 0)
        {
            // Example with 5 squares, white on 0 and black on 4: white steps to 1, black to 3,
            // white to 2. Black's next step lands on 2, which reaches white, so looserId becomes 0
            // and black plays its attack.
            if (boardId >= 0 && (boardId < casas.Length) && (boardId < reis[1].CurrentBoardhouseId))
            {
                boardId++;

                if (boardId >= reis[1].CurrentBoardhouseId)
                {
                    looserId = 1;
                    reis[reiId].StartFinishAnim();
                }
                else
                {
                    MovePiece(reiId, boardId);
                }                                
            }
        }
        else
        {
            if (boardId >= 0 && (boardId < casas.Length) && (boardId > reis[0].CurrentBoardhouseId))
            {
                boardId--;
                if (boardId <= reis[0].CurrentBoardhouseId)
                {
                    looserId = 0;
                    reis[reiId].StartFinishAnim();
                }
                else
                {
                    MovePiece(reiId, boardId);
                }                                
            }
        }        
    }

    void MovePiece(int reiID, int boardID)
    {
        reis[reiID].CurrentBoardhouseId = boardID;
        reis[reiID].Move(casas[boardID].position);
    }

    public bool VerifyLooser(int idRei)
    {
        if(idRei == looserId)
        {
            return true;
        }
        else{
            return false;
        }
    }

    /// <summary>
    /// Called with the winner's own id, so a king that is itself the loser destroys nothing.
    /// </summary>
    public void DestroyOponent(int winnerId)
    {
        if(winnerId != looserId)
        {
            reis[looserId].DestroyThisPiece();
        }
    }
}
