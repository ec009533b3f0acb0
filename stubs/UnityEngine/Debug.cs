// Stand-in for UnityEngine.Debug: messages to the console (stdout), errors and warnings prefixed.
using System;

namespace UnityEngine
{
  public enum LogType { Error, Assert, Warning, Log, Exception }

  public static class Debug
  {
    static void Write(LogType type, object message)
    {
      string text = message == null ? "Null" : message.ToString();
      string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "WARNING: " : "ERROR: ";
      Console.WriteLine(prefix + text);
      Application.RaiseLog(text, "", type);
    }

    public static void Log(object message) { Write(LogType.Log, message); }
    /// <summary>
    /// Context is ignored here; Unity uses it to highlight that object from the Console.
    /// </summary>
    public static void Log(object message, Object context) { Write(LogType.Log, message); }
    public static void LogWarning(object message) { Write(LogType.Warning, message); }
    public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
    public static void LogError(object message) { Write(LogType.Error, message); }
    public static void LogError(object message, Object context) { Write(LogType.Error, message); }
    public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
    /// <summary>
    /// Draws nothing, unlike Unity's Scene-view lines.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    public static void DrawRay(Vector3 start, Vector3 dir) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
  }
}
