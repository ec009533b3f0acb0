// Stand-in for Unity's 2D joints: they hold their values, and Physics2D.Step keeps a jointed body at its
// distance from the connected body (or from its world point when none is connected), as ropes of linked nodes need.
using System;

namespace UnityEngine
{
  [RequireComponent(typeof(Rigidbody2D))]
  public abstract class Joint2D : Behaviour
  {
    private Rigidbody2D connected;
    [NonSerialized] private bool captured;
    [NonSerialized] private Vector2 worldPoint;
    [NonSerialized] private float restLength;

    public Rigidbody2D connectedBody { get { return connected; } set { connected = value; captured = false; } }

    internal virtual float Stiffness { get { return 1f; } }

    internal virtual float RestLength(Vector2 a, Vector2 b)
    {
      if (!captured) { captured = true; restLength = Vector2.Distance(a, b); }
      return restLength;
    }

    // Moves the two ends towards their rest distance by their inverse masses; the moves become velocity.
    internal void Solve(float dt)
    {
      Rigidbody2D self = GetComponent<Rigidbody2D>();
      if (self == null || !self.simulated) return;
      Rigidbody2D other = connected;
      if ((object)other != null && (other == null || !other.gameObject.activeInHierarchy)) return;
      if (other == null && !captured) worldPoint = self.position;
      Vector2 a = self.position, b = other != null ? other.position : worldPoint;
      float rest = RestLength(a, b);
      float wa = self.InverseMass, wb = other != null ? other.InverseMass : 0f;
      if (wa + wb <= 0f) return;
      Vector2 d = b - a;
      float dist = d.magnitude;
      if (dist < 1e-6f) return;
      Vector2 move = d * ((dist - rest) / dist * Stiffness / (wa + wb));
      if (wa > 0f) { self.position = a + move * wa; self.velocity = self.velocity + move * (wa / dt); }
      if (wb > 0f) { other.position = b - move * wb; other.velocity = other.velocity - move * (wb / dt); }
    }
  }

  public abstract class AnchoredJoint2D : Joint2D
  {
    public Vector2 anchor { get; set; }
  }

  public class HingeJoint2D : AnchoredJoint2D { }

  public class SpringJoint2D : AnchoredJoint2D
  {
    private float dist = -1f;
    public float distance { get { return dist < 0f ? AutoDistance() : dist; } set { dist = value; } }
    internal override float Stiffness { get { return 0.3f; } }
    internal override float RestLength(Vector2 a, Vector2 b) { if (dist < 0f) dist = Vector2.Distance(a, b); return dist; }
    float AutoDistance() { Rigidbody2D self = GetComponent<Rigidbody2D>(); return self == null || connectedBody == null ? 0f : RestLength(self.position, connectedBody.position); }
  }
}
