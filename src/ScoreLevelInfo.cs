/// <summary>
/// Holds a level's minimum ball count and best possible time, filled by ScoreCalculator.Init.
/// </summary>
[System.Serializable]
public class ScoreLevelInfo {
    public int minBallsNeeded;
    public float bestTimePossible;
}
