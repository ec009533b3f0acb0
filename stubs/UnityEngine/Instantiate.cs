// Stand-in for Unity's Instantiate: copies a GameObject tree with its components and their serialized fields
// (references inside the copied tree point at the copies), then wakes the copy up as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  internal static class Cloner
  {
    static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

    public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
    {
      if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject src = original as GameObject ?? (original as Component)?.gameObject;
      if (src == null)
      {
        Object copy = original.CloneRaw();
        copy.name = original.name + "(Clone)";
        return copy;
      }
      var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      var pairs = new List<KeyValuePair<Component, Component>>();
      GameObject root = CloneTree(src, map, pairs);
      root.name = src.name + "(Clone)";
      root.selfActive = false;
      foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);

      Transform rt = root.transform, st = src.transform;
      if (position.HasValue) { rt.SetParent(parent, false); rt.position = position.Value; rt.rotation = rotation.Value; }
      else if (parent != null && !worldSpace) rt.SetParent(parent, false);
      else
      {
        rt.localPosition = st.position;
        rt.localRotation = st.rotation;
        rt.localScale = st.lossyScale;
        if (parent != null) rt.SetParent(parent, true);
      }
      root.selfActive = src.selfActive;
      if (root.activeInHierarchy) EngineLoop.Propagate(root, true, true);
      return map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
    {
      var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
      g.selfActive = src.selfActive;
      map[src] = g;
      map[src.transform] = g.transform;
      g.transform.localPosition = src.transform.localPosition;
      g.transform.localRotation = src.transform.localRotation;
      g.transform.localScale = src.transform.localScale;
      foreach (Component c in src.components)
      {
        if (c is Transform || c.isDestroyed) continue;
        Component d = g.Attach(c.GetType());
        if (c is Behaviour b) ((Behaviour)d).isEnabled = b.isEnabled;
        map[c] = d;
        pairs.Add(new KeyValuePair<Component, Component>(c, d));
      }
      foreach (Transform child in src.transform.children)
      {
        GameObject cg = CloneTree(child.go, map, pairs);
        cg.transform.parentTr = g.transform;
        g.transform.children.Add(cg.transform);
      }
      return g;
    }

    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
    {
      foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
    }

    static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
      Type t = v.GetType();
      if (t.IsValueType || v is string || depth > 10) return v;
      if (v is Array a)
      {
        Array r = Array.CreateInstance(t.GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
        return r;
      }
      if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
      {
        var r = (IList)Activator.CreateInstance(t);
        foreach (object x in list) r.Add(CopyValue(x, map, depth + 1));
        return r;
      }
      object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
      CopyFields(v, copy, map, depth + 1);
      return copy;
    }

    // Unity's serialized fields: public or [SerializeField] ones of a serializable type. The engine's own
    // stand-ins keep their state in private fields, so all of theirs count unless [NonSerialized].
    internal static FieldInfo[] SerializedFields(Type type)
    {
      if (fieldsByType.TryGetValue(type, out FieldInfo[] found)) return found;
      var list = new List<FieldInfo>();
      for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour)
           && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
      {
        bool engine = (t.Namespace ?? "").StartsWith("UnityEngine");
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
          if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
          if (SerializableType(f.FieldType, engine ? -1 : 0)) list.Add(f); // engine state may nest once more (collider paths)
        }
      }
      found = list.ToArray();
      fieldsByType[type] = found;
      return found;
    }

    internal static bool SerializableType(Type t, int depth)
    {
      if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
      if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || depth > 1) return false;
      // Jagged arrays and nested lists such as int[][] or List<List<int>> pass this test, because
      // the innermost element reaches the primitive check before the depth check; Unity serializes
      // no nested container types.
      if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), depth + 1);
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0], depth + 1);
      if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
      if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine")) return true;
      return t.IsSerializable;
    }
  }
}
