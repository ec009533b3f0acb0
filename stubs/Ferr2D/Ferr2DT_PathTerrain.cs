// Stand-in for Ferr2D's Ferr2DT_PathTerrain (Ferr2D terrain add-on): edits the points of the Ferr2D_Path beside it
// (a closed outline); Build refreshes the collider from them. No terrain mesh is built.
using System;
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
  public Action OnPathTerrainDestroy;

  Ferr2D_Path Path { get { return GetComponent<Ferr2D_Path>(); } }

  // Inserts the point between the two consecutive points (the last and the first included) whose segment is nearest.
  public void AddAutoPoint(Vector2 aPt)
  {
    var verts = Path.pathVerts;
    if (verts.Count < 2) { verts.Add(aPt); return; }
    int insertAt = verts.Count;
    float best = float.MaxValue;
    for (int i = 0; i < verts.Count; i++)
    {
      float d = DistanceToSegment(aPt, verts[i], verts[(i + 1) % verts.Count]);
      if (d < best) { best = d; insertAt = i + 1; }
    }
    verts.Insert(insertAt, aPt);
  }

  public void RemovePoint(int aPtIndex)
  {
    Path.pathVerts.RemoveAt(aPtIndex);
  }

  public void Build(bool aFullBuild)
  {
    Path.UpdateColliders();
  }

  static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
  {
    Vector2 ab = b - a;
    float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
    return Vector2.Distance(p, a + ab * t);
  }

  void OnDestroy()
  {
    if (OnPathTerrainDestroy != null) OnPathTerrainDestroy();
  }
}
