// Stand-in for UnityEngine.Camera and Screen: a fixed 1280x720 screen; cameras look along +z and map
// screen and world orthographically around their transform's position. Renders nothing.
using System;

namespace UnityEngine
{
  public static class Screen
  {
    public static int width { get { return 1280; } }
    public static int height { get { return 720; } }
  }

  public class Camera : Behaviour
  {
    public bool orthographic { get; set; } = true;
    public float orthographicSize { get; set; } = 5f;
    public float aspect { get { return (float)Screen.width / Screen.height; } }

    public static Camera main
    {
      get
      {
        Camera first = null;
        foreach (Object o in EngineLoop.LiveObjects(typeof(Camera), false))
        {
          Camera c = o as Camera;
          if (c == null || !c.enabled) continue;
          if (c.gameObject.tag == "MainCamera") return c;
          if (first == null) first = c;
        }
        // Unity gives null when no enabled camera is tagged MainCamera; this stub falls back to
        // the first enabled camera.
        return first;
      }
    }

    /// <summary>
    /// Always maps orthographically, ignoring rotation, unlike Unity, which projects in perspective
    /// when orthographic is false.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      Vector3 p = transform.position;
      return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                         p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                         p.z + position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      Vector3 p = transform.position;
      return new Vector3(((position.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                         ((position.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                         position.z - p.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
      return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
      return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
    }
  }
}
