using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own data folder and server folder, and an empty engine.
public abstract class TestWorld : IDisposable
{
  /// <summary>
  /// Each folder gets its own Guid parent, which Dispose deletes whole.
  /// </summary>
  protected readonly string dataFolder   = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "data");
  protected readonly string serverFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "server");

  protected TestWorld()
  {
    Directory.CreateDirectory(dataFolder);
    Directory.CreateDirectory(serverFolder);
    // Environment variables are process-wide, so the assembly attribute turns off parallel tests.
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
    Environment.SetEnvironmentVariable("GAME_SERVER_DIR", serverFolder);
    // Null removes the variable, so nothing set by an earlier test leaks in.
    Environment.SetEnvironmentVariable("GAME_SERVER_UNAVAILABLE", null);
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", null);
    Environment.SetEnvironmentVariable("GAME_WWW_BASE", "http://127.0.0.1:9");  // the watchdog never reaches outside
    Environment.SetEnvironmentVariable("GAME_EDITOR_MENU", null);
    Environment.SetEnvironmentVariable("GAME_OPEN_OWN_CIRCUS_ON_START", null);
    EngineLoop.Reset();
    PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, 1);  // a player who has seen the first-use tutorial
  }

  protected PresentationLayer game;
  protected LevelEditor editor;

  // The circus as the start program opens it.
  protected void OpenCircus()
  {
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
    game = MainReferences.PresentationLayer;
    editor = game.editor;
  }

  // The circus, then the editor on a new player level.
  protected void OpenNewPlayerLevel(LevelEditor.TypeOfGUI menu = LevelEditor.TypeOfGUI.VerticalTab)
  {
    OpenCircus();
    editor.typeOfEditorMenu = menu;
    game.OnUserCreatePlayerLevel();
    EngineLoop.Run(0.5f);
  }

  // Drags a component out of its instantiator button of the vertical tab.
  protected static void DragIn(string component, float x, float y)
  {
    Vector3 button = GameObject.Find(component + "Instantiator").transform.position;
    Program.Drag(button.x, button.y, x, y);
    EngineLoop.Run(1f);
  }

  protected static bool RunUntil(Func<bool> condition, float seconds = 5f)
  {
    // Polls in 0.1 s engine steps and checks once more after the loop, so a condition met on the
    // last step still counts; with zero seconds no frame runs.
    for (float t = 0f; t < seconds && !condition(); t += 0.1f) EngineLoop.Run(0.1f);
    return condition();
  }

  protected static void Near(Vector2[] expected, Vector2[] actual)
  {
    Assert.Equal(expected.Length, actual.Length);
    // Each point may be off by up to 0.01 units; a length mismatch fails first.
    for (int i = 0; i < expected.Length; i++) Assert.True(Vector2.Distance(expected[i], actual[i]) < 0.01f, expected[i] + " != " + actual[i]);
  }

  protected static void Near(Vector2 expected, Vector2 actual) { Near(new[] { expected }, new[] { actual }); }

  protected static void Near(float x, float y, PositionData p) { Near(new Vector2(x, y), new Vector2(p.X, p.Y)); }

  public void Dispose()
  {
    EngineLoop.Reset();
    // GetDirectoryName yields the Guid folder, one level above "data".
    Directory.Delete(Path.GetDirectoryName(dataFolder), true);
    Directory.Delete(Path.GetDirectoryName(serverFolder), true);
  }
}
