// Stand-in for Unity's 3D picking parts (Ray, RaycastHit, Collider, BoxCollider, Physics.RaycastAll):
// a ray hits enabled box colliders on active objects by their world boxes (axis-aligned, from position and scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public struct Ray
  {
    public Vector3 origin { get; set; }
    public Vector3 direction { get; set; }
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float distance) { return origin + direction * distance; }
  }

  public struct RaycastHit
  {
    public Collider collider { get; internal set; }
    public Vector3 point { get; internal set; }
    public float distance { get; internal set; }
    public Transform transform { get { return collider != null ? collider.transform : null; } }
  }

  public abstract class Collider : Component
  {
    public bool enabled { get; set; } = true;
    public abstract Bounds bounds { get; }
  }

  public class BoxCollider : Collider
  {
    public Vector3 size { get; set; } = Vector3.one;
    public Vector3 center { get; set; }

    /// <summary>
    /// The box stays axis-aligned and ignores the transform's rotation, while Unity casts against
    /// the collider's rotated box.
    /// </summary>
    public override Bounds bounds
    {
      get
      {
        Vector3 s = transform.lossyScale, p = transform.position;
        return new Bounds(new Vector3(p.x + center.x * s.x, p.y + center.y * s.y, p.z + center.z * s.z),
                          new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
      }
    }
  }

  public static class Physics
  {
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
    {
      List<RaycastHit> hits = new List<RaycastHit>();
      foreach (Object o in EngineLoop.LiveObjects(typeof(Collider), false))
      {
        Collider c = o as Collider;
        if (c == null || !c.enabled) continue;
        float t;
        if (Enter(c.bounds, ray, out t) && t <= maxDistance)
          hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t });
      }
      // Hits come back nearest first, while Unity documents no order for RaycastAll.
      hits.Sort((x, y) => x.distance.CompareTo(y.distance));
      return hits.ToArray();
    }

    // Slab test: the distance at which the ray enters the box.
    static bool Enter(Bounds b, Ray ray, out float t)
    {
      Vector3 min = b.center - b.size / 2f, max = b.center + b.size / 2f;
      float near = 0f, far = float.MaxValue;
      float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
      float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
      t = 0f;
      for (int i = 0; i < 3; i++)
      {
        if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
        float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
        near = Math.Max(near, Math.Min(t1, t2));
        far = Math.Min(far, Math.Max(t1, t2));
        if (near > far) return false;
      }
      // A ray that starts inside a box hits it at distance 0 here; Unity's raycasts skip colliders
      // that contain the origin.
      t = near;
      return true;
    }
  }
}
