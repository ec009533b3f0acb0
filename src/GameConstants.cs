/// <summary>
/// In these patterns 'T' and 'Z' are literal characters, not zone specifiers.
/// </summary>
public static class GameConstants
{
    // The game writes "yyyy/MM/dd HH:mm:ss" and DateTime.ToString()'s default forms; a server may write ISO 8601.
    public static readonly string[] READABLE_DATE_FORMATS = new string[] {
        "yyyy/MM/dd HH:mm:ss",
        "MM/dd/yyyy HH:mm:ss",
        "M/d/yyyy h:mm:ss tt",
        "yyyy-MM-ddTHH:mm:ss",
        "yyyy-MM-ddTHH:mm:ss.fffZ"
    };
}
