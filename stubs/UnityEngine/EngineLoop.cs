// Stand-in for Unity's player loop, driven by the host: the frame order, the registry of live objects,
// activation/destroy messages, Invoke, posted actions and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public static class EngineLoop
  {
    public static float frameDeltaTime = 1f / 30f;
    public static Action<string> LoadSceneHandler;
    public static List<string> sceneNames = new List<string>();
    public static event Action OnReset;
    public static bool quitRequested;

    internal sealed class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }
    sealed class Posted { public Action action; public float due; public int frame; }

    internal static readonly List<GameObject> gameObjects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<Posted> posted = new List<Posted>();
    static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
    internal static string pendingScene;

    public static void Frame()
    {
      behaviours.RemoveAll(b => b.isDestroyed);
      Time.BeginFrame(frameDeltaTime);
      RunStarts();
      float fdt = Time.fixedDeltaTime;
      while (fdt > 0f && Time.fixedT + fdt <= Time.t + 1e-6)
      {
        Time.fixedT += fdt;
        Time.inFixed = true;
        try
        {
          ForEachStarted(m => m.FixedUpdate);
          Guard(() => Physics2D.Step(fdt));
        }
        finally { Time.inFixed = false; }
      }
      RunStarts();
      ForEachStarted(m => m.Update);
      RunPosted();
      CoroutineRunner.Resume(false);
      RunInvokes();
      ForEachStarted(m => m.LateUpdate);
      Guard(Input.EndFrame);
      CoroutineRunner.Resume(true);
      RunDestroys();
      if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
    }

    public static void Run(float seconds)
    {
      int frames = (int)Math.Ceiling(seconds / frameDeltaTime - 1e-4);
      for (int i = 0; i < frames; i++) Frame();
    }

    public static void Post(Action action, float delaySeconds = 0f)
    {
      posted.Add(new Posted { action = action, due = Time.unscaledTime + delaySeconds, frame = Time.frameCount });
    }

    // A prefab: a GameObject held outside the scene (never active, gets no messages) that Instantiate copies.
    public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

    public static void Quit()
    {
      foreach (MonoBehaviour mb in behaviours.ToArray())
        if (!mb.isDestroyed && mb.awoken) MessageCache.Call(mb, MessageCache.Of(mb).OnApplicationQuit, null);
    }

    public static void Reset()
    {
      foreach (GameObject g in gameObjects)
      {
        foreach (Component c in g.components) c.isDestroyed = true;
        g.isDestroyed = true;
      }
      gameObjects.Clear();
      behaviours.Clear();
      CoroutineRunner.running.Clear();
      invokes.Clear();
      posted.Clear();
      destroys.Clear();
      pendingScene = null;
      quitRequested = false;
      frameDeltaTime = 1f / 30f;
      Time.ResetClock();
      PlayerPrefs.Drop();
      SceneManager.activeSceneName = "";
      OnReset?.Invoke();
    }

    static void Guard(Action a)
    {
      try { a(); }
      catch (Exception ex) { Debug.LogException(ex); }
    }

    static void RunStarts()
    {
      for (bool any = true; any;)
      {
        any = false;
        foreach (MonoBehaviour mb in behaviours.ToArray())
        {
          if (mb.started || !mb.awoken || mb.isDestroyed || !mb.isEnabled || !mb.go.activeInHierarchy) continue;
          mb.started = any = true;
          MessageCache.Call(mb, MessageCache.Of(mb).Start, null);
        }
      }
    }

    static void ForEachStarted(Func<MessageCache, MessageCache.Method> pick)
    {
      foreach (MonoBehaviour mb in behaviours.ToArray())
      {
        if (!mb.started || mb.isDestroyed || !mb.isEnabled) continue;
        MessageCache.Method m = pick(MessageCache.Of(mb));
        if (m != null && mb.go.activeInHierarchy) MessageCache.Call(mb, m, null);
      }
    }

    static void RunPosted()
    {
      foreach (Posted p in posted.ToArray())
      {
        if (p.frame >= Time.frameCount || p.due > Time.unscaledTime) continue;
        posted.Remove(p);
        Guard(p.action);
      }
    }

    internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
    {
      invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
    }

    static void RunInvokes()
    {
      foreach (Invocation i in invokes.ToArray())
      {
        if (!invokes.Contains(i) || i.time > Time.time) continue;
        if (i.owner.isDestroyed) { invokes.Remove(i); continue; }
        if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
        MessageCache.Method m = MessageCache.Find(i.owner.GetType(), i.method, 0);
        if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
        else MessageCache.Call(i.owner, m, null);
      }
    }

    internal static void ScheduleDestroy(Object obj, float delay)
    {
      destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
    }

    static void RunDestroys()
    {
      foreach (var d in destroys.ToArray())
      {
        if (d.Value > Time.time) continue;
        destroys.Remove(d);
        DestroyNow(d.Key, true);
      }
    }

    // Awake on first activation, then OnEnable if enabled.
    internal static void Activate(Component c)
    {
      if (!(c is MonoBehaviour mb) || mb.isDestroyed) return;
      MessageCache m = MessageCache.Of(mb);
      if (!mb.awoken) { mb.awoken = true; MessageCache.Call(mb, m.Awake, null); }
      if (mb.isEnabled && !mb.isDestroyed && mb.go.activeInHierarchy) MessageCache.Call(mb, m.OnEnable, null);
    }

    static void Deactivate(MonoBehaviour mb)
    {
      if (mb.awoken && mb.isEnabled) MessageCache.Call(mb, MessageCache.Of(mb).OnDisable, null);
      CoroutineRunner.Stop(mb, c => true);
    }

    internal static void HierarchyChanged(GameObject g, bool wasActive)
    {
      if (g.activeInHierarchy != wasActive) Propagate(g, !wasActive, true);
    }

    internal static void Propagate(GameObject g, bool activate, bool isRoot)
    {
      if (!isRoot && !g.selfActive) return;
      foreach (Component c in g.components.ToArray())
      {
        if (!(c is MonoBehaviour mb) || mb.isDestroyed) continue;
        if (!activate) Deactivate(mb);
        else if (g.activeInHierarchy) Activate(mb);
      }
      foreach (Transform t in g.transform.children.ToArray()) Propagate(t.go, activate, false);
    }

    internal static void RemoveRef<T>(List<T> list, T item) where T : class
    {
      int i = list.FindIndex(x => ReferenceEquals(x, item));
      if (i >= 0) list.RemoveAt(i);
    }

    internal static void DestroyNow(Object obj, bool messages)
    {
      if (obj.isDestroyed) return;
      if (obj is GameObject g)
      {
        if (messages && g.activeInHierarchy) Propagate(g, false, true);
        if (g.transform.parentTr != null) RemoveRef(g.transform.parentTr.children, g.transform);
        DestroyTree(g, messages);
        gameObjects.RemoveAll(x => x.isDestroyed);
      }
      else if (obj is Component c)
      {
        if (c is MonoBehaviour mb)
        {
          if (messages && c.go.activeInHierarchy) Deactivate(mb);
          if (messages && mb.awoken) MessageCache.Call(mb, MessageCache.Of(mb).OnDestroy, null);
          CoroutineRunner.Stop(mb, x => true);
          invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }
        RemoveRef(c.go.components, c);
        c.isDestroyed = true;
      }
      else obj.isDestroyed = true;
    }

    static void DestroyTree(GameObject g, bool messages)
    {
      foreach (Component c in g.components.ToArray())
      {
        if (c is MonoBehaviour mb)
        {
          if (messages && mb.awoken && !mb.isDestroyed) MessageCache.Call(mb, MessageCache.Of(mb).OnDestroy, null);
          CoroutineRunner.Stop(mb, x => true);
          invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }
        c.isDestroyed = true;
      }
      g.isDestroyed = true;
      foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.go, messages);
    }

    internal static void LoadScene(string name)
    {
      foreach (GameObject g in gameObjects.ToArray())
        if (!g.isDestroyed && g.transform.parentTr == null && !g.dontDestroyOnLoad && !g.isAsset) DestroyNow(g, true);
      SceneManager.activeSceneName = name;
      // With no handler the old scene is still torn down and its name still set; Unity instead
      // logs an error for a scene it can't load and keeps the current one.
      if (LoadSceneHandler != null) Guard(() => LoadSceneHandler(name));
      else Debug.LogWarning("No scene handler: scene '" + name + "' was not built.");
    }

    internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
    {
      // Asked for Object, this yields only GameObjects and none of their components, whereas
      // Unity's object searches for Object also return components.
      bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
      for (int i = 0; i < gameObjects.Count; i++)
      {
        GameObject g = gameObjects[i];
        if (g.isDestroyed || (!includeInactive && !g.activeInHierarchy)) continue;
        if (wantsGameObject) { yield return g; continue; }
        List<Component> cs = g.components;
        for (int j = 0; j < cs.Count; j++)
          if (!cs[j].isDestroyed && type.IsInstanceOfType(cs[j])) yield return cs[j];
      }
    }

    internal static Array ToArray(IEnumerable items, Type elementType)
    {
      var list = new List<object>();
      foreach (object o in items) list.Add(o);
      Array a = Array.CreateInstance(elementType, list.Count);
      for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
      return a;
    }

    internal static Component[] ComponentArray(IEnumerable<Component> items, Type type)
    {
      return (Component[])ToArray(items, typeof(Component).IsAssignableFrom(type) ? type : typeof(Component));
    }
  }
}
