/// <summary>
/// Names which character is meant, with NONE for no character.
/// </summary>
public enum CharacterEntity { NONE, RINGMASTER, CLOWN }
