// Stand-in for UnityEngine.Rigidbody2D: holds its body values; Physics2D.Step moves it by velocity and gravity.
using System;

namespace UnityEngine
{
  public enum RigidbodyType2D { Dynamic, Kinematic, Static }
  public enum ForceMode2D { Force, Impulse }

  public class Rigidbody2D : Component
  {
    public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
    public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
    public bool simulated { get; set; } = true;
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public float gravityScale { get; set; } = 1f;
    public float drag { get; set; }
    public float angularDrag { get; set; } = 0.05f;
    public float mass { get; set; } = 1f;
    public Vector2 centerOfMass { get; set; }

    [NonSerialized] internal Vector2 pendingForce;
    [NonSerialized] internal bool hasTarget;
    [NonSerialized] internal Vector2 target;

    public Vector2 position
    {
      get { return transform.position; }
      set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public float rotation
    {
      get { return transform.rotation.eulerAngles.z; }
      set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
    }

    internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }
    internal float InverseMass { get { return IsDynamic && mass > 0f ? 1f / mass : 0f; } }

    public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

    public void AddForce(Vector2 force, ForceMode2D mode)
    {
      if (!IsDynamic) return;
      if (mode == ForceMode2D.Impulse) velocity = velocity + force * InverseMass;
      else pendingForce = pendingForce + force;
    }

    /// <summary>
    /// Unity moves the body there over the next step by giving it velocity; here the next Integrate
    /// places it directly, whatever the body type, keeps its velocity and skips gravity, forces and
    /// drag for that step.
    /// </summary>
    public void MovePosition(Vector2 position) { hasTarget = true; target = position; }

    internal void Integrate(float dt)
    {
      if (hasTarget)
      {
        hasTarget = false;
        position = target;
        pendingForce = Vector2.zero;
        return;
      }
      if (bodyType == RigidbodyType2D.Static) return;
      if (IsDynamic)
      {
        Vector2 v = velocity + (Physics2D.gravity * gravityScale + pendingForce * InverseMass) * dt;
        velocity = v * (1f / (1f + drag * dt));
        angularVelocity = angularVelocity * (1f / (1f + angularDrag * dt));
      }
      pendingForce = Vector2.zero;
      if (velocity.x != 0f || velocity.y != 0f) position = position + velocity * dt;
      if (angularVelocity != 0f) rotation = rotation + angularVelocity * dt;
    }
  }
}
