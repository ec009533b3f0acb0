// Stand-in for UnityEngine.Object: name, instance id, Unity's null for destroyed objects, Instantiate, Destroy and the finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    static int nextInstanceId;
    int instanceId = ++nextInstanceId;
    string objectName = "";
    internal bool isDestroyed;

    /// <summary>
    /// A destroyed object still gives its name here; Unity throws MissingReferenceException when
    /// the name of a destroyed object is read.
    /// </summary>
    public string name { get { return GetName(); } set { SetName(value); } }
    internal virtual string GetName() { return objectName; }
    internal virtual void SetName(string value) { objectName = value; }

    public int GetInstanceID() { return instanceId; }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    public override int GetHashCode() { return instanceId; }
    public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

    static bool IsNull(Object o) { return (object)o == null || o.isDestroyed; }
    public static bool operator ==(Object a, Object b)
    {
      bool an = IsNull(a), bn = IsNull(b);
      if (an || bn) return an && bn;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !IsNull(o); }

    internal Object CloneRaw()
    {
      var c = (Object)MemberwiseClone();
      c.instanceId = ++nextInstanceId;
      return c;
    }

    public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
    public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
    public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
    public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Instantiate((Object)original, parent, instantiateInWorldSpace); }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t)
    {
      if (IsNull(obj)) return;
      if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
      EngineLoop.ScheduleDestroy(obj, t);
    }
    public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
    /// <summary>
    /// allowDestroyingAssets is ignored and every live object is destroyed at once, while Unity
    /// refuses to destroy assets unless the flag is true.
    /// </summary>
    public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
    {
      if (IsNull(obj)) return;
      if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
      EngineLoop.DestroyNow(obj, true);
    }

    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      // Marks the root of whatever hierarchy the target sits in, while Unity only keeps root
      // GameObjects and logs a warning for any other target.
      if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
    }

    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    public static Object FindObjectOfType(Type type)
    {
      foreach (Object o in EngineLoop.LiveObjects(type, false)) return o;
      return null;
    }
    public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
    public static Object[] FindObjectsOfType(Type type) { return (Object[])EngineLoop.ToArray(EngineLoop.LiveObjects(type, false), type); }
  }
}
