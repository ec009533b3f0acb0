// Stand-in for Unity's 2D colliders (Collider2D, Circle/Box/Polygon/EdgeCollider2D) and Collision2D:
// each collider gives its shape in world space; Physics2D uses the shapes for overlaps, contacts and queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public abstract class Collider2D : Behaviour
  {
    public bool isTrigger { get; set; }
    public Vector2 offset { get; set; }

    public Rigidbody2D attachedRigidbody
    {
      get
      {
        for (Transform t = transform; t != null; t = t.parent)
        {
          Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
          if (rb != null) return rb;
        }
        return null;
      }
    }

    public Bounds bounds
    {
      get
      {
        Shape2D s = WorldShape();
        Vector2 c = (s.min + s.max) * 0.5f, size = s.max - s.min;
        return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x, size.y, 0f));
      }
    }

    /// <summary>
    /// IsTouching works out the overlap of the current world shapes on every call and counts shapes
    /// up to 0.01 apart as touching. Unity instead answers from the contacts found in the last
    /// physics step, so here a move made since that step shows at once.
    /// </summary>
    public bool IsTouching(Collider2D collider)
    {
      Vector2 n; float depth;
      return collider != null && enabled && collider.enabled && gameObject.activeInHierarchy && collider.gameObject.activeInHierarchy
        && Shape2D.Overlap(WorldShape(), collider.WorldShape(), out n, out depth);
    }

    public bool OverlapPoint(Vector2 point) { return WorldShape().Contains(point); }

    internal abstract Shape2D WorldShape();

    internal Vector2 ToWorld(Vector2 local)
    {
      Vector3 s = transform.lossyScale, p = transform.position;
      float a = transform.rotation.eulerAngles.z * Mathf.PI / 180f;
      float x = (local.x + offset.x) * s.x, y = (local.y + offset.y) * s.y;
      float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
      return new Vector2(p.x + x * cos - y * sin, p.y + x * sin + y * cos);
    }

    internal Vector2[] ToWorld(Vector2[] local)
    {
      Vector2[] w = new Vector2[local.Length];
      for (int i = 0; i < local.Length; i++) w[i] = ToWorld(local[i]);
      return w;
    }
  }

  public class CircleCollider2D : Collider2D
  {
    public float radius { get; set; } = 0.5f;

    internal override Shape2D WorldShape()
    {
      Vector3 s = transform.lossyScale;
      return Shape2D.Circle(ToWorld(Vector2.zero), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
    }
  }

  public class BoxCollider2D : Collider2D
  {
    public Vector2 size { get; set; } = new Vector2(1f, 1f);

    internal override Shape2D WorldShape()
    {
      float x = size.x / 2f, y = size.y / 2f;
      return Shape2D.Paths(new[] { ToWorld(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }) }, true);
    }
  }

  public class PolygonCollider2D : Collider2D
  {
    private Vector2[][] paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

    public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }

    public int pathCount
    {
      get { return paths.Length; }
      set { Vector2[][] p = new Vector2[value][]; for (int i = 0; i < value; i++) p[i] = i < paths.Length ? paths[i] : new Vector2[0]; paths = p; }
    }

    public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

    public void SetPath(int index, Vector2[] points)
    {
      Vector2[][] p = (Vector2[][])paths.Clone();
      if (index >= p.Length) Array.Resize(ref p, index + 1);
      for (int i = 0; i < p.Length; i++) if (p[i] == null) p[i] = new Vector2[0];
      p[index] = (Vector2[])points.Clone();
      paths = p;
    }

    internal override Shape2D WorldShape()
    {
      Vector2[][] w = new Vector2[paths.Length][];
      for (int i = 0; i < paths.Length; i++) w[i] = ToWorld(paths[i]);
      return Shape2D.Paths(w, true);
    }
  }

  public class EdgeCollider2D : Collider2D
  {
    private Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

    public Vector2[] points { get { return (Vector2[])pts.Clone(); } set { pts = (Vector2[])value.Clone(); } }

    internal override Shape2D WorldShape() { return Shape2D.Paths(new[] { ToWorld(pts) }, false); }
  }

  public class Collision2D
  {
    public Collider2D collider { get; internal set; }
    public Collider2D otherCollider { get; internal set; }
    public Vector2 relativeVelocity { get; internal set; }
    public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    public GameObject gameObject { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.gameObject : collider.gameObject; } }
    public Transform transform { get { return gameObject.transform; } }
  }

  // A collider's shape in world space: a circle, or closed polygons / open edge chains.
  internal sealed class Shape2D
  {
    internal const float ContactOffset = 0.01f;
    public bool circle, closed;
    public Vector2 c, min, max;
    public float r;
    public Vector2[][] paths;

    public static Shape2D Circle(Vector2 c, float r)
    {
      return new Shape2D { circle = true, c = c, r = r, min = new Vector2(c.x - r, c.y - r), max = new Vector2(c.x + r, c.y + r) };
    }

    public static Shape2D Paths(Vector2[][] paths, bool closed)
    {
      Shape2D s = new Shape2D { paths = paths, closed = closed };
      float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
      foreach (Vector2[] path in paths)
        foreach (Vector2 p in path) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
      if (x0 > x1) { x0 = x1 = y0 = y1 = 0f; }
      s.min = new Vector2(x0, y0); s.max = new Vector2(x1, y1);
      s.c = (s.min + s.max) * 0.5f;
      return s;
    }

    public bool Contains(Vector2 p)
    {
      if (circle) return Sq(p - c) <= r * r;
      if (p.x < min.x || p.y < min.y || p.x > max.x || p.y > max.y) return false;
      Vector2 q;
      return closed ? Inside(p) : Closest(p, out q) <= ContactOffset;
    }

    // Even-odd rule over all paths.
    bool Inside(Vector2 p)
    {
      bool inside = false;
      foreach (Vector2[] path in paths)
        for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
          if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
            inside = !inside;
      return inside;
    }

    IEnumerable<KeyValuePair<Vector2, Vector2>> Segments()
    {
      foreach (Vector2[] path in paths)
      {
        for (int i = 0; i + 1 < path.Length; i++) yield return new KeyValuePair<Vector2, Vector2>(path[i], path[i + 1]);
        if (closed && path.Length > 2) yield return new KeyValuePair<Vector2, Vector2>(path[path.Length - 1], path[0]);
        if (path.Length == 1) yield return new KeyValuePair<Vector2, Vector2>(path[0], path[0]);
      }
    }

    // Distance from p to the nearest point q on the outline.
    float Closest(Vector2 p, out Vector2 q)
    {
      float best = float.MaxValue; q = p;
      foreach (KeyValuePair<Vector2, Vector2> s in Segments())
      {
        Vector2 d = s.Value - s.Key;
        float len = Sq(d), t = len > 0f ? Math.Max(0f, Math.Min(1f, Dot(p - s.Key, d) / len)) : 0f;
        Vector2 x = s.Key + d * t;
        float dist = Sq(p - x);
        if (dist < best) { best = dist; q = x; }
      }
      return (float)Math.Sqrt(best);
    }

    // Whether a and b overlap; n and depth say how far b must move (along n) to leave a.
    public static bool Overlap(Shape2D a, Shape2D b, out Vector2 n, out float depth)
    {
      n = new Vector2(0f, 1f); depth = 0f;
      if (a.max.x + ContactOffset < b.min.x || b.max.x + ContactOffset < a.min.x || a.max.y + ContactOffset < b.min.y || b.max.y + ContactOffset < a.min.y) return false;
      if (a.circle && b.circle)
      {
        Vector2 d = b.c - a.c;
        float dist = (float)Math.Sqrt(Sq(d));
        if (dist > a.r + b.r + ContactOffset) return false;
        if (dist > 1e-6f) n = d / dist;
        depth = a.r + b.r - dist;
        return true;
      }
      if (b.circle) return CircleAgainst(a, b.c, b.r, out n, out depth);
      if (a.circle)
      {
        bool hit = CircleAgainst(b, a.c, a.r, out n, out depth);
        n = -n;
        return hit;
      }
      return PathAgainst(a, b, out n, out depth);
    }

    static bool CircleAgainst(Shape2D p, Vector2 c, float r, out Vector2 n, out float depth)
    {
      Vector2 q;
      float dist = p.Closest(c, out q);
      bool inside = p.closed && p.Inside(c);
      n = new Vector2(0f, 1f); depth = 0f;
      if (!inside && dist > r + ContactOffset) return false;
      Vector2 away = inside ? q - c : c - q;
      if (dist > 1e-6f) n = away / dist;
      else if (Sq(c - p.c) > 1e-12f) n = (c - p.c).normalized;
      depth = inside ? dist + r : r - dist;
      return true;
    }

    static bool PathAgainst(Shape2D a, Shape2D b, out Vector2 n, out float depth)
    {
      n = new Vector2(0f, 1f); depth = 0f;
      bool hit = false;
      Vector2 q;
      if (a.closed)
        foreach (Vector2[] path in b.paths)
          foreach (Vector2 v in path)
            if (a.Inside(v))
            {
              hit = true;
              float d = a.Closest(v, out q);
              if (d > depth && d > 1e-6f) { depth = d; n = (q - v) / d; }
            }
      if (b.closed)
        foreach (Vector2[] path in a.paths)
          foreach (Vector2 v in path)
            if (b.Inside(v))
            {
              hit = true;
              float d = b.Closest(v, out q);
              if (d > depth && d > 1e-6f) { depth = d; n = (v - q) / d; }
            }
      if (!hit)
        foreach (KeyValuePair<Vector2, Vector2> s in a.Segments())
        {
          foreach (KeyValuePair<Vector2, Vector2> t in b.Segments())
            if (Cross(s.Key, s.Value, t.Key, t.Value)) { hit = true; break; }
          if (hit) break;
        }
      if (hit && depth <= 0f)
      {
        float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
        if (ox < oy) { depth = ox; n = new Vector2(b.c.x >= a.c.x ? 1f : -1f, 0f); }
        else { depth = oy; n = new Vector2(0f, b.c.y >= a.c.y ? 1f : -1f); }
      }
      return hit;
    }

    static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
      float d1 = Side(c, d, a), d2 = Side(c, d, b), d3 = Side(a, b, c), d4 = Side(a, b, d);
      return ((d1 > 0f) != (d2 > 0f) || d1 == 0f || d2 == 0f) && ((d3 > 0f) != (d4 > 0f) || d3 == 0f || d4 == 0f)
        && Math.Max(a.x, b.x) >= Math.Min(c.x, d.x) && Math.Max(c.x, d.x) >= Math.Min(a.x, b.x)
        && Math.Max(a.y, b.y) >= Math.Min(c.y, d.y) && Math.Max(c.y, d.y) >= Math.Min(a.y, b.y);
    }

    static float Side(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }
    internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    static float Sq(Vector2 v) { return v.x * v.x + v.y * v.y; }
  }
}
