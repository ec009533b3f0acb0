// Stand-in for the DeltaDNA analytics SDK: logs each recorded event with its parameters and keeps it in
// DDNA.Instance.recordedEvents; sends nothing anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
  public class Logger
  {
    public enum Level { DEBUG, INFO, WARNING, ERROR }
  }

  public class GameEvent
  {
    public readonly string name;
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

    public GameEvent(string name) { this.name = name; }

    public GameEvent AddParam(string key, object value)
    {
      parameters[key] = value;
      return this;
    }

    public override string ToString()
    {
      return name + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
  }

  public class DDNA
  {
    static DDNA instance;

    static DDNA() { EngineLoop.OnReset += () => instance = null; }

    public static DDNA Instance { get { return instance ?? (instance = new DDNA()); } }

    public readonly List<GameEvent> recordedEvents = new List<GameEvent>();
    public string ClientVersion { get; set; }
    Logger.Level loggingLevel = Logger.Level.WARNING;

    public void SetLoggingLevel(Logger.Level level) { loggingLevel = level; }

    /// <summary>
    /// Ignores the key and both URLs; the DeltaDNA SDK uses them to start sending events, while
    /// this stub sends nothing.
    /// </summary>
    public void StartSDK(string envKey, string collectURL, string engageURL)
    {
      Debug.Log("DDNA started (stand-in, nothing is sent) client version " + ClientVersion);
    }

    public void RecordEvent(GameEvent gameEvent)
    {
      recordedEvents.Add(gameEvent);
      Debug.Log("DDNA event " + gameEvent);
    }
  }
}
