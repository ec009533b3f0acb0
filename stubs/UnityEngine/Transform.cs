// Stand-in for UnityEngine.Transform: the parent/child hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum Space { World, Self }

  public class Transform : Component, IEnumerable
  {
    internal Transform parentTr;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 lp;
    Quaternion lr = Quaternion.identity;
    Vector3 ls = Vector3.one;

    internal Transform() { }

    public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
    public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }
    public IEnumerator GetEnumerator()
    {
      for (int i = 0; i < children.Count; i++) yield return children[i];
    }

    public void SetParent(Transform p) { SetParent(p, true); }
    public void SetParent(Transform p, bool worldPositionStays)
    {
      if ((object)p != null && p.isDestroyed) p = null;
      if (p == parentTr) return;
      for (Transform t = p; t != null; t = t.parentTr)
        if (t == this) { Debug.LogError("Cannot make " + name + " a child of itself."); return; }
      bool was = go.activeInHierarchy;
      Vector3 wp = position, ws = lossyScale;
      Quaternion wr = rotation;
      if (parentTr != null) parentTr.children.Remove(this);
      parentTr = p;
      if (p != null) p.children.Add(this);
      if (worldPositionStays)
      {
        position = wp;
        rotation = wr;
        Vector3 ps = p != null ? p.lossyScale : Vector3.one;
        ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
      }
      EngineLoop.HierarchyChanged(go, was);
    }
    static float Div(float a, float b) { return b == 0f ? a : a / b; }

    public Transform Find(string n)
    {
      Transform t = this;
      foreach (string part in n.Split('/'))
      {
        Transform found = null;
        foreach (Transform c in t.children) if (c.go.name == part) { found = c; break; }
        if (found == null) return null;
        t = found;
      }
      return t;
    }
    /// <summary>
    /// For an object with no parent, Unity returns its position among the scene's root objects, but
    /// this stub always returns 0.
    /// </summary>
    public int GetSiblingIndex() { return parentTr != null ? parentTr.children.IndexOf(this) : 0; }
    /// <summary>
    /// For an object with no parent, Unity reorders it among the scene's root objects, but this
    /// stub returns without doing anything. With a parent, the index is clamped after the child is
    /// removed, so any index past the end puts it last. For example, with three siblings, index 9
    /// clamps to 2.
    /// </summary>
    public void SetSiblingIndex(int index)
    {
      if (parentTr == null) return;
      parentTr.children.Remove(this);
      parentTr.children.Insert(Mathf.Clamp(index, 0, parentTr.children.Count), this);
    }
    public void SetAsFirstSibling() { SetSiblingIndex(0); }

    public Vector3 localPosition { get { return lp; } set { lp = value; } }
    public Quaternion localRotation { get { return lr; } set { lr = value; } }
    public Vector3 localScale { get { return ls; } set { ls = value; } }
    public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
    public Vector3 position
    {
      get { return parentTr == null ? lp : parentTr.TransformPoint(lp); }
      set { lp = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
    }
    public Quaternion rotation
    {
      get { return parentTr == null ? lr : parentTr.rotation * lr; }
      set { lr = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
    }
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
    public Vector3 lossyScale { get { return parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls); } }
    public Vector3 right { get { return rotation * Vector3.right; } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 forward { get { return rotation * Vector3.forward; } }

    public Vector3 TransformPoint(Vector3 p)
    {
      Vector3 q = lr * Vector3.Scale(ls, p) + lp;
      return parentTr == null ? q : parentTr.TransformPoint(q);
    }
    public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
      Vector3 q = Quaternion.Inverse(lr) * ((parentTr == null ? p : parentTr.InverseTransformPoint(p)) - lp);
      return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
    }
    public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    public Matrix4x4 localToWorldMatrix
    {
      get
      {
        Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
        return parentTr == null ? m : parentTr.localToWorldMatrix * m;
      }
    }
    public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

    public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
    public void Rotate(Vector3 eulers, Space relativeTo)
    {
      if (relativeTo == Space.Self) lr = lr * Quaternion.Euler(eulers);
      else rotation = Quaternion.Euler(eulers) * rotation;
    }
    public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
    public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
    public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
    public void Translate(Vector3 translation, Space relativeTo)
    {
      position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
    }
    public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
  }
}
