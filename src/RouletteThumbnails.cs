/*
 * Holds the slice list built by Roulette; Execute replaces the serialized list with the caller's
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteThumbnails : MonoBehaviour 
{
    public List<RouletteSlice> thumbnails;

    public void Execute(List<RouletteSlice> thumbnails)
    {
        this.thumbnails = thumbnails;
        
 
    }
   
  
}

[System.Serializable]
public class RouletteSlice
{
    public float sizeInDegrees;
    /// <summary>
    /// Roulette sets this as a 0 to 1 fraction.
    /// </summary>
    public float sizeInPercentage;
    public Sprite thumbnail;
}
