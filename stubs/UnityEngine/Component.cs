// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the owner GameObject, its lookups and messages, enabled.
using System;

namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject go;

    public GameObject gameObject { get { return go; } }
    public Transform transform { get { return go.transform; } }
    public string tag { get { return go.tag; } set { go.tag = value; } }
    internal override string GetName() { return go != null ? go.name : base.GetName(); }
    internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
    public bool CompareTag(string tag) { return go.CompareTag(tag); }

    public T GetComponent<T>() { return go.GetComponent<T>(); }
    public Component GetComponent(Type type) { return go.GetComponent(type); }
    public Component GetComponent(string type) { return go.GetComponent(type); }
    public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    public Component[] GetComponents(Type type) { return go.GetComponents(type); }
    public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
    public Component GetComponentInChildren(Type type, bool includeInactive = false) { return go.GetComponentInChildren(type, includeInactive); }
    public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
    public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }
    public Component GetComponentInParent(Type type, bool includeInactive = false) { return go.GetComponentInParent(type, includeInactive); }
    public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
    public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }

    public void SendMessage(string methodName) { go.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }
    public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
    public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
    public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, parameter, options); }
  }

  public class Behaviour : Component
  {
    internal bool isEnabled = true;

    public bool enabled
    {
      get { return isEnabled; }
      set
      {
        if (isEnabled == value) return;
        isEnabled = value;
        if (this is MonoBehaviour mb && !isDestroyed && mb.awoken && go.activeInHierarchy)
          MessageCache.Call(mb, value ? MessageCache.Of(mb).OnEnable : MessageCache.Of(mb).OnDisable, null);
      }
    }
  }
}
