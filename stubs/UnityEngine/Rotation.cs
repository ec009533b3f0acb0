// Stand-in for UnityEngine.Quaternion and Matrix4x4 (Unity's conventions: Euler angles in degrees applied Z, X, then Y).
using System;

namespace UnityEngine
{
  [Serializable]
  public struct Quaternion : IEquatable<Quaternion>
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

    public static Quaternion Euler(float x, float y, float z)
    {
      double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
      var qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
      var qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
      var qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
      return qy * qx * qz;
    }
    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
    [Obsolete("Use Quaternion.Euler instead. This function was deprecated because it uses radians instead of degrees.")]
    public static Quaternion EulerAngles(Vector3 euler) { return Euler(euler * Mathf.Rad2Deg); }
    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      Vector3 n = axis.normalized;
      double h = angle * Math.PI / 360.0;
      float s = (float)Math.Sin(h);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
    }
    public static Quaternion Inverse(Quaternion q)
    {
      float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      if (n == 0f) return identity;
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }
    public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
    public static float Angle(Quaternion a, Quaternion b)
    {
      float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
      return d > 0.999999f ? 0f : (float)(Math.Acos(d) * 2.0 * 180.0 / Math.PI);
    }
    Quaternion Normalized()
    {
      float m = (float)Math.Sqrt(Dot(this, this));
      return m < 1e-8f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
    }

    public Vector3 eulerAngles
    {
      get
      {
        Quaternion q = Normalized();
        float m12 = 2f * (q.y * q.z - q.w * q.x);
        float sx = Mathf.Clamp(-m12, -1f, 1f);
        double ex = Math.Asin(sx), ey, ez;
        if (Math.Abs(sx) < 0.99999f)
        {
          ey = Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
          ez = Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
        }
        else
        {
          ey = Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
          ez = 0;
        }
        return new Vector3(Deg(ex), Deg(ey), Deg(ez));
      }
      set { this = Euler(value); }
    }
    static float Deg(double r)
    {
      double d = r * 180.0 / Math.PI % 360.0;
      if (d < 0) d += 360.0;
      return d >= 359.9999 ? 0f : (float)d;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
      return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
    }
    public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
    public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

    public bool Equals(Quaternion o) { return x == o.x && y == o.y && z == o.z && w == o.w; }
    public override bool Equals(object o) { return o is Quaternion q && Equals(q); }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
    public override string ToString() { return "(" + Vector2.F(x) + ", " + Vector2.F(y) + ", " + Vector2.F(z) + ", " + Vector2.F(w) + ")"; }
  }

  [Serializable]
  public struct Matrix4x4
  {
    public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

    public float this[int row, int column]
    {
      get { return this[row + column * 4]; }
      set { this[row + column * 4] = value; }
    }
    public float this[int i]
    {
      get
      {
        switch (i)
        {
          case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
          case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
          case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
          case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
          default: throw new IndexOutOfRangeException();
        }
      }
      set
      {
        switch (i)
        {
          case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
          case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
          case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
          case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }

    public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
    {
      Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
      return new Matrix4x4
      {
        m00 = cx.x, m10 = cx.y, m20 = cx.z, m01 = cy.x, m11 = cy.y, m21 = cy.z,
        m02 = cz.x, m12 = cz.y, m22 = cz.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
      };
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
    {
      var r = new Matrix4x4();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
        {
          float s = 0f;
          for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
          r[i, j] = s;
        }
      return r;
    }

    public Matrix4x4 inverse
    {
      get
      {
        var a = new double[4, 8];
        for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
        for (int c = 0; c < 4; c++)
        {
          int p = c;
          for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
          if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
          for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
          double d = a[c, c];
          for (int j = 0; j < 8; j++) a[c, j] /= d;
          for (int r = 0; r < 4; r++)
            if (r != c && a[r, c] != 0)
            {
              double f = a[r, c];
              for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
            }
        }
        var m = new Matrix4x4();
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) m[i, j] = (float)a[i, j + 4];
        return m;
      }
    }

    public Vector3 MultiplyPoint3x4(Vector3 p)
    {
      return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
  }
}
