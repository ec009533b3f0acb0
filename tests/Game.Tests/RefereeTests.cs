using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A level's balloons (the balloon prefab as LevelPlayer instantiates it) decide the game through the referee.
public class RefereeTests : TestWorld
{
  GameReferee referee;
  int wins;
  List<string> losses = new List<string>();

  public RefereeTests()
  {
    GameObject scene = new GameObject("Scene");
    referee = scene.AddComponent<GameReferee>();
    referee.OnGameWin += () => wins++;
    referee.OnGameLost += reason => losses.Add(reason);

    PresentationLayer presentation = scene.AddComponent<PresentationLayer>();
    presentation.enabled = false;
    presentation.balloonsOutOfViewport = scene.AddComponent<BalloonsOutOfViewport>();
    presentation.balloonsOutOfViewport.enabled = false;
    presentation.balloonsOutOfViewport.viewportHighestY = 1000;
    scene.AddComponent<GameModeSelector>().enabled = false;
    scene.AddComponent<PrefabReferences>().effect_balloonPop = EngineLoop.NewPrefab("Pop");
  }

  static GameObject BalloonPrefab()
  {
    GameObject seed = EngineLoop.NewPrefab("BalloonSeed");
    GameObject balloon = new GameObject("Balloon");
    balloon.transform.SetParent(seed.transform);
    balloon.tag = "Target";
    balloon.AddComponent<CircleCollider2D>();
    seed.AddComponent<InitializerController>().targetRigidbody2D = balloon.AddComponent<Rigidbody2D>();
    balloon.AddComponent<Balloon>();
    balloon.AddComponent<WinCondition>();
    balloon.AddComponent<LooseCondition>();
    balloon.AddComponent<BalloonDelegationSetter>();
    return seed;
  }

  List<Balloon> LoadLevel(params Vector3[] positions)
  {
    referee.RestartGame();
    GameObject prefab = BalloonPrefab();
    List<Balloon> balloons = new List<Balloon>();
    foreach (Vector3 position in positions)
      balloons.Add(((GameObject)Object.Instantiate(prefab, position, Quaternion.identity)).transform.GetChild(0).GetComponent<Balloon>());
    EngineLoop.Frame();
    return balloons;
  }

  [Fact]
  public void PoppingEveryBalloonWinsOnce()
  {
    List<Balloon> balloons = LoadLevel(new Vector3(0, 0, 0), new Vector3(5, 0, 0));

    balloons[0].Explode(null);
    EngineLoop.Frame();
    Assert.Equal(0, wins);
    Assert.False(referee.endOfGame);

    balloons[1].Explode(null);
    EngineLoop.Frame();
    Assert.Equal(1, wins);
    Assert.True(referee.endOfGame);
    Assert.Empty(losses);
  }

  [Fact]
  public void AnEscapingBalloonLosesWithItsReason()
  {
    GameObject deadZone = new GameObject("DeadZone");
    deadZone.tag = "DeadZone";
    deadZone.transform.position = new Vector3(0, 10, 0);
    deadZone.AddComponent<BoxCollider2D>().isTrigger = true;

    LoadLevel(new Vector3(0, 0, 0), new Vector3(0, 10, 0));
    EngineLoop.Run(0.2f);

    Assert.Equal(new List<string> { "balloon_escaped" }, losses);
    Assert.Equal(0, wins);
    Assert.True(referee.endOfGame);

    referee.RestartGame();
    Assert.False(referee.endOfGame);
  }
}
