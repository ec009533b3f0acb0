// Characters of the same type share the same place on screen: one replaces the other.
public enum TypeOfCharacter { LEFT, RIGHT }
