/*
 * A target that plays one full chess exchange when a projectile hits it. It shields the other
 * triggers and consumes the ball and its target. A coroutine then moves each king in turn through
 * the Chessboard, and at the end it clears the shields and deactivates this trigger. A static flag
 * shared by all triggers makes them ignore hits while any exchange is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChessTrigger : MonoBehaviour
{
    public int triggerID;
    /// <summary>
    /// Shared by all instances and reset in Start, so a reloaded scene doesn't inherit a true
    /// value.
    /// </summary>
    private static bool reiInMove = false;
    public Chessboard tabuleiro;
    public GameObject escudo;
    [Header("Index 0: Branco / 1: preto")]
    public int reiID;
    private SpriteRenderer triggerRenderer;
    private TargetDamage targetDamage;
    private GameManager GM;    
    void Start()
    {
        reiInMove = false;
        triggerRenderer = GetComponent<SpriteRenderer>();
        targetDamage = GetComponentInChildren<TargetDamage>();
        GM = GameManager.instance;
        DisableEscudo();
    }
    public void EnableEscudo()
    {
        escudo.SetActive(true);
    }
    public void DisableEscudo()
    {
        escudo.SetActive(false);
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Projectile") && !reiInMove)
        {
            tabuleiro.EnableShield(triggerID);
            BallDamage ball = coll.transform.GetComponent<BallDamage>();
            ball.StartCoroutine("KillAfter", 0);
            targetDamage.Kill();
            triggerRenderer.enabled = false;
            reiInMove = true;
            StartCoroutine(MovePieces());
        }        
    }
    IEnumerator MovePieces()
    {
        GM.TimerOn();
        yield return new WaitForSeconds(1f);
        tabuleiro.MoveRei(reiID);
        yield return new WaitForSeconds(2f);
        // Switches to the other king for the second step. The field keeps the flipped value, but
        // this trigger is deactivated at the end of the coroutine.
        reiID = (reiID == 0) ? 1 : 0;
        tabuleiro.MoveRei(reiID);
        yield return new WaitForSeconds(2f);
        reiInMove = false;
        tabuleiro.DisableShield(triggerID);
        GM.TimerOff();
        DisableTrigger();
    }
    
    private void DisableTrigger()
    {
        gameObject.SetActive(false);
    }
}
