// Stand-in for UnityEngine.Input, Touch and TouchPhase: no device here; the host feeds one finger
// (which is also mouse button 0) and key presses one frame at a time, and EndFrame ages that state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch
  {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public TouchPhase phase { get; set; }
    public int tapCount { get; set; }
  }

  public static class Input
  {
    private static bool touching;
    private static Touch touch;
    private static bool mouseDown, mouseHeld, mouseUp;
    private static Vector3 mouse;
    private static HashSet<KeyCode> keys = new HashSet<KeyCode>();

    static Input() { EngineLoop.OnReset += Clear; }

    static void Clear()
    {
      touching = mouseDown = mouseHeld = mouseUp = false;
      touch = new Touch();
      mouse = Vector3.zero;
      keys.Clear();
    }

    // Host: one finger at screenPosition in the given phase for the next frame (and mouse button 0 with it).
    public static void Feed(Vector2 screenPosition, TouchPhase phase)
    {
      Vector2 delta = touching ? screenPosition - touch.position : Vector2.zero;
      touching = true;
      touch = new Touch { fingerId = 0, position = screenPosition, deltaPosition = delta, phase = phase, tapCount = 1 };
      mouse = new Vector3(screenPosition.x, screenPosition.y, 0f);
      bool ended = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
      if (phase == TouchPhase.Began) mouseDown = true;
      if (ended && mouseHeld) mouseUp = true;
      mouseHeld = !ended;
    }

    // Host: the key is down for the next frame.
    public static void Press(KeyCode key) { keys.Add(key); }

    // After LateUpdate: down/up flags last one frame; an ended touch is gone; a held one becomes stationary.
    internal static void EndFrame()
    {
      mouseDown = mouseUp = false;
      keys.Clear();
      if (!touching) return;
      if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) { touching = false; touch = new Touch(); return; }
      Touch t = touch;
      t.phase = TouchPhase.Stationary;
      t.deltaPosition = Vector2.zero;
      touch = t;
    }

    public static int touchCount { get { return touching ? 1 : 0; } }
    public static Touch[] touches { get { return touching ? new[] { touch } : new Touch[0]; } }

    public static Touch GetTouch(int index)
    {
      if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
      return touch;
    }

    public static Vector3 mousePosition { get { return mouse; } }
    public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
    public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
  }
}
