// Stand-in for UnityEngine.MonoBehaviour: script messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;
    internal MessageCache messages;

    public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineRunner.Start(this, routine, null); }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value)
    {
      MessageCache.Method m = MessageCache.Find(GetType(), methodName, value != null ? 1 : 0);
      if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.info.ReturnType))
      {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      IEnumerator e;
      try { e = (IEnumerator)m.info.Invoke(this, m.argc == 0 ? null : new[] { value }); }
      catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
      return CoroutineRunner.Start(this, e, methodName);
    }
    public void StopCoroutine(string methodName) { CoroutineRunner.Stop(this, c => c.methodName == methodName); }
    public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, c => c.root == routine); }
    public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, c => c == routine); }

    public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
    public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
    public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
    public bool IsInvoking() { return EngineLoop.invokes.Exists(i => ReferenceEquals(i.owner, this)); }
    public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
  }

  // Script methods per type, looked up once (public or not, declared anywhere below MonoBehaviour).
  internal sealed class MessageCache
  {
    internal sealed class Method { public MethodInfo info; public int argc; }

    static readonly Dictionary<Type, MessageCache> byType = new Dictionary<Type, MessageCache>();
    static readonly Dictionary<(Type, string, int), Method> byName = new Dictionary<(Type, string, int), Method>();

    public Method Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;

    public static MessageCache Of(MonoBehaviour mb)
    {
      if (mb.messages != null) return mb.messages;
      Type t = mb.GetType();
      if (!byType.TryGetValue(t, out MessageCache m))
      {
        m = new MessageCache
        {
          Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
          Update = Find(t, "Update", 0), FixedUpdate = Find(t, "FixedUpdate", 0), LateUpdate = Find(t, "LateUpdate", 0),
          OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0),
          OnApplicationQuit = Find(t, "OnApplicationQuit", 0)
        };
        byType[t] = m;
      }
      return mb.messages = m;
    }

    public static Method Find(Type type, string name, int argc)
    {
      var key = (type, name, argc);
      if (byName.TryGetValue(key, out Method found)) return found;
      for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
      {
        Method other = null;
        foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
          int n = mi.GetParameters().Length;
          if (n == argc) { found = new Method { info = mi, argc = n }; break; }
          // When no overload has exactly argc parameters, the first same-named method with at most
          // one parameter is taken, so Send with no argument invokes a one-parameter receiver with
          // null, where Unity logs an error instead of calling it.
          if (n <= 1 && other == null) other = new Method { info = mi, argc = n };
        }
        if (found == null) found = other;
      }
      byName[key] = found;
      return found;
    }

    // Calls a script method as the engine does: errors are logged, a returned IEnumerator runs as a coroutine.
    public static bool Call(MonoBehaviour mb, Method m, object arg)
    {
      if (m == null) return false;
      try
      {
        object r = m.info.Invoke(mb, m.argc == 0 ? null : new[] { arg });
        if (r is IEnumerator e && !mb.isDestroyed) CoroutineRunner.Start(mb, e, m.info.Name);
      }
      catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
      catch (ArgumentException ex) { Debug.LogException(ex); }
      return true;
    }

    public static bool Send(MonoBehaviour mb, string name, object arg)
    {
      return Call(mb, Find(mb.GetType(), name, arg != null ? 1 : 0), arg);
    }
  }
}
