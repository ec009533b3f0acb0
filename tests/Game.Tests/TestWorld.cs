using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own data folder and server folder, and an empty engine.
public abstract class TestWorld : IDisposable
{
  protected readonly string dataFolder   = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "data");
  protected readonly string serverFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "server");

  protected TestWorld()
  {
    Directory.CreateDirectory(dataFolder);
    Directory.CreateDirectory(serverFolder);
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
    Environment.SetEnvironmentVariable("GAME_SERVER_DIR", serverFolder);
    Environment.SetEnvironmentVariable("GAME_SERVER_UNAVAILABLE", null);
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", null);
    Environment.SetEnvironmentVariable("GAME_WWW_BASE", "http://127.0.0.1:9");  // the watchdog never reaches outside
    Environment.SetEnvironmentVariable("GAME_EDITOR_MENU", null);
    Environment.SetEnvironmentVariable("GAME_OPEN_OWN_CIRCUS_ON_START", null);
    EngineLoop.Reset();
  }

  public void Dispose()
  {
    EngineLoop.Reset();
    Directory.Delete(Path.GetDirectoryName(dataFolder), true);
    Directory.Delete(Path.GetDirectoryName(serverFolder), true);
  }
}
