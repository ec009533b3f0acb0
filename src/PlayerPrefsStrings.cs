/// <summary>
/// Holds the PlayerPrefs entry names as constants, so every component that reads or writes an entry
/// uses the same spelling. TimeFormat is the exception: it holds a format pattern rather than an
/// entry name.
/// </summary>
public static class PlayerPrefsStrings
{
    public const string BlueprintsInventory       = "blueprints_inventory";
    public const string Chest                     = "chest";
    public const string Countdown                 = "countdown";
    public const string CriptoKey                 = "C91-circus-archive-key";
    public const string DeveloperName             = "developer_name";
    public const string Level                     = "level";
    public const string RateUs                    = "rate_us";
    public const string SocialLinked              = "social_linked";
    public const string TicketsGeneratedByVistors = "tickets_generated_by_visitors";
    /// <summary>
    /// In a .NET custom format, "/" stands for the culture's date separator, so the text only comes
    /// out with slashes when it is formatted or parsed with the invariant culture.
    /// </summary>
    public const string TimeFormat                = "yyyy/MM/dd HH:mm:ss";
    public const string TutorialCompleted         = "tutorial_completed";
    public const string UserName                  = "user_name";
}
