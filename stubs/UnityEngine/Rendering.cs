// Stand-in for Unity's rendering parts (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer,
// TextMesh, Sprite, Texture, Texture2D, Material), Animator and ParticleSystem: they hold what is set and
// draw/play nothing. A particle system counts as playing for `duration` seconds after Play.
using System;

namespace UnityEngine
{
  public class Material : Object
  {
    public Color color { get; set; } = Color.white;

    public Material() { }
    public Material(Material source) { name = source.name; color = source.color; }
  }

  public class Texture : Object { }
  public class Texture2D : Texture { }

  public class Sprite : Object
  {
    public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
  }

  public class Renderer : Component
  {
    private Material instance;
    private int instanceOwner;

    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }
    public string sortingLayerName { get; set; } = "Default";

    // As Unity: this renderer's own copy of its shared material, made on first use.
    public Material material
    {
      get
      {
        if (instance == null || instanceOwner != GetInstanceID())
        {
          instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
          instanceOwner = GetInstanceID();
        }
        sharedMaterial = instance;
        return instance;
      }
      set { instance = value; instanceOwner = GetInstanceID(); sharedMaterial = value; }
    }

    internal virtual Vector3 LocalSize { get { return new Vector3(1f, 1f, 0f); } }

    public Bounds bounds
    {
      get
      {
        // Centred on the transform and ignoring its rotation, while Unity's renderer bounds
        // enclose the rotated, drawn geometry.
        Vector3 s = transform.lossyScale, size = LocalSize;
        return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
      }
    }
  }

  public class SpriteRenderer : Renderer
  {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    internal override Vector3 LocalSize { get { return sprite != null ? sprite.bounds.size : base.LocalSize; } }
  }

  public class MeshRenderer : Renderer { }

  public class LineRenderer : Renderer
  {
    private Vector3[] positions = new Vector3[2];

    public float startWidth { get; set; } = 1f;
    public float endWidth { get; set; } = 1f;
    public bool useWorldSpace { get; set; } = true;

    public int positionCount
    {
      get { return positions.Length; }
      set { Vector3[] p = positions; Array.Resize(ref p, value); positions = p; }
    }

    public Vector3 GetPosition(int index) { return positions[index]; }

    public void SetPosition(int index, Vector3 position)
    {
      Vector3[] p = (Vector3[])positions.Clone();
      p[index] = position;
      positions = p;
    }

    public void SetPositions(Vector3[] positions)
    {
      Vector3[] p = (Vector3[])this.positions.Clone();
      Array.Copy(positions, p, Math.Min(positions.Length, p.Length));
      this.positions = p;
    }
  }

  public class TrailRenderer : Renderer
  {
    /// <summary>
    /// Does nothing because this stub keeps no trail points; Unity removes every point of the
    /// trail.
    /// </summary>
    public void Clear() { }
  }

  public class TextMesh : Component
  {
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
  }

  public class Animator : Behaviour
  {
    public string currentState { get; private set; }
    public void Play(string stateName) { currentState = stateName; }
  }

  public class ParticleSystem : Component
  {
    [NonSerialized] private float startTime = float.NegativeInfinity;

    public float duration { get; set; } = 5f;
    public bool loop { get; set; }
    public bool isPlaying { get { return startTime <= Time.time && (loop || Time.time - startTime < duration); } }

    public void Play() { startTime = Time.time; }
    public void Stop() { startTime = float.NegativeInfinity; }
  }
}
