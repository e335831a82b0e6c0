/*
 * Per-game counters shared by the scoring rules and GameplayState, which saves and restores each
 * field; Reset zeros them all for a new game.
 */
using System;
using UnityEngine;

[Serializable]
public class GameplayValues
{
    public int score;
    public int time;
    public int moves;
    public int deckPasses;
    public int undoCount;
    public int hintCount;
    public bool isWinning;

    public void Reset()
    {
        score = 0;
        time = 0;
        moves = 0;
        deckPasses = 0;
        undoCount = 0;
        hintCount = 0;
        isWinning = false;
    }
}
