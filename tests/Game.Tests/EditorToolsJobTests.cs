using System.Linq;
using UnityEngine;
using Xunit;

// Job 8: the editor's tools: terrain and its nodes, rotation gizmo, radial menu with the inventory, hook, snapping,
// cannon force and ropes.
public class EditorToolsJobTests : TestWorld
{
  /// <summary>
  /// The first terrain in the editor's terrain container.
  /// </summary>
  EditorComponentTerrain Terrain { get { return editor.uiTerrainsContainer.GetChild(0).GetComponent<EditorComponentTerrain>(); } }

  /// <summary>
  /// Children follow drop order. In the last test 0 is the first crate, 1 its glue, 2 the second
  /// crate, 3 the plug and 4 the cage.
  /// </summary>
  Vector3 Anchor(int interactable) { return editor.interactablesContainer.GetChild(interactable).Find("AnchorPoints/Anchor").position; }

  static Vector2[] Nodes(EditorComponentTerrain terrain)
  {
    return terrain.transform.Cast<Transform>().Select(n => (Vector2)n.position).ToArray();
  }

  void SaveAndReopen()
  {
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    string id = editor.currentLevelData.identifier;
    game.modeSelector.ActivateMode(GameModeSelector.MODE.MAP_LEVEL_SELECTION);
    EngineLoop.Run(0.2f);
    game.OnUserEditPlayerLevel(id);
    EngineLoop.Run(0.5f);
  }

  [Fact]
  public void NewTerrainOutlineFollowsItsNodesThroughMoveSaveAndReopen()
  {
    OpenNewPlayerLevel();
    DragIn("Terrain", 2f, -3f);
    // Dropped at (2, -3), the terrain is an 8 by 2 box from (-2, -4) to (6, -2).
    Near(new[] { new Vector2(-2, -4), new Vector2(6, -4), new Vector2(6, -2), new Vector2(-2, -2) }, Nodes(Terrain));
    Near(Nodes(Terrain), Terrain.terrainView.collider.points);
    // Moves every node by (+1, +1), so (-2, -4) becomes (-1, -3), and the collider follows.
    Program.Drag(2f, -3f, 3f, -2f);
    Vector2[] moved = Nodes(Terrain);
    Near(new Vector2(-1, -3), moved[0]);
    Near(moved, Terrain.terrainView.collider.points);

    SaveAndReopen();
    // The saved vertices, the reloaded nodes and the collider all match.
    Near(moved, editor.currentLevelData.terrainData.Single().vertices.Select(v => new Vector2(v.X, v.Y)).ToArray());
    Near(moved, Nodes(Terrain));
    Near(moved, Terrain.terrainView.collider.points);
  }

  [Fact]
  public void TerrainNodesAreAddedAndRemovedWithinTheLimitsAndCrossingEdgesAreRefused()
  {
    OpenNewPlayerLevel();
    DragIn("Terrain", 2f, -3f);
    Program.Hold(2f, -3f, 1.3f);
    // The midpoint of (-2, -4) to (6, -4).
    Program.Tap(2f, -4f);                   // the addition node in the middle of the long bottom edge
    Assert.Equal(5, Terrain.terrainView.path.pathVerts.Count);

    Program.Drag(6f, -2f, 2f, -5f);         // across the bottom edge
    Assert.Equal("Edges can't cross each other", game.toast.label.text);
    Assert.Contains(Nodes(Terrain), n => Vector2.Distance(n, new Vector2(6, -2)) < 0.01f);
    Assert.Contains(Terrain.terrainView.collider.points, n => Vector2.Distance(n, new Vector2(6, -2)) < 0.01f);
    // Only 0.2 above the bottom edge at y = -4.
    Program.Drag(6f, -2f, 3f, -3.8f);       // beside the bottom edge
    Assert.Equal("A node is too close to an edge", game.toast.label.text);
    Assert.Contains(Nodes(Terrain), n => Vector2.Distance(n, new Vector2(6, -2)) < 0.01f);

    Program.Hold(2f, -3f, 1.3f);
    Program.Tap(-2f, -2f);                  // a node in deletion mode
    Program.Hold(2f, -3f, 1.3f);
    Program.Tap(2f, -4f);
    Assert.Equal(3, Terrain.terrainView.path.pathVerts.Count);
    // After the deletions, (2, -3) lies on the edge from (-2, -4) to (6, -2), so the hold is made
    // just below it.
    Program.Hold(2f, -3.5f, 1.3f);
    Program.Tap(-2f, -4f);                  // not below three nodes
    Assert.Equal(3, Terrain.terrainView.path.pathVerts.Count);
    Assert.Equal(3, Nodes(Terrain).Length);
  }

  [Fact]
  public void TheGizmoRotatesACrateAndTheRotationIsSaved()
  {
    OpenNewPlayerLevel();
    DragIn("CRATE", 2f, 1f);
    Transform crate = editor.interactablesContainer.GetChild(0);
    Assert.Null(GameObject.Find("RotationGizmo(Clone)"));
    Program.Hold(2f, 1f, 1.3f);
    Assert.NotNull(GameObject.Find("RotationGizmo(Clone)"));
    // The handle starts 1.5 to the right of the centre and ends 1.5 above it, about 90 degrees
    // round. The range allows for drag error.
    Program.Drag(3.5f, 1f, 2f, 2.5f);       // the gizmo's handle, a quarter turn round
    float angle = crate.rotation.eulerAngles.z;
    Assert.InRange(angle, 45f, 135f);
    // Rotating does not move the crate.
    Near(new Vector2(2, 1), crate.position);
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    Assert.Equal(angle, editor.currentLevelData.interactablesData.Single().rotationData.Z, 2);
  }

  [Fact]
  public void TheRadialMenuAddsWhileTheInventoryLastsAndTheHookCountsARemovedOneBack()
  {
    OpenNewPlayerLevel(LevelEditor.TypeOfGUI.RadialMenu);
    game.services.playerData.inventory.SetAmount(INTERACTABLE_TYPE.GEAR, 1);
    Program.Tap(0f, 2f);                    // empty space: the radial menu opens there
    UILabel number = GameObject.Find("GEARRadialButton").transform.GetChild(0).GetComponent<UILabel>();
    Assert.Equal("1", number.text);
    Assert.True(Program.Click("GEARRadialButton"));
    Near(new Vector2(0, 2), editor.interactablesContainer.Cast<Transform>().Single().position);
    // Adding the gear uses up the one in the inventory.
    Assert.Equal("0", number.text);

    Program.Tap(5f, -2f);                   // reopened over the hook: it stays open while the hook is dragged
    Assert.False(Program.Click("GEARRadialButton"));
    Assert.Equal(1, editor.interactablesContainer.childCount);

    Vector3 hook = GameObject.Find("HookHead").transform.position;
    // Dropped where the gear stands, the hook removes it and returns it to the inventory.
    Program.Drag(hook.x, hook.y, 0f, 2f);   // the hook takes the gear back to the deletion zone
    EngineLoop.Run(1f);
    Assert.Equal(0, editor.interactablesContainer.childCount);
    Assert.Equal(1, game.services.playerData.inventory.GetAmount(INTERACTABLE_TYPE.GEAR, true));
    Assert.Equal("1", number.text);
    Assert.True(Program.Click("GEARRadialButton"));
    Assert.Equal(1, editor.interactablesContainer.childCount);

    Program.Tap(2f, -2f);                   // a terrain, hooked away with its nodes
    Program.Click("TerrainRadialButton");
    Assert.Equal(1, editor.uiTerrainsContainer.childCount);
    Program.Drag(hook.x, hook.y, 2f, -2f);
    EngineLoop.Run(1f);
    // The terrain leaves both containers and is not saved.
    Assert.Equal(0, editor.uiTerrainsContainer.childCount + editor.terrainsContainer.childCount);
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    Assert.Empty(editor.currentLevelData.terrainData);
  }

  [Fact]
  public void OnANewCampaignLevelGlueFollowsItsCrateTheForceIsDraggedAndRopesAndWiresAreTied()
  {
    OpenCircus();
    Program.Click("NewCampaignLevelButton");  // no level data: the cannon keeps a force of its own
    // Every instantiator button lies inside the visible height.
    Assert.All(editor.EditorGUITab.GetComponentsInChildren<ComponentsInstantiatorButton>(), b => Assert.InRange(b.transform.position.y, -4.7f, 4.7f));
    DragIn("CRATE", 2f, 1f);
    DragIn("GLUE", 2f, 3f);
    Program.Drag(2f, 3f, 2f, 1.2f);         // onto the crate: snapped
    Program.Drag(2f, 0.6f, 2f, -1f);        // the crate, not the glue
    Transform glue = editor.interactablesContainer.Cast<Transform>().Single(t => t.tag == "GLUE");
    // Dragging the crate from 0.6 to -1 moves it by -1.6. The glue snapped at 1.2 follows it to
    // -0.4.
    Near(new Vector2(2, -0.4f), glue.position);

    Vector3 cannon = editor.cannon.transform.position, handle = GameObject.Find("ForceHandle").transform.position;
    // A force offset of (2, 1) from the cannon is saved as (10, 5).
    Program.Drag(handle.x, handle.y, cannon.x + 2f, cannon.y + 1f);

    DragIn("CRATE", -3f, 1f);
    DragIn("Rope", 0f, -3f);
    // The first crate's anchor, 0.7 below its glue.
    Program.Drag(-1f, -3f, 2f, glue.position.y - 0.7f);  // tail onto the first crate's anchor
    Vector3 anchor = Anchor(2);
    Program.Drag(1f, -3f, anchor.x, anchor.y);           // tip onto the second one's
    DragIn("PLUG", anchor.x, anchor.y + 1.3f);           // on top of the second crate
    DragIn("CAGE", 5f, 2f);
    DragIn("Rope", 0f, -4.5f);
    Vector3 plug = Anchor(3), cage = Anchor(4);
    Program.Drag(-1f, -4.5f, plug.x, plug.y);            // a wire from the plug to the cage
    Program.Drag(1f, -4.5f, cage.x, cage.y);
    Program.Click("SaveButton");
    EngineLoop.Run(1f);
    LevelData saved = editor.currentLevelData;
    Near(new Vector2(10f, 5f), new Vector2(saved.cannonData.shotForceData.X, saved.cannonData.shotForceData.Y));
    Assert.Equal(new[] { "ROPE", "WIRE" }, saved.linksData.Select(l => l.type));
    // The rope's ends are tied to two different objects.
    Assert.NotEqual(saved.linksData[0].fromIdentifier, saved.linksData[0].toIdentifier);
    Assert.Equal(2, saved.interactablesData.Count(i => i.type == "CRATE"));

    Program.Click("MapButton");             // the editor is left: the level opens from the map to play
    Program.Tap(-6f, 2f);
    Assert.Equal(GameModeSelector.MODE.PLAY, game.modeSelector.currentMode);
    Assert.Equal(saved.identifier, game.player.levelData.identifier);
    // The saved level opens from the map in PLAY, waiting for a tap.
    Assert.NotNull(GameObject.Find("TapToPlayLabel"));
  }
}
