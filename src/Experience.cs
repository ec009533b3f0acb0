using GameSparks.Api.Requests;

// The player's experience: points kept in the player data's progression; every POINTS_PER_LEVEL points is one level, starting at 1.
// Each gain posts the level to the XP leaderboard.
public class Experience
{
    public const int POINTS_PER_LEVEL = 100;

    public delegate void LevelUp(int level);
    public LevelUp OnLevelUp;

    private ServiceLayer services;

    public Experience(ServiceLayer services)
    {
        this.services = services;
    }

    public int level
    {
        // Integer division: 0 points is level 1 and 250 points is level 3.
        get { return 1 + services.playerData.progression.experiencePoints / POINTS_PER_LEVEL; }
    }

    public void IncreaseBy(int points)
    {
        int previousLevel = level;
        services.playerData.progression.experiencePoints += points;

        // Posts the level after the gain. The response is ignored.
        new LogEventRequest().SetEventKey(SocialWrapper.XP_LEVEL_EVENT).SetEventAttribute(SocialWrapper.XP_LEVEL, level).Send(response => { });

        // A gain that crosses several levels notifies once, with the final level.
        if (level > previousLevel)
            NotifyLevelUp(level);
    }

    private void NotifyLevelUp(int level)
    {
        if (OnLevelUp != null)
            OnLevelUp(level);
    }
}
