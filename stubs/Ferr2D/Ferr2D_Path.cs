// Stand-in for Ferr2D's Ferr2D_Path (Ferr2D terrain add-on): the terrain's points, in the object's local space.
// UpdateColliders puts them as path 0 of the object's PolygonCollider2D (its own, or else its first child's).
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour, Ferr2D_IPath
{
  public List<Vector2> pathVerts = new List<Vector2>();

  public List<Vector2> GetVertsRaw()
  {
    return new List<Vector2>(pathVerts);
  }

  public void UpdateColliders()
  {
    PolygonCollider2D collider = GetComponentInChildren<PolygonCollider2D>();
    if (collider != null) collider.SetPath(0, pathVerts.ToArray());
  }

  public void UpdateDependants(bool aSubsequentOnly, Ferr2D_IPath aPath)
  {
    Ferr2DT_PathTerrain terrain = GetComponent<Ferr2DT_PathTerrain>();
    if (terrain != null) terrain.Build(!aSubsequentOnly);
  }
}
