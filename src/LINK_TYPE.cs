/// <summary>
/// The kind of link: a rope or a wire.
/// </summary>
public enum LINK_TYPE { ROPE, WIRE }
