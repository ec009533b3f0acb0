/*
 * Serializable pairing of a crafting state with the object that displays it.
 */
using UnityEngine;


[System.Serializable]
public class CraftingStatesVisualizations
{
    public CraftingState state;
    public GameObject visualization;
}
