using UnityEngine;
using Xunit;

public class BalloonPoppingTests : TestWorld
{
  [Fact]
  public void ShotBallReachingABalloonPopsIt()
  {
    GameModeSelector modes = new GameObject("GameModeSelector").AddComponent<GameModeSelector>();
    modes.enabled = false;
    modes.currentMode = GameModeSelector.MODE.PLAY;
    PresentationLayer presentation = new GameObject("PresentationLayer").AddComponent<PresentationLayer>();
    presentation.enabled = false;
    presentation.balloonsOutOfViewport = presentation.gameObject.AddComponent<BalloonsOutOfViewport>();
    presentation.balloonsOutOfViewport.enabled = false;
    presentation.balloonsOutOfViewport.viewportHighestY = 100f;
    new GameObject("PrefabReferences").AddComponent<PrefabReferences>().effect_balloonPop = EngineLoop.NewPrefab("BalloonPop");
    AudioPlayer audio = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
    audio.source = audio.gameObject.AddComponent<AudioSource>();
    new GameObject("InputManager").AddComponent<InputManager>().enabled = false;

    GameObject container = new GameObject("BalloonContainer");
    GameObject balloonObject = new GameObject("Balloon");
    balloonObject.tag = "Target";
    balloonObject.transform.SetParent(container.transform);
    balloonObject.AddComponent<CircleCollider2D>().radius = 0.5f;
    balloonObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
    Balloon balloon = balloonObject.AddComponent<Balloon>();
    int popped = 0;
    balloon.OnBalloonPopped += () => popped++;

    GameObject ballObject = new GameObject("Ball");
    ballObject.SetActive(false);
    ballObject.transform.position = new Vector3(-4f, 0f, 0f);
    Ball ball = ballObject.AddComponent<Ball>();
    ball.ballStatesContainer = new GameObject("States").transform;
    ball.ballStatesContainer.SetParent(ballObject.transform);
    ball.ball3DObject = new GameObject("Ball3D", typeof(MeshRenderer));
    ball.rbd = ballObject.AddComponent<Rigidbody2D>();
    ballObject.AddComponent<CircleCollider2D>().radius = 0.5f;
    GameObject popper = new GameObject("Popper");
    popper.transform.SetParent(ballObject.transform, false);
    CircleCollider2D popperCollider = popper.AddComponent<CircleCollider2D>();
    popperCollider.radius = 0.7f;
    popperCollider.isTrigger = true;
    popper.AddComponent<BallPoppingFeature>();
    ballObject.SetActive(true);

    ball.ShootNow(new Vector2(8f, 0f), 0f);
    ball.rbd.gravityScale = 0f;

    EngineLoop.Run(0.2f);
    Assert.Equal(0, popped);
    Assert.True(container != null);

    EngineLoop.Run(0.5f);
    Assert.Equal(1, popped);
    Assert.True(container == null);
  }
}
