// Stand-in for UnityEngine.GameObject: components, active state, tags, layers, messages and the static finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool selfActive = true;
    internal bool isAsset;
    internal bool dontDestroyOnLoad;
    readonly Transform tr;
    string objectTag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    public GameObject(string name, params Type[] components) : this(name, false)
    {
      foreach (Type t in components) AddComponent(t);
    }
    internal GameObject(string name, bool asset)
    {
      this.name = name;
      isAsset = asset;
      tr = new Transform();
      tr.go = this;
      components.Add(tr);
      EngineLoop.gameObjects.Add(this);
    }

    public Transform transform { get { return tr; } }
    public GameObject gameObject { get { return this; } }
    /// <summary>
    /// This stub accepts any string as a tag. Unity throws when the tag is not defined in the
    /// project's tag list.
    /// </summary>
    public string tag { get { return objectTag; } set { objectTag = value; } }
    /// <summary>
    /// This stub stores any int as the layer. Unity rejects values outside 0 to 31 and logs an
    /// error.
    /// </summary>
    public int layer { get; set; }
    public bool activeSelf { get { return selfActive; } }
    public bool activeInHierarchy
    {
      get
      {
        if (isDestroyed) return false;
        Transform t = tr;
        for (; (object)t.parentTr != null; t = t.parentTr) if (!t.go.selfActive) return false;
        return t.go.selfActive && !t.go.isAsset;
      }
    }
    /// <summary>
    /// This stub only compares strings, so an undefined tag simply gives false. Unity also reports
    /// an error for a tag that is not defined.
    /// </summary>
    public bool CompareTag(string tag) { return objectTag == tag; }

    public void SetActive(bool value)
    {
      if (selfActive == value) return;
      bool was = activeInHierarchy;
      selfActive = value;
      EngineLoop.HierarchyChanged(this, was);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type componentType)
    {
      foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
        foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
          if (req != null && GetComponent(req) == null) AddComponent(req);
      Component c = Attach(componentType);
      if (activeInHierarchy) EngineLoop.Activate(c);
      return c;
    }
    internal Component Attach(Type componentType)
    {
      var c = (Component)Activator.CreateInstance(componentType, true);
      c.go = this;
      components.Add(c);
      if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
      return c;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type)
    {
      foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
      return null;
    }
    public Component GetComponent(string type)
    {
      foreach (Component c in components) if (c.GetType().Name == type) return c;
      return null;
    }
    public T[] GetComponents<T>() { return (T[])EngineLoop.ToArray(GetComponents(typeof(T)), typeof(T)); }
    public Component[] GetComponents(Type type)
    {
      var list = new List<Component>();
      foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
      return EngineLoop.ComponentArray(list, type);
    }

    public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
    public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
    public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
    public Component GetComponentInChildren(Type type, bool includeInactive)
    {
      foreach (Component c in InChildren(type, includeInactive)) return c;
      return null;
    }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return (T[])EngineLoop.ToArray(InChildren(typeof(T), includeInactive), typeof(T)); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
    {
      return EngineLoop.ComponentArray(InChildren(type, includeInactive), type);
    }
    IEnumerable<Component> InChildren(Type type, bool includeInactive)
    {
      var stack = new List<Transform> { tr };
      while (stack.Count > 0)
      {
        Transform t = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        if (!includeInactive && !t.go.activeInHierarchy) continue;
        foreach (Component c in t.go.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
        for (int i = t.children.Count - 1; i >= 0; i--) stack.Add(t.children[i]);
      }
    }

    public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
    public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
    public Component GetComponentInParent(Type type, bool includeInactive = false)
    {
      foreach (Component c in InParent(type, includeInactive)) return c;
      return null;
    }
    public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
    public T[] GetComponentsInParent<T>(bool includeInactive) { return (T[])EngineLoop.ToArray(InParent(typeof(T), includeInactive), typeof(T)); }
    IEnumerable<Component> InParent(Type type, bool includeInactive)
    {
      for (Transform t = tr; t != null; t = t.parentTr)
      {
        if (!includeInactive && !t.go.activeInHierarchy) continue;
        foreach (Component c in t.go.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
      }
    }

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
      bool received = activeInHierarchy && Deliver(methodName, value);
      if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
    public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
      bool received = false;
      for (Transform t = tr; t != null; t = t.parentTr) if (t.go.activeInHierarchy) received |= t.go.Deliver(methodName, value);
      if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
    public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
    public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
      bool received = false;
      foreach (Component c in InChildren(typeof(MonoBehaviour), false)) received |= MessageCache.Send((MonoBehaviour)c, methodName, parameter);
      if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
    }
    internal bool Deliver(string methodName, object value)
    {
      bool received = false;
      foreach (Component c in components.ToArray())
        if (c is MonoBehaviour mb && !mb.isDestroyed) received |= MessageCache.Send(mb, methodName, value);
      return received;
    }

    public static GameObject Find(string name)
    {
      string[] path = name.Trim('/').Split('/');
      foreach (GameObject g in EngineLoop.gameObjects.ToArray())
      {
        if (g.isDestroyed || g.name != path[path.Length - 1] || !g.activeInHierarchy) continue;
        Transform t = g.tr;
        int i = path.Length - 2;
        for (; i >= 0 && t.parentTr != null && t.parentTr.go.name == path[i]; i--) t = t.parentTr;
        if (i < 0 && (!name.StartsWith("/") || t.parentTr == null)) return g;
      }
      return null;
    }
  }
}
