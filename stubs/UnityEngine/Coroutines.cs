// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame, WaitUntil/WaitWhile,
// CustomYieldInstruction, a Coroutine or a nested IEnumerator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class YieldInstruction { }

  public sealed class WaitForSeconds : YieldInstruction
  {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }
    public object Current { get { return null; } }
    public bool MoveNext() { return keepWaiting; }
    public virtual void Reset() { }
  }

  public sealed class WaitUntil : CustomYieldInstruction
  {
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting { get { return !predicate(); } }
  }

  public sealed class WaitWhile : CustomYieldInstruction
  {
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting { get { return predicate(); } }
  }

  public sealed class Coroutine : YieldInstruction
  {
    internal MonoBehaviour owner;
    internal string methodName;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object waitingFor;
    internal float resumeAt;
    internal int yieldFrame;
    internal bool done;
  }

  internal static class CoroutineRunner
  {
    internal static readonly List<Coroutine> running = new List<Coroutine>();

    public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
      if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null."); return null; }
      if (owner.isDestroyed || !owner.gameObject.activeInHierarchy)
      {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
        return null;
      }
      var c = new Coroutine { owner = owner, methodName = methodName, root = routine };
      c.stack.Push(routine);
      running.Add(c);
      Step(c);
      return c;
    }

    public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
    {
      foreach (Coroutine c in running) if (ReferenceEquals(c.owner, owner) && !c.done && which(c)) c.done = true;
    }

    static void Step(Coroutine c)
    {
      while (!c.done)
      {
        IEnumerator top = c.stack.Peek();
        bool more;
        try { more = top.MoveNext(); }
        catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
        if (c.done) return;
        if (!more)
        {
          c.stack.Pop();
          if (c.stack.Count == 0) c.done = true;
          continue;
        }
        object y = top.Current;
        if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
        c.waitingFor = y;
        c.yieldFrame = Time.frameCount;
        c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
        return;
      }
    }

    static bool Ready(Coroutine c)
    {
      object y = c.waitingFor;
      if (y is Coroutine other) return other.done;
      if (y is CustomYieldInstruction custom)
      {
        try { return !custom.keepWaiting; }
        catch (Exception ex) { Debug.LogException(ex); c.done = true; return false; }
      }
      if (Time.frameCount <= c.yieldFrame && !(y is WaitForEndOfFrame)) return false;
      if (y is WaitForSeconds) return Time.time >= c.resumeAt;
      return true;
    }

    // Resumes the coroutines that are due: the frame's ones, or (endOfFrame) those waiting for the end of the frame.
    public static void Resume(bool endOfFrame)
    {
      foreach (Coroutine c in running.ToArray())
      {
        if (c.done) continue;
        if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
        if (endOfFrame != c.waitingFor is WaitForEndOfFrame) continue;
        if (Ready(c)) Step(c);
      }
      running.RemoveAll(c => c.done);
    }
  }
}
