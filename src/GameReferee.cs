/*
 * Decides how a level ends. It declares a win once every registered win condition has fired, and a
 * loss on the first loss condition. Whichever comes first sets endOfGame, so the other outcome is
 * ignored until RestartGame clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameReferee : MonoBehaviour
{
    public delegate void GameWin();
    public GameWin OnGameWin;

    public delegate void GameLost(string reasonKey);
    public GameLost OnGameLost;

    public bool endOfGame;

    private List<WinCondition> pendingWinConditions = new List<WinCondition>();

    public void RestartGame()
    {
        endOfGame = false;
    }

    public void AddWinCondition(WinCondition winCondition)
    {
        // Duplicates are ignored, so each condition has to fire only once.
        if (!pendingWinConditions.Contains(winCondition))
            pendingWinConditions.Add(winCondition);
    }

    public void RemoveWinCondition(WinCondition winCondition)
    {
        pendingWinConditions.Remove(winCondition);
    }

    public void WinConditionTriggered(WinCondition winCondition)
    {
        RemoveWinCondition(winCondition);

        // Even a condition that was never added reaches this check, so with an empty list any
        // trigger declares a win.
        if (pendingWinConditions.Count == 0)
            DeclareWin();
    }

    public void LooseConditionTriggered(string reasonKey)
    {
        DeclareLoss(reasonKey);
    }

    private void DeclareWin()
    {
        if (endOfGame)
            return;

        endOfGame = true;
        NotifyGameWin();
    }

    private void DeclareLoss(string reasonKey)
    {
        if (endOfGame)
            return;

        endOfGame = true;
        NotifyGameLost(reasonKey);
    }

    private void NotifyGameWin()
    {
        if (OnGameWin != null)
            OnGameWin();
    }

    private void NotifyGameLost(string reasonKey)
    {
        if (OnGameLost != null)
            OnGameLost(reasonKey);
    }
}
