// Stand-in for UnityEngine.Application: data folder from GAME_DATA_DIR, language, URL opening printed, quit and level loading.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public enum SystemLanguage
  {
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
    Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
    Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
    Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
  }

  public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

  public static class Application
  {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;

    public static string persistentDataPath
    {
      get
      {
        // Unity picks this path per platform; this stub reads GAME_DATA_DIR, or else a folder
        // under the user profile, and creates it.
        string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(dir))
          dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".circus-game", "data");
        Directory.CreateDirectory(dir);
        return dir;
      }
    }
    public static bool isPlaying { get { return true; } }
    /// <summary>
    /// A fixed value here; Unity reports the device's language.
    /// </summary>
    public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    public static string identifier { get { return "com.code91.circus"; } }
    public static string version { get { return "1.0"; } }
    public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

    public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

    public static void Quit()
    {
      Console.WriteLine("Application.Quit");
      EngineLoop.quitRequested = true;
    }

    public static int loadedLevel { get { return EngineLoop.sceneNames.IndexOf(SceneManager.activeSceneName); } }
    public static string loadedLevelName { get { return SceneManager.activeSceneName; } }
    public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
    public static void LoadLevel(string name) { SceneManager.LoadScene(name); }

    internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
  }
}
