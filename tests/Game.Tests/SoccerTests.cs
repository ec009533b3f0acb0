/*
 * Plays the soccer main menu and one level through Program commands. It checks which level buttons
 * are open, that winning level 2 stores three stars and raises max_level, that the menu grid shows
 * this after scrolling, and that Escape asks the engine to quit.
 */
using UnityEngine;
using Xunit;

public class SoccerTests : TestWorld
{
  static GameObject Find(string path) { return GameObject.Find(path); }
  static GameObject Button(string path) { return Find("Grid").transform.Find(path).gameObject; }

  static string Sprites(string button)
  {
    string names = "";
    foreach (string line in Program.Show(button + "/Stars").Split('\n')) if (line.EndsWith("]")) names += line.Substring(line.IndexOf('[') + 1).TrimEnd(']') + " ";
    return names.Trim();
  }

  [Fact]
  public void WinningAReachedLevelSavesItsStarsAndOpensTheNext()
  {
    // With max_level at "1", the stars of level 2 show, while those of level 3 are hidden and its
    // collider is off.
    PlayerPrefs.SetString("max_level", "1");
    Program.Open("Soccer - MainMenu");
    Assert.True(Button("Level 2/Stars").activeSelf);
    Assert.False(Button("Level 3/Stars").activeSelf);
    Assert.False(Find("Level 3").GetComponent<BoxCollider>().enabled);

    Program.Click("Level 2");
    EngineLoop.Run(1f);
    Assert.NotNull(Find("LevelsController/2"));
    Assert.Null(Find("LevelsController/1"));

    InputManager input = Object.FindObjectOfType<InputManager>();
    Assert.True(input.IsTouchOverlappingOnlyWithSelf(Vector3.zero, Find("Tap To Play").transform, ColliderType.Both));  // a 3D collider alone

    Program.Click("Tap To Play");
    EngineLoop.Run(4f);
    // All targets are gone and the message shows, stars_2 becomes 3 and max_level moves to "3".
    Assert.Equal(0, Find("LevelsController/2/Targets").transform.childCount);
    Assert.Equal("Level 2 completed!", Find("Message").GetComponent<UILabel>().text);
    Assert.Equal(3, PlayerPrefs.GetInt("stars_2"));
    Assert.Equal("3", PlayerPrefs.GetString("max_level"));

    EngineLoop.Run(2.5f);
    Assert.NotNull(Find("LevelsController/3"));

    Application.LoadLevel("Soccer - MainMenu");
    EngineLoop.Run(0.1f);
    // The reloaded menu grid starts at x 20, and dragging moves it to 0 so the level buttons can
    // be read.
    Assert.StartsWith("Grid (20, 0)", Program.Show("Grid"));
    Program.Execute("drag 0 1.2 0 0");
    EngineLoop.Run(1f);
    Assert.StartsWith("Grid (0, 0)", Program.Show("Grid"));
    Assert.Equal("yesStar yesStar yesStar", Sprites("Level 2"));
    Assert.Equal("noStar noStar noStar", Sprites("Level 3"));
    Assert.True(Button("Level 4/Stars").activeSelf);

    Assert.False(Program.Execute("key Escape"));  // the phone's back key on the main menu
    Assert.True(EngineLoop.quitRequested);
  }
}
