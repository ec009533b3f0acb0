/*
 * Drives the level editor the way a player would, with taps, drags and button clicks on a
 * TestWorld. EngineLoop.Run follows each save, upload or mode change so that it can finish before
 * the assertions. Each test checks the result in three places: the editor's containers, the stored
 * LevelData with its local .dat file, and the server's JSON file. At finds a placed object by
 * position, ReopenInEditor loads a saved level back into the editor, and ServerState reads the
 * server file as raw text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 8 and 9: the level editor on a new player level, and saving, uploading, playtesting and editing it.
public class EditorJobTests : TestWorld
{
  /// <summary>
  /// Returns null when no child lies within 0.01 units of the point, so callers either assert
  /// NotNull or let the dereference fail the test.
  /// </summary>
  static Transform At(Transform container, float x, float y)
  {
    return container.Cast<Transform>().FirstOrDefault(t => Vector2.Distance(t.position, new Vector2(x, y)) < 0.01f);
  }

  void ReopenInEditor(string id)
  {
    // Passes through the map's level selection before asking to edit the level, and runs the loop
    // after each step so that the mode change and the load can settle.
    game.modeSelector.ActivateMode(GameModeSelector.MODE.MAP_LEVEL_SELECTION);
    EngineLoop.Run(0.2f);
    game.OnUserEditPlayerLevel(id);
    EngineLoop.Run(0.5f);
  }

  /// <summary>
  /// Reads the whole file as text, so the tests check it with substring matches rather than by
  /// parsing it.
  /// </summary>
  string ServerState() { return File.ReadAllText(Path.Combine(serverFolder, "server.json")); }

  [Fact]
  public void PlayerLevelIsSavedUploadedReloadedAndUpdated()
  {
    OpenNewPlayerLevel();
    DragIn("Balloon", -2f, 2f);
    DragIn("CRATE", 2f, 1f);
    Program.Tap(2f, 1f);   // crate: wood -> metal (and its next decoration)
    Program.Tap(-2f, 2f);  // balloon: next decoration
    // The save both stores the level and uploads it, and the one-second run gives both time to
    // complete.
    Program.Click("SaveButton");
    EngineLoop.Run(1f);

    string id = editor.currentLevelData.identifier;
    // In a fresh world the first player level is numbered 1, padded to ten digits.
    Assert.Equal("PLAYER_LEVEL_0000000001", id);
    LevelData stored = game.services.playerLevelInterface.LevelData(id);
    BalloonData balloon = Assert.Single(stored.balloonsData);
    Near(-2f, 2f, balloon.positionData);
    // The single tap moved the balloon from decoration 0 to decoration 1.
    Assert.Equal(1, balloon.decorationData.activeDecalIndex);
    InteractableData crate = Assert.Single(stored.interactablesData);
    Assert.Equal(("CRATE", "METAL"), (crate.type, crate.state));
    Near(2f, 1f, crate.positionData);
    Assert.True(stored.informationData.isUserMade);
    // The level is written locally as Levels/<id>.dat under dataFolder and also appears in the
    // server state.
    Assert.True(File.Exists(Path.Combine(dataFolder, "Levels", id + ".dat")));
    Assert.Contains(id, ServerState());

    ReopenInEditor(id);
    Transform loadedCrate = At(editor.interactablesContainer, 2f, 1f);
    // After the reload, the crate's METAL state shows as the "Conductor" tag.
    Assert.Equal("Conductor", loadedCrate.tag);
    Assert.Equal(1, At(editor.balloonsContainer, -2f, 2f).GetComponent<Decorable>().activeDecorationIndex);

    // Moves the reloaded crate, so the second save must update the same identifier instead of
    // creating a new level.
    Program.Drag(2f, 1f, 3f, -1f);
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    Assert.Equal(id, editor.currentLevelData.identifier);
    crate = Assert.Single(game.services.playerLevelInterface.LevelData(id).interactablesData);
    Near(3f, -1f, crate.positionData);
    // After the second save the server text is expected to read "PLAYER": 1.
    Assert.Contains("\"PLAYER\": 1", ServerState());
  }

  [Fact]
  public void PlaytestThenEditTheLevelBeingPlayedButNotAnOfflineOneAndDeveloperTakeover()
  {
    OpenNewPlayerLevel();
    DragIn("CRATE", 2f, 1f);
    // Playtesting saves the new level first and takes its objects out of the editor's container.
    Program.Click("PlayTestButton");
    EngineLoop.Run(1f);
    Assert.Equal(GameModeSelector.MODE.TEST_OWN, game.modeSelector.currentMode);
    Assert.Equal("PLAYER_LEVEL_0000000001", game.player.levelData.identifier);
    Assert.Equal(0, editor.interactablesContainer.childCount);

    // Returning to the editor rebuilds the crate at the spot where it was placed.
    Assert.True(Program.Click("EditButton"));
    Assert.Equal(GameModeSelector.MODE.EDIT, game.modeSelector.currentMode);
    Assert.NotNull(At(editor.interactablesContainer, 2f, 1f));

    // EditEvent is called directly; afterwards the level is expected to be gone from the
    // player-level list, which IndexOfLevel reports as -1.
    editor.EditEvent();
    EngineLoop.Run(1f);
    Assert.Equal(-1, game.services.playerLevelInterface.IndexOfLevel("PLAYER_LEVEL_0000000001"));
    Assert.Contains("code91gamesparks", ServerState());

    // The demo level counts as offline, so the Edit button leaves the mode at TEST_OWN and only
    // shows a toast.
    game.OnUserPlaytestingOwnLevel(game.myCircuses.demoLevel);
    EngineLoop.Run(0.5f);
    Program.Click("EditButton");
    Assert.Equal(GameModeSelector.MODE.TEST_OWN, game.modeSelector.currentMode);
    Assert.Equal("Offline", game.toast.label.text);
  }

  [Fact]
  public void InvalidDropsGoBackAndSavingLeavesOutInvalidComponentsAndLooseRopes()
  {
    OpenNewPlayerLevel();
    DragIn("CRATE", 2f, 1f);
    Program.Drag(2f, 1f, 8.6f, 1f);                 // outside the limits
    // A refused drop puts the crate back where the drag started.
    Assert.NotNull(At(editor.interactablesContainer, 2f, 1f));
    DragIn("CRATE", -2f, 1f);
    Program.Drag(-2f, 1f, 2.3f, 1f);               // onto the other crate
    Assert.NotNull(At(editor.interactablesContainer, -2f, 1f));

    DragIn("CRATE", 2.3f, 1f);                      // dropped fresh onto a crate: both overlap, both left out at save
    DragIn("Rope", 0f, -2f);
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    LevelData saved = editor.currentLevelData;
    // Only the crate at (-2, 1) is saved: the two overlapping crates are left out, and so is the
    // rope with no ends tied.
    Near(-2f, 1f, Assert.Single(saved.interactablesData).positionData);
    Assert.Empty(saved.linksData);
    // Saving also removes the left-out components from the editor itself.
    Assert.Equal(1, editor.interactablesContainer.childCount);
    Assert.Equal(0, editor.uiRopesContainer.childCount);

    DragIn("GLUE", -2f, 1.8f);                      // glue on the crate's top
    DragIn("CRATE", -2f, -3f);
    Program.Drag(-2f, -3f, -2f, 0.9f);              // up onto the crate, then its glue too
    Assert.NotNull(At(editor.interactablesContainer, -2f, -3f));
    DragIn("CAGE", 1f, -2f);
    Program.Drag(1f, -2f, -1f, 0f);                 // a cage over part of that crate, then its glue
    Assert.NotNull(At(editor.interactablesContainer, 1f, -2f));
  }
}
