/// <summary>
/// Which kind of collider applies: 2D, 3D, or both.
/// </summary>
public enum ColliderType { Collider_2D, Collider_3D, Both }
