// Stand-in for UnityEngine.Time, advanced by EngineLoop.Frame (game time, not the wall clock).
namespace UnityEngine
{
  public static class Time
  {
    internal static double t, fixedT, ut;
    internal static float dt;
    internal static bool inFixed;
    static int frames;
    static float scale = 1f;

    public static float time { get { return (float)(inFixed ? fixedT : t); } }
    public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
    public static float unscaledTime { get { return (float)ut; } }
    public static int frameCount { get { return frames; } }

    internal static void BeginFrame(float frameSeconds)
    {
      frames++;
      ut += frameSeconds;
      // Unity caps deltaTime at Time.maximumDeltaTime, but this stub only scales the frame length
      // and never caps it.
      dt = frameSeconds * scale;
      t += dt;
    }

    internal static void ResetClock()
    {
      t = fixedT = ut = 0;
      dt = 0f;
      inFixed = false;
      frames = 0;
      scale = 1f;
      fixedDeltaTime = 0.02f;
    }
  }
}
