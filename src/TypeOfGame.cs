/// <summary>
/// Tells whether a game is played locally or remotely.
/// </summary>
public enum TypeOfGame { LOCAL, REMOTE }
