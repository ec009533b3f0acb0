// One per interactable prefab of PrefabReferences (TERRAIN: the terrains, NONE: not an interactable).
public enum INTERACTABLE_TYPE
{
    /// <summary>
    /// Values are ordinal ints; inserting a member shifts every later value, including ones Unity
    /// has serialized.
    /// </summary>
    NONE,
    TERRAIN,
    WEIGHT,
    KILLSWITCH,
    EXPLOSIVE,
    GEAR,
    GLUE,
    SPRINGBOARD,
    WATER,
    WATER_POOL,
    PUSHER_WIND,
    CRATE,
    RING,
    CAGE,
    PLUG
}
