/// <summary>
/// The expression a character shows: neutral, happy or sad.
/// </summary>
public enum CharacterMood { NEUTRAL, HAPPY, SAD }
