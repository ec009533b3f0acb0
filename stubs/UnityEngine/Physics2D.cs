// Stand-in for UnityEngine.Physics2D: a plain step, not a physics engine. Bodies move by velocity and gravity,
// joints keep their distances, overlapping colliders (by their shapes) get the trigger/collision messages,
// and a dynamic body is pushed out of solid colliders. Queries answer from the same shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public struct RaycastHit2D
  {
    public Collider2D collider { get; internal set; }
    public Vector2 point { get; internal set; }
    public float distance { get; internal set; }
    public Transform transform { get { return collider != null ? collider.transform : null; } }
    public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
  }

  public static class Physics2D
  {
    public static Vector2 gravity = new Vector2(0f, -9.81f);
    private const int JointIterations = 8;

    // Pairs touching after the last step, with whether they touched as triggers.
    private static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>();

    static Physics2D()
    {
      EngineLoop.OnReset += () => { contacts = new Dictionary<Pair, bool>(); gravity = new Vector2(0f, -9.81f); };
    }

    internal static List<T> Live<T>() where T : Component
    {
      List<T> list = new List<T>();
      foreach (Object o in EngineLoop.LiveObjects(typeof(T), false))
      {
        T c = o as T;
        if (c != null && (!(c is Behaviour) || ((Behaviour)(Component)c).enabled)) list.Add(c);
      }
      return list;
    }

    internal static void Step(float dt)
    {
      foreach (Rigidbody2D body in Live<Rigidbody2D>())
        if (body.simulated) body.Integrate(dt);

      List<Joint2D> joints = Live<Joint2D>();
      for (int i = 0; i < JointIterations && joints.Count > 0; i++)
        foreach (Joint2D joint in joints) joint.Solve(dt);

      List<Collider2D> colliders = Live<Collider2D>();
      Shape2D[] shapes = new Shape2D[colliders.Count];
      Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
      for (int i = 0; i < colliders.Count; i++) { shapes[i] = colliders[i].WorldShape(); bodies[i] = colliders[i].attachedRigidbody; }

      Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
      int[] order = new int[colliders.Count];
      for (int i = 0; i < order.Length; i++) order[i] = i;
      Array.Sort(order, (x, y) => shapes[x].min.x.CompareTo(shapes[y].min.x));
      for (int oi = 0; oi < order.Length; oi++)
        for (int oj = oi + 1; oj < order.Length; oj++)
        {
          int i = order[oi], j = order[oj];
          if (shapes[j].min.x > shapes[i].max.x + Shape2D.ContactOffset) break;
          Rigidbody2D ra = bodies[i], rb = bodies[j];
          if ((object)ra == null && (object)rb == null || (object)ra != null && (object)ra == (object)rb) continue;
          if ((object)ra != null && !ra.simulated || (object)rb != null && !rb.simulated) continue;
          // No layer or ignore-collision filtering is done: every pair of live, enabled colliders
          // is tested, while Unity skips pairs excluded by its layer collision matrix or by
          // Physics2D.IgnoreCollision.
          bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
          if (!trigger && !((object)ra != null && ra.IsDynamic) && !((object)rb != null && rb.IsDynamic)) continue;
          Vector2 n; float depth;
          if (!Shape2D.Overlap(shapes[i], shapes[j], out n, out depth)) continue;
          now[new Pair(colliders[i], colliders[j])] = trigger;
          if (!trigger && depth > 0f) Separate(ra, rb, n, depth);
        }

      Dictionary<Pair, bool> before = contacts;
      contacts = now;
      foreach (KeyValuePair<Pair, bool> c in now)
      {
        bool wasTrigger;
        bool had = before.TryGetValue(c.Key, out wasTrigger);
        if (had && wasTrigger != c.Value) { Notify(c.Key, wasTrigger, "Exit"); had = false; }
        Notify(c.Key, c.Value, had ? "Stay" : "Enter");
      }
      foreach (KeyValuePair<Pair, bool> c in before)
        if (!now.ContainsKey(c.Key)) Notify(c.Key, c.Value, "Exit");
    }

    // Pushes the dynamic side(s) apart along n (a towards b) and stops their approach along it.
    static void Separate(Rigidbody2D a, Rigidbody2D b, Vector2 n, float depth)
    {
      float wa = a != null ? a.InverseMass : 0f, wb = b != null ? b.InverseMass : 0f;
      if (wa + wb <= 0f) return;
      if (wa > 0f) a.position = a.position - n * (depth * wa / (wa + wb));
      if (wb > 0f) b.position = b.position + n * (depth * wb / (wa + wb));
      Vector2 va = a != null ? a.velocity : Vector2.zero, vb = b != null ? b.velocity : Vector2.zero;
      float approach = Shape2D.Dot(vb - va, n);
      if (approach >= 0f) return;
      // Only the approach along n is removed, so there is no bounce, friction or spin, whereas
      // Unity applies the colliders' physics materials and can rotate the bodies.
      float j = -approach / (wa + wb);
      if (wa > 0f) a.velocity = va - n * (j * wa);
      if (wb > 0f) b.velocity = vb + n * (j * wb);
    }

    static void Notify(Pair p, bool trigger, string phase)
    {
      if (p.a == null || p.b == null) return;
      if (trigger)
      {
        SendTo(p.a, "OnTrigger" + phase + "2D", p.b);
        SendTo(p.b, "OnTrigger" + phase + "2D", p.a);
      }
      else
      {
        Vector2 va = p.a.attachedRigidbody != null ? p.a.attachedRigidbody.velocity : Vector2.zero;
        Vector2 vb = p.b.attachedRigidbody != null ? p.b.attachedRigidbody.velocity : Vector2.zero;
        // Velocities are read after Separate has already removed the closing speed along the
        // normal, so on Enter relativeVelocity lacks the impact speed Unity reports.
        SendTo(p.a, "OnCollision" + phase + "2D", new Collision2D { collider = p.b, otherCollider = p.a, relativeVelocity = vb - va });
        SendTo(p.b, "OnCollision" + phase + "2D", new Collision2D { collider = p.a, otherCollider = p.b, relativeVelocity = va - vb });
      }
    }

    // As Unity: to the collider's object and to its rigidbody's object when that is another one.
    static void SendTo(Collider2D self, string message, object arg)
    {
      if (self == null) return;
      GameObject go = self.gameObject;
      go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
      Rigidbody2D rb = self.attachedRigidbody;
      if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance)
    {
      List<RaycastHit2D> hits = new List<RaycastHit2D>();
      Vector3 o = ray.origin, d = ray.direction;
      foreach (Collider2D c in Live<Collider2D>())
      {
        float t = d.z != 0f ? (c.transform.position.z - o.z) / d.z : 0f;
        if (t < 0f || t > distance) continue;
        Vector2 p = new Vector2(o.x + d.x * t, o.y + d.y * t);
        if (c.OverlapPoint(p)) hits.Add(new RaycastHit2D { collider = c, point = p, distance = t });
      }
      hits.Sort((x, y) => x.distance.CompareTo(y.distance));
      return hits.ToArray();
    }

    struct Pair : IEquatable<Pair>
    {
      public readonly Collider2D a, b;
      public Pair(Collider2D x, Collider2D y)
      {
        bool swap = x.GetInstanceID() > y.GetInstanceID();
        a = swap ? y : x; b = swap ? x : y;
      }
      public bool Equals(Pair o) { return (object)a == (object)o.a && (object)b == (object)o.b; }
      public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
      public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b); }
    }
  }
}
