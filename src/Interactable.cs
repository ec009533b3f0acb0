/*
 * Converts between INTERACTABLE_TYPE values, their stored names, their tags and their prefabs.
 * Names round-trip through Enum parsing, and tags are matched ignoring case and underscores. Each
 * type is looked up in PrefabReferences, either for the played level or for the editor. An
 * instance only carries the ropeAttachedObjects list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// On every interactable of a played level; its statics map the type names levels store, and the tags, to the prefabs.
public class Interactable : MonoBehaviour
{
    /// <summary>
    /// The list is not shown in the Inspector and starts empty.
    /// </summary>
    [HideInInspector]
    public List<GameObject> ropeAttachedObjects = new List<GameObject>();

    public static INTERACTABLE_TYPE TypeFromName(string name)
    {
        // Enum.Parse is case-sensitive here and throws on a name that is not a member: "Glue"
        // fails while "GLUE" works. A numeric string such as "3" also parses.
        return (INTERACTABLE_TYPE)Enum.Parse(typeof(INTERACTABLE_TYPE), name);
    }

    public static string NameFromType(INTERACTABLE_TYPE type)
    {
        // This gives the exact member name, so TypeFromName(NameFromType(t)) returns t.
        return type.ToString();
    }

    // Tags are the type names written in words, e.g. "Glue" or "WaterPool" / "Water_Pool".
    public static INTERACTABLE_TYPE TypeFromTag(string tag)
    {
        foreach (INTERACTABLE_TYPE type in Enum.GetValues(typeof(INTERACTABLE_TYPE)))
        {
            // Both sides drop underscores before comparing, so "WaterPool", "Water_Pool" and
            // "waterpool" all give WATER_POOL. A null tag throws here.
            if (string.Equals(type.ToString().Replace("_", ""), tag.Replace("_", ""), StringComparison.OrdinalIgnoreCase))
                return type;
        }
        // A tag that matches nothing gives NONE rather than throwing.
        return INTERACTABLE_TYPE.NONE;
    }

    public static GameObject PrefabForType(INTERACTABLE_TYPE type)
    {
        PrefabReferences prefabs = MainReferences.PrefabReferences;

        switch (type)
        {
            case INTERACTABLE_TYPE.TERRAIN:     return prefabs.terrainView;
            case INTERACTABLE_TYPE.WEIGHT:      return prefabs.weight;
            case INTERACTABLE_TYPE.KILLSWITCH:  return prefabs.killswitch;
            case INTERACTABLE_TYPE.EXPLOSIVE:   return prefabs.explosive;
            case INTERACTABLE_TYPE.GEAR:        return prefabs.gear;
            case INTERACTABLE_TYPE.GLUE:        return prefabs.glue;
            case INTERACTABLE_TYPE.SPRINGBOARD: return prefabs.springboard;
            case INTERACTABLE_TYPE.WATER:       return prefabs.water;
            case INTERACTABLE_TYPE.WATER_POOL:  return prefabs.water_pool;
            case INTERACTABLE_TYPE.PUSHER_WIND: return prefabs.pusher_wind;
            case INTERACTABLE_TYPE.CRATE:       return prefabs.crate;
            case INTERACTABLE_TYPE.RING:        return prefabs.ring;
            case INTERACTABLE_TYPE.CAGE:        return prefabs.cage;
            case INTERACTABLE_TYPE.PLUG:        return prefabs.plug;
            // NONE, or any value outside the enum, gives null.
            default:                            return null;
        }
    }

    public static GameObject EditorPrefabForType(INTERACTABLE_TYPE type)
    {
        PrefabReferences prefabs = MainReferences.PrefabReferences;

        switch (type)
        {
            case INTERACTABLE_TYPE.TERRAIN:     return prefabs.Editor_Terrain;
            case INTERACTABLE_TYPE.WEIGHT:      return prefabs.Editor_Weight;
            case INTERACTABLE_TYPE.KILLSWITCH:  return prefabs.Editor_Killswitch;
            case INTERACTABLE_TYPE.EXPLOSIVE:   return prefabs.Editor_Explosive;
            case INTERACTABLE_TYPE.GEAR:        return prefabs.Editor_Gear;
            case INTERACTABLE_TYPE.GLUE:        return prefabs.Editor_Glue;
            case INTERACTABLE_TYPE.SPRINGBOARD: return prefabs.Editor_Springboard;
            case INTERACTABLE_TYPE.WATER:       return prefabs.Editor_WaterZone;
            case INTERACTABLE_TYPE.WATER_POOL:  return prefabs.Editor_WaterPool;
            case INTERACTABLE_TYPE.PUSHER_WIND: return prefabs.Editor_PusherWind;
            case INTERACTABLE_TYPE.CRATE:       return prefabs.Editor_Crate;
            case INTERACTABLE_TYPE.RING:        return prefabs.Editor_Ring;
            case INTERACTABLE_TYPE.CAGE:        return prefabs.Editor_Cage;
            // PLUG has no case here, so it falls to null along with NONE.
            default:                            return null;
        }
    }
}
