// The start program: opens a scene (the circus, or the one named by the first argument), runs the frames and
// reads typed commands from standard input, one a line. Coordinates are world coordinates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
  /// <summary>
  /// The number of Moved frames in a drag, and the number of equal parts the path is split into.
  /// </summary>
  const int DragSteps = 10;

  public static void Main(string[] args)
  {
    // The first argument, if given, names the scene to open.
    Open(args.Length > 0 ? args[0] : SceneBuilder.Circus);
    Console.WriteLine("Ready. Commands: wait SECONDS | tap X Y | hold X Y SECONDS | drag X1 Y1 X2 Y2 | key NAME | click NAME | show [NAME] | quit");
    string line;
    // ReadLine returns null at the end of input, which ends the loop just as quit does.
    while ((line = Console.ReadLine()) != null)
      if (!Execute(line)) break;
    EngineLoop.Quit();
  }

  public static void Open(string sceneName)
  {
    // The handler is set before LoadScene so that the scene is built by SceneBuilder.Load. The 0.1
    // s run afterwards lets the scene's Awake and Start calls happen.
    EngineLoop.LoadSceneHandler = SceneBuilder.Load;
    SceneManager.LoadScene(sceneName);
    EngineLoop.Run(0.1f);
  }

  // Runs one command line; false once the program should end.
  public static bool Execute(string line)
  {
    // A null separator array splits on any whitespace, and empty entries are dropped, so "  tap 1
    // 2 " gives three words.
    string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return true;
    // A missing argument throws IndexOutOfRangeException and a bad number throws FormatException.
    // Both are reported and the loop goes on; any other exception leaves Main.
    try
    {
      switch (w[0])
      {
        case "quit": Console.WriteLine("bye"); return false;
        case "wait": EngineLoop.Run(F(w[1])); Console.WriteLine("waited " + w[1] + " s"); break;
        case "tap": Console.WriteLine(Tap(F(w[1]), F(w[2])) ? "tapped" : "tapped (no camera)"); break;
        case "hold": Console.WriteLine(Hold(F(w[1]), F(w[2]), F(w[3])) ? "held" : "held (no camera)"); break;
        case "drag": Console.WriteLine(Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])) ? "dragged" : "dragged (no camera)"); break;
        case "key": Input.Press(Key(w[1])); EngineLoop.Frame(); Console.WriteLine("pressed " + w[1]); break;
        // click and show take the rest of the trimmed line, so an object name may contain spaces.
        case "click": Console.WriteLine(Click(line.Trim().Substring(5).Trim()) ? "clicked" : "no active object named that"); break;
        case "show": Console.Write(Show(w.Length > 1 ? line.Trim().Substring(4).Trim() : null)); break;
        default: Console.WriteLine("unknown command: " + w[0]); break;
      }
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
    {
      Console.WriteLine("bad arguments: " + line);
    }
    // A command can make the engine request a quit, which ends the loop as well.
    return !EngineLoop.quitRequested;
  }

  /// <summary>
  /// Invariant culture makes "1.5" parse the same in every locale.
  /// </summary>
  static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

  static KeyCode Key(string s)
  {
    KeyCode key;
    // TryParse also accepts numbers and comma-joined names. IsDefined rejects the values that
    // match no single key, and names are case-sensitive.
    if (Enum.TryParse(s, out key) && Enum.IsDefined(typeof(KeyCode), key)) return key;
    throw new FormatException();
  }

  static Vector2 ToScreen(float x, float y)
  {
    // Points are taken on the z = 0 world plane.
    Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
    return new Vector2(s.x, s.y);
  }

  // A touch that starts and ends at the point in consecutive frames.
  public static bool Tap(float x, float y)
  {
    if (Camera.main == null) return false;
    Vector2 p = ToScreen(x, y);
    // Began and Ended are fed in separate frames, so touch handlers see both phases.
    Input.Feed(p, TouchPhase.Began);
    EngineLoop.Frame();
    Input.Feed(p, TouchPhase.Ended);
    EngineLoop.Frame();
    // The extra run lets effects of the touch settle before the next command.
    EngineLoop.Run(0.1f);
    return true;
  }

  // A finger held still on the point for that long (a long touch), then lifted.
  public static bool Hold(float x, float y, float seconds)
  {
    if (Camera.main == null) return false;
    Vector2 p = ToScreen(x, y);
    Input.Feed(p, TouchPhase.Began);
    EngineLoop.Frame();
    // Stationary frames repeat until the summed frame times reach the given seconds. A hold of 0
    // sends none, and the frame count depends on the engine's frame time.
    for (float t = 0f; t < seconds; t += Time.deltaTime) { Input.Feed(p, TouchPhase.Stationary); EngineLoop.Frame(); }
    Input.Feed(p, TouchPhase.Ended);
    EngineLoop.Frame();
    EngineLoop.Run(0.1f);
    return true;
  }

  // A touch that moves from the first point to the second in steps, one a frame. A UIDragDropItem under the start
  // point gets NGUI's drag messages, as NGUI's camera would send them; a body tagged "Button" there (the Soccer
  // menu's spring button cap) is pushed along by the finger and let go on release.
  public static bool Drag(float x1, float y1, float x2, float y2)
  {
    if (Camera.main == null) return false;
    Vector2 from = ToScreen(x1, y1), to = ToScreen(x2, y2), last = from;
    // Targets are picked before any frame runs, so the drag acts on whatever lies under the start
    // point.
    UIDragDropItem item = DragDropItemAt(from);
    Rigidbody2D pushed = ButtonAt(from);
    // Kinematic while dragged, so physics does not fight MovePosition. It is made dynamic again on
    // release.
    if (pushed != null) pushed.isKinematic = true;
    Input.Feed(from, TouchPhase.Began);
    if (item != null) item.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
    EngineLoop.Frame();
    for (int i = 1; i <= DragSteps; i++)
    {
      // i starts at 1, so the first move is one step past the start and the last lands exactly on
      // the end. With 10 steps, i=5 is the midpoint.
      Vector2 p = Vector2.Lerp(from, to, (float)i / DragSteps);
      Input.Feed(p, TouchPhase.Moved);
      // The delta is in screen pixels from the previous step.
      if (item != null) item.SendMessage("OnDrag", p - last, SendMessageOptions.DontRequireReceiver);
      // The world offset is split evenly, so the ten steps add up to the whole drag.
      if (pushed != null) pushed.MovePosition(pushed.position + new Vector2(x2 - x1, y2 - y1) / DragSteps);
      last = p;
      EngineLoop.Frame();
    }
    Input.Feed(to, TouchPhase.Ended);
    if (item != null) item.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
    if (pushed != null) pushed.isKinematic = false;
    EngineLoop.Frame();
    EngineLoop.Run(0.1f);
    return true;
  }

  static UIDragDropItem DragDropItemAt(Vector2 screen)
  {
    // A 3D raycast, because NGUI widgets use 3D colliders. RaycastAll returns hits in no set
    // order, so when items overlap, any one of them may be picked.
    foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screen), 100000f))
    {
      UIDragDropItem item = hit.collider.GetComponent<UIDragDropItem>();
      if (item != null && item.gameObject.activeInHierarchy) return item;
    }
    return null;
  }

  static Rigidbody2D ButtonAt(Vector2 screen)
  {
    foreach (RaycastHit2D hit in Physics2D.GetRayIntersectionAll(Camera.main.ScreenPointToRay(screen), 100000f))
      if (hit.collider.tag == "Button") return hit.rigidbody;
    return null;
  }

  // What NGUI's camera does on a click: "OnClick" to the clicked object, receiver or not.
  public static bool Click(string name)
  {
    // GameObject.Find finds active objects only, and accepts a path such as "Parent/Child".
    GameObject g = GameObject.Find(name);
    if (g == null) return false;
    Collider collider = g.GetComponent<Collider>();
    // A disabled collider makes the click fail, as a real click could not hit the object.
    if (collider != null && !collider.enabled) return false;
    Collider2D collider2D = g.GetComponent<Collider2D>();
    if (collider2D != null && !collider2D.enabled) return false;
    g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    EngineLoop.Run(0.1f);
    return true;
  }

  // The active objects under the named one (or every scene root), indented, with world positions and texts.
  public static string Show(string name = null)
  {
    var text = new StringBuilder();
    var roots = new List<Transform>();
    if (name != null)
    {
      GameObject g = GameObject.Find(name);
      if (g == null) return "no active object named " + name + "\n";
      roots.Add(g.transform);
    }
    else
      foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        if (t.parent == null) roots.Add(t);
    foreach (Transform t in roots) Show(t, 0, text);
    return text.ToString();
  }

  static void Show(Transform t, int depth, StringBuilder text)
  {
    // An inactive object is skipped together with everything below it.
    if (!t.gameObject.activeInHierarchy) return;
    Vector3 p = t.position;
    text.Append(new string(' ', 2 * depth)).Append(t.name)
        .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
    UILabel label = t.GetComponent<UILabel>();
    if (label != null && label.text != "") text.Append(" \"").Append(label.text).Append('"');
    SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
    // Sprites named "blank" are left out of the listing.
    if (sprite != null && sprite.sprite != null && sprite.sprite.name != "blank") text.Append(" [").Append(sprite.sprite.name).Append(']');
    UI2DSprite sprite2D = t.GetComponent<UI2DSprite>();
    if (sprite2D != null && sprite2D.sprite2D != null) text.Append(" [").Append(sprite2D.sprite2D.name).Append(']');
    UISprite uiSprite = t.GetComponent<UISprite>();
    if (uiSprite != null && !string.IsNullOrEmpty(uiSprite.spriteName)) text.Append(" [").Append(uiSprite.spriteName).Append(']');
    // The color is listed only when the sprite is tinted away from white.
    if (sprite != null && sprite.color != Color.white) text.Append(" color=").Append(sprite.color);
    if (sprite != null && !sprite.enabled) text.Append(" (hidden)");
    float angle = t.rotation.eulerAngles.z;
    // eulerAngles.z runs from 0 to 360, so angles within 0.5 of either end count as unrotated.
    if (Mathf.Abs(angle) > 0.5f && Mathf.Abs(angle - 360f) > 0.5f) text.Append(string.Format(CultureInfo.InvariantCulture, " rot={0:0}", angle));
    if (t.tag != "Untagged") text.Append(" tag=").Append(t.tag);
    Collider2D collider = t.GetComponent<Collider2D>();
    if (collider != null && collider.isTrigger) text.Append(" trigger");
    TextMesh mesh = t.GetComponent<TextMesh>();
    if (mesh != null && mesh.text != "") text.Append(" \"").Append(mesh.text).Append('"');
    text.Append('\n');
    foreach (Transform child in t) Show(child, depth + 1, text);
  }
}
