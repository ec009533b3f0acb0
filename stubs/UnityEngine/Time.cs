// Stand-in for UnityEngine.Time, advanced by EngineLoop.Frame (game time, not the wall clock).
namespace UnityEngine
{
  public static class Time
  {
    internal static double t, fixedT, ut, levelLoadTime;
    internal static float dt, udt;
    internal static bool inFixed;
    static int frames;
    static float scale = 1f;

    public static float time { get { return (float)(inFixed ? fixedT : t); } }
    public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float fixedTime { get { return (float)fixedT; } }
    public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
    public static float unscaledDeltaTime { get { return udt; } }
    public static float unscaledTime { get { return (float)ut; } }
    public static float realtimeSinceStartup { get { return (float)ut; } }
    public static float timeSinceLevelLoad { get { return (float)(t - levelLoadTime); } }
    public static int frameCount { get { return frames; } }

    internal static void BeginFrame(float frameSeconds)
    {
      frames++;
      udt = frameSeconds;
      ut += frameSeconds;
      dt = frameSeconds * scale;
      t += dt;
    }

    internal static void ResetClock()
    {
      t = fixedT = ut = levelLoadTime = 0;
      dt = udt = 0f;
      inFixed = false;
      frames = 0;
      scale = 1f;
      fixedDeltaTime = 0.02f;
    }
  }
}
