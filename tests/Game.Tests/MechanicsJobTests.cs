/*
 * Builds levels in code as LevelData, with balloons, interactables and links, and plays them
 * through the same path as a selected level. Each test fills level with Add, Link and Ring. It
 * then calls Play, which opens the circus scene, loads the level, switches to PLAY mode and taps
 * to start. The tests run the engine loop and check ropes, burning, wires and cages, crate states,
 * glue and the kicker on player's containers. Children are looked up by index in the order they
 * were added.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 5: the in-level mechanics, in levels made as LevelData and loaded as a selected level is.
// A ring in the ball's path makes it FIRE (decoration 0) or ELECTRIC (decoration 1).
public class MechanicsJobTests : TestWorld
{
  /// <summary>
  /// A new LevelData for each test, which the constructor seeds with a cannon and a kicker.
  /// </summary>
  LevelData level = new LevelData();
  LevelPlayer player;

  // The cannon at (-6, 0) shoots to the right at 10 units a second.
  public MechanicsJobTests()
  {
    level.identifier = "mechanics";
    level.cannonData.positionData = new PositionData(new Vector3(-6f, 0f, 0f));
    level.cannonData.shotForceData.X = 30f;
    level.kickerData.positionData = new PositionData(new Vector3(5f, -3f, 0f));
  }

  /// <summary>
  /// A null type adds a balloon; any other type adds an interactable with the given state, which
  /// defaults to "NONE".
  /// </summary>
  void Add(string id, float x, float y, string type = null, string state = "NONE")
  {
    var at = new PositionData(new Vector3(x, y, 0f));
    if (type == null) level.balloonsData.Add(new BalloonData { identifier = id, positionData = at });
    else level.interactablesData.Add(new InteractableData { identifier = id, positionData = at, type = type, state = state });
  }

  /// <summary>
  /// Each position is the point on its object where that end of the link is tied.
  /// </summary>
  void Link(string type, string from, float x1, float y1, string to, float x2, float y2)
  {
    level.linksData.Add(new LinkData { type = type, fromIdentifier = from, fromPosition = new PositionData(new Vector3(x1, y1, 0f)),
                                       toIdentifier = to, toPosition = new PositionData(new Vector3(x2, y2, 0f)) });
  }

  /// <summary>
  /// Placed just right of the cannon at (-4.5, 0), in the ball's path; the decoration is set on the
  /// entry that was just appended.
  /// </summary>
  void Ring(int decoration)
  {
    Add("ring", -4.5f, 0f, "RING");
    level.interactablesData[level.interactablesData.Count - 1].decorationData.activeDecalIndex = decoration;
  }

  // As PresentationLayer does when a level is selected; then the tap on "tap to play".
  void Play()
  {
    // Three seconds lets the scene finish opening before the level is loaded.
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
    PresentationLayer game = MainReferences.PresentationLayer;
    player = game.player;
    player.LoadLevel(level);
    game.modeSelector.currentTypeOfGame = TypeOfGame.LOCAL;
    game.modeSelector.ActivateMode(GameModeSelector.MODE.PLAY);
    EngineLoop.Run(0.5f);
    // Taps the screen point of the world origin with Began and Ended on separate frames; this
    // starts the level, which the assertion confirms through initialized.
    Vector3 screen = Camera.main.WorldToScreenPoint(Vector3.zero);
    Input.Feed(screen, TouchPhase.Began);
    EngineLoop.Frame();
    Input.Feed(screen, TouchPhase.Ended);
    EngineLoop.Frame();
    Assert.True(player.initialized);
  }

  GameObject Loaded(string name)
  {
    // Searches every descendant of the player and returns the first one with that name, or null.
    foreach (Transform t in player.GetComponentsInChildren<Transform>())
      if (t.name == name) return t.gameObject;
    return null;
  }

  [Fact]
  public void RopesTieBalloonsAndBurnOrGoWithTheirBalloon()
  {
    Add("b1", -3f, 2f);
    Add("w1", -3f, -1.5f, "WEIGHT");
    Link("ROPE", "b1", -3f, 1.5f, "w1", -3f, -1f);
    Add("b2", -10f, 2f);
    Add("c2", -10f, -1f, "CRATE", "WOOD");
    Link("ROPE", "b2", -10f, 1.5f, "c2", -10f, -0.5f);
    Ring(0);
    Play();

    Transform links = player.linksContainer;
    Assert.Equal(2, links.childCount);
    // Index 1 is the second balloon added, b2, whose rope is the second link.
    Balloon b2 = player.balloonsContainer.GetChild(1).GetComponentInChildren<Balloon>();
    GameObject rope2 = links.GetChild(1).gameObject;
    // A rope is registered on the objects at both of its ends.
    Assert.Contains(rope2, b2.ropeAttachedObjects);
    Assert.Contains(rope2, player.interactablesContainer.GetChild(1).GetComponent<Interactable>().ropeAttachedObjects);
    Assert.True(rope2.GetComponentsInChildren<RopeNode>().Length > 2);
    // Exploding the balloon removes its rope after a single frame.
    b2.Explode(null);
    EngineLoop.Frame();
    Assert.Equal(1, links.childCount);

    // Through the fire ring, the ball crosses the first rope on its way: the rope burns, its weight falls.
    Transform weight = player.interactablesContainer.GetChild(0);
    // Before the ball arrives, the weight still hangs above -2 from its rope.
    Assert.True(weight.position.y > -2f);
    EngineLoop.Run(1f);
    Assert.Equal(0, links.childCount);
    Assert.True(weight.position.y < -2.5f);
  }

  [Fact]
  public void AnElectricBallOnAPlugOpensTheCageAtTheOtherEndOfTheWire()
  {
    Add("plug", -2.5f, 0f, "PLUG");
    Add("cage", 2f, 3f, "CAGE");
    // The balloon starts at the same point as the cage, held inside it.
    Add("caged", 2f, 3f);
    Link("WIRE", "plug", -2.5f, 0f, "cage", 2f, 3f);
    Ring(1);
    Play();
    Cage cage = player.interactablesContainer.GetChild(1).GetComponent<Cage>();
    Collider2D bars = cage.GetComponent<PolygonCollider2D>();
    Transform balloon = player.balloonsContainer.GetChild(0).GetChild(0);
    // At 0.3 s the ball has not yet reached the plug, so the bars are solid and the balloon stays
    // between 3 and 4.
    EngineLoop.Run(0.3f);
    Assert.False(bars.isTrigger);
    Assert.InRange(balloon.position.y, 3f, 4f);

    // After the electric ball touches the plug, the cage at the other end of the wire opens: its
    // bars turn into a trigger, it shows the open sprite and a green light.
    EngineLoop.Run(1f);
    Assert.True(bars.isTrigger);
    Assert.Same(cage.open, cage.GetComponent<SpriteRenderer>().sprite);
    Assert.Equal(Color.green, cage.GetComponent<ActuatorCage>().light.color);
    Assert.True(balloon.position.y > 4.2f); // above the bars that held it
  }

  [Fact]
  public void CratesLoadAsWoodOrMetalAndOnlyMetalConducts()
  {
    Add("wood", -2f, 0f, "CRATE", "WOOD");
    Add("metal", 2f, 0f, "CRATE", "METAL");
    // An unknown state such as GLASS leaves the crate's FSM at "NONE".
    Add("odd", 4f, 0f, "CRATE", "GLASS");
    Play();
    Transform crates = player.interactablesContainer;
    Conductor wood = crates.GetChild(0).GetComponent<Conductor>(), metal = crates.GetChild(1).GetComponent<Conductor>();
    Assert.Equal("Untagged", wood.tag);
    Assert.Equal("Conductor", metal.tag);
    Assert.Equal("NONE", crates.GetChild(2).GetComponent<FSMCrate>().currentState);

    // Signals are sent both ways, but only the metal crate shows its effect.
    wood.Signal(metal);
    metal.Signal(wood);
    Assert.False(wood.effect.activeSelf);
    Assert.True(metal.effect.activeSelf);

    // Switching the metal crate to WOOD clears its tag and disables its Conductor.
    metal.GetComponent<FSMCrate>().TransitionTo("WOOD");
    Assert.Equal("Untagged", metal.tag);
    Assert.False(metal.enabled);
  }

  [Fact]
  public void GlueHoldsTheBallUntilItIsThrownAgain()
  {
    Add("glue", -3f, 0f, "GLUE");
    Play();
    Ball ball = player.ball;
    // By 0.8 s the ball has reached the glue at x = -3; over the next 0.3 s it moves less than 0.1
    // in x.
    EngineLoop.Run(0.8f);
    Assert.Equal(Ball.BALL_STATE.GLUE, ball.state);
    Assert.True(ball.gluedBall.activeSelf);
    float x = ball.transform.position.x;
    EngineLoop.Run(0.3f);
    Assert.InRange(ball.transform.position.x, x - 0.1f, x + 0.1f);

    // Tapping the ball releases it: it goes back to NORMAL and loses its HingeJoint2D.
    Program.Tap(ball.transform.position.x, ball.transform.position.y);
    Assert.Equal(Ball.BALL_STATE.NORMAL, ball.state);
    Assert.True(ball.GetComponent<HingeJoint2D>() == null);
  }

  [Fact]
  public void TheKickerSwingsTowardsTheFingerOnlyInAStartedLevel()
  {
    // The same as Play but without the starting tap, so the first drag must leave the kicker at 0
    // degrees.
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
    player = MainReferences.PresentationLayer.player;
    player.LoadLevel(level);
    MainReferences.PresentationLayer.modeSelector.ActivateMode(GameModeSelector.MODE.PLAY);
    EngineLoop.Run(0.5f);
    Transform kicker = player.kicker.transform;
    Program.Drag(5f, -3f, 5f, 0f);
    Assert.Equal(0f, kicker.rotation.eulerAngles.z, 1);

    // Once the tap has started the level, dragging straight up from the kicker turns it close to
    // 90 degrees; Reset brings it back to 0.
    Program.Tap(0f, 0f);
    Program.Drag(5f, -3f, 5f, 0f);
    Assert.InRange(kicker.rotation.eulerAngles.z, 85f, 95f);
    player.kicker.Reset();
    Assert.Equal(0f, kicker.rotation.eulerAngles.z, 1);
  }

  [Fact]
  public void ARopeLeftFreeAtItsTailHangsFromItsTipAlone()
  {
    Add("b1", -3f, 2f);
    Add("w1", -3f, -1.5f, "WEIGHT");
    Play();
    player.ropeCreator.connectToPointA = false;  // the inspector's free tail
    // Ties a rope from the weight to the balloon.
    player.ropeCreator.CreateRope(player.interactablesContainer.GetChild(0).gameObject, new Vector3(-3f, -1f, 0f),
                                  player.balloonsContainer.GetChild(0).gameObject, new Vector3(-3f, 1.5f, 0f), player.linksContainer.gameObject);
    Transform rope = player.linksContainer.GetChild(0);
    Assert.True(rope.GetComponentsInChildren<RopeNode>().Length > 2);
    // With the tail left free, the rope's first node has no target.
    Assert.Null(rope.Find("Node 0").GetComponent<RopeNode>().targetTranform);
  }
}
