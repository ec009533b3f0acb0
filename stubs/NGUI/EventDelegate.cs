// Stand-ins for the Tasharen NGUI add-on (every file in stubs/NGUI): they hold their values and do the
// logic the game relies on; nothing is rendered. EventDelegate: a call to a method of a target, or to a callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
  public delegate void Callback();

  [SerializeField] MonoBehaviour mTarget;
  [SerializeField] string mMethodName;
  Callback mCallback;
  public bool oneShot;  // removed from its list once it has run

  public EventDelegate(Callback call) { mCallback = call; }

  public EventDelegate(MonoBehaviour target, string methodName)
  {
    mTarget = target;
    mMethodName = methodName;
  }

  public MonoBehaviour target { get { return mTarget; } }
  public string methodName { get { return mMethodName; } }

  public bool Execute()
  {
    if (mCallback != null) { mCallback(); return true; }
    if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
    MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
    if (method == null)
    {
      Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + " without required parameters");
      return false;
    }
    ParameterInfo[] ps = method.GetParameters();
    object[] args = new object[ps.Length];
    for (int i = 0; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
    try { method.Invoke(mTarget, args); }
    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    return true;
  }

  static MethodInfo FindMethod(Type type, string name)
  {
    for (Type t = type; t != null; t = t.BaseType)
    {
      foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
      {
        if (m.Name != name) continue;
        bool callable = true;
        foreach (ParameterInfo p in m.GetParameters()) if (!p.HasDefaultValue) callable = false;
        if (callable) return m;
      }
    }
    return null;
  }

  // Calls each delegate in order; the list may change while it runs (a callback may add or clear).
  public static void Execute(List<EventDelegate> list)
  {
    if (list == null) return;
    for (int i = 0; i < list.Count; i++)
    {
      EventDelegate del = list[i];
      if (del != null && del.oneShot) list.RemoveAt(i--);
      if (del != null) del.Execute();
    }
  }

  public override string ToString()
  {
    if (mCallback != null) return mCallback.Method.Name;
    return (mTarget != null ? mTarget.GetType().Name : "null") + "/" + mMethodName;
  }
}
