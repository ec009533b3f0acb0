/*
 * Tracks a penalty score for a level, where a lower score is better. While running, each frame
 * copies the cannon's ball count and the timer's seconds, then sets score to the sum of the first
 * N ball penalty values plus a per-second time penalty. Init stores the level targets and resets
 * the counters without starting. Restart resets the counters and starts tracking, and Stop freezes
 * the score.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class ScoreCalculator : MonoBehaviour {

    public static float InitialDefaultScore = 1000f;

    [Header("Runtime parameters")]
    public bool isRunning;
    [Tooltip("The closer to 0, the better")]
    public float score;
    public int totalBallsUsed;
    public float timeElapsed;

    [Header("Penalties")]
    [Range(0.0f, 20.0f)]
    public float timePenaltyPerSecond;
    public List<float> ballDecrementalValues;

    [Header("Current Level Info")]
    public ScoreLevelInfo levelInfo;

    [Header("References")]
    public Cannon cannon;
    public C91Timer timer;

    void Awake()
    {
        isRunning = false;
    }

    public void Init(int minBallsNeeded, float bestTimePossible)
    {
        C91Debug.Log("Init score calculator with min balls( " + minBallsNeeded + " ), best time( " + bestTimePossible + " ).");
        ResetScoreVariables();
        // Init does not set isRunning; Restart does.
        levelInfo = new ScoreLevelInfo();
        levelInfo.minBallsNeeded = minBallsNeeded;
        levelInfo.bestTimePossible = bestTimePossible;
    }

    void Update()
    {
        if(isRunning)
        {
            if (cannon == null || timer == null)
                return;

            this.totalBallsUsed = this.cannon.ballCounter;
            this.timeElapsed = this.timer.seconds;
            UpdateScore();
        }
    }

    void UpdateScore()
    {
        var ballDecrementalValue = GetBallDecrement(this.totalBallsUsed);
        var timePenalty = this.timePenaltyPerSecond * this.timeElapsed;

        // With ballDecrementalValues {10, 20, 30}, two balls, 1.5 per second and 10 seconds, the
        // score is 30 + 15 = 45.
        this.score = ballDecrementalValue + timePenalty;
    }

    public float GetLevelScore()
    {
        return this.score;
    }

    /// <summary>
    /// Sums the first index entries, capped at the list length. With {10, 20, 30}: two balls give
    /// 30, five balls give 60, zero balls give 0.
    /// </summary>
    float GetBallDecrement(int index)
    {
        index = (index > this.ballDecrementalValues.Count) ? 
            this.ballDecrementalValues.Count : index;

        var decrement = 0f;
        for (var i = 0; i < index; i++)
        {
            decrement += ballDecrementalValues[i];
        }

        return decrement;
    }

    public void Restart()
    {
        this.isRunning = true;
        ResetScoreVariables();
    }

    public void Stop()
    {
        this.isRunning = false;
    }

    /// <summary>
    /// The cannon and timer counters are zeroed too, so the next Update doesn't copy the old values
    /// back.
    /// </summary>
    private void ResetScoreVariables()
    {
        this.timeElapsed = 0;
        this.totalBallsUsed = 0;
        this.score = 0;

        if (cannon != null)
        {
            this.cannon.ballCounter = 0;
        }

        if (timer != null)
        {
            this.timer.seconds = 0;
        }
    }
}
