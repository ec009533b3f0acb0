// Stand-in for UnityEngine.Mathf, Random, Color, Bounds and LayerMask.
using System;

namespace UnityEngine
{
  public static class Mathf
  {
    public const float PI = (float)Math.PI;
    public const float Infinity = float.PositiveInfinity;
    public const float NegativeInfinity = float.NegativeInfinity;
    public const float Rad2Deg = 180f / PI;

    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int i) { return Math.Abs(i); }
    public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static float Log(float f) { return (float)Math.Log(f); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Asin(float f) { return (float)Math.Asin(f); }
    public static float Acos(float f) { return (float)Math.Acos(f); }
    public static float Atan(float f) { return (float)Math.Atan(f); }
    public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    /// <summary>
    /// An empty array throws IndexOutOfRangeException here on values[0], while Unity's Mathf.Min
    /// and Mathf.Max return 0 for no values.
    /// </summary>
    public static float Min(params float[] values) { float m = values[0]; foreach (float v in values) m = Min(m, v); return m; }
    public static float Max(params float[] values) { float m = values[0]; foreach (float v in values) m = Max(m, v); return m; }
    public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
    public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
    public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
    public static float MoveTowards(float current, float target, float maxDelta)
    {
      return Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
    }
  }

  public static class Random
  {
    static System.Random rng = new System.Random();

    /// <summary>
    /// NextDouble never returns 1, so value never reaches 1 and the float Range never reaches max,
    /// while Unity treats both ends of these float ranges as inclusive.
    /// </summary>
    public static float value { get { return (float)rng.NextDouble(); } }
    public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    public static Vector2 insideUnitCircle
    {
      get
      {
        double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
        return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
      }
    }
  }

  [Serializable]
  public struct Color : IEquatable<Color>
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }

    public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
    public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
    public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

    public static Color Lerp(Color a, Color b, float t)
    {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
    public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
    public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
    public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
    /// <summary>
    /// Compares the four channels exactly, while Unity's Color equality treats nearly equal colours
    /// as equal.
    /// </summary>
    public static bool operator ==(Color a, Color b) { return a.Equals(b); }
    public static bool operator !=(Color a, Color b) { return !a.Equals(b); }
    public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
    public override bool Equals(object o) { return o is Color c && Equals(c); }
    public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
    public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
  }

  [Serializable]
  public struct Bounds
  {
    Vector3 m_Center, m_Extents;
    public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

    public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
    public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
    public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

    public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
    public bool Contains(Vector3 p)
    {
      Vector3 lo = min, hi = max;
      return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
    }
    public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
    public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
    public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
  }

  [Serializable]
  public struct LayerMask
  {
    // Unity's built-in layers; the host may name the user layers (8-31) of its scenes.
    public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
      "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

    int m_Mask;
    public int value { get { return m_Mask; } set { m_Mask = value; } }
    public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
    public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

    public static int NameToLayer(string layerName)
    {
      if (string.IsNullOrEmpty(layerName)) return -1;
      return Array.IndexOf(layerNames, layerName);
    }
  }
}
