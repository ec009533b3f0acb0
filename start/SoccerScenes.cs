// Builds the older "Soccer - MainMenu" and "Soccer - Game" scenes as their Unity scenes held them: the objects
// their scripts reference, blank art, inspector references and the methods wired to the buttons.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assembles both soccer scenes object by object. Each Build method registers the scene names,
/// starts a fresh roots list, adds the shared camera and audio player, then creates GameObjects
/// through Obj and Add and fills the fields the scripts read. Parentless objects are created
/// inactive and gathered in the static roots list, and Close activates them all together at the
/// end. So the order Listed, new roots, Common, building, Close must hold, and Obj with no parent
/// throws while roots is null. BuildGame reuses Level and NewCannon for every level and the endless
/// mode. Buttons get their handlers as EventDelegates that name a method by string on a target
/// script.
/// </summary>
public static class SoccerScenes
{
  /// <summary>
  /// Top-level objects of the scene under construction; non-null only from the start of a Build
  /// method until Close.
  /// </summary>
  static List<GameObject> roots;

  public static void BuildMainMenu()
  {
    Listed();
    // A new list for each build, so Close never reactivates the roots of an earlier build.
    roots = new List<GameObject>();
    Common();
    MainMenu menu = Add<MainMenu>("MainMenu");
    menu.gameScene = "Soccer - Game";

    Transform buttons = Obj("Menu").transform;
    Transform levels = Obj("Level Selection", null, 20f).transform;
    // The levels panel starts 20 units to the right; the two tweens move the menu from 0 to -20
    // and the panel from 20 to 0, swapping which one sits at the origin.
    menu.toLevels = new[] { Slide(buttons, Vector3.zero, new Vector3(-20f, 0f, 0f)), Slide(levels, levels.localPosition, Vector3.zero) };
    Button("Play", buttons, -4f, 0f, menu, "LoadGameScene");
    // Levels is the physical spring button rather than an NGUI button; its onClick list calls
    // OpenLevelsSelection on the menu.
    menu.levelsButton = Spring("Levels", buttons, 0f, menu, "OpenLevelsSelection");
    Button("Endless", buttons, 4f, 0f, menu, "PlayEndless");
    Add<StarLevelController>("Star", buttons, 0f, -3f).gameObject.AddComponent<BoxCollider>();
    SimpleLoadLevel quickPlay = Add<SimpleLoadLevel>("Quick Play", buttons, 4f, -3f);
    // Names the first level that BuildGame creates, since BuildGame names its levels "1" upward.
    quickPlay.levelName = "1";
    quickPlay.gameObject.AddComponent<BoxCollider>();

    LevelsScroll grid = Add<LevelsScroll>("Grid", levels);
    Sprite noStar = Art("noStar"), yesStar = Art("yesStar");
    for (int i = 1; i <= 10; i++)
    {
      // Ten buttons in two rows of five: i 1 to 5 at y=2 and i 6 to 10 at y=-2, with
      // x=-8+4*((i-1)%5), so i=7 gives x=-4.
      LoadLevel button = Add<LoadLevel>("Level " + i, grid.transform, -8f + 4f * ((i - 1) % 5), i <= 5 ? 2f : -2f);
      button.gameObject.AddComponent<BoxCollider>();
      Add<UILabel>("Label", button.transform).text = i.ToString();
      button.starsObj = Obj("Stars", button.transform, 0f, -1f);
      // Every star starts as noStar, and all buttons share the same two Sprite objects.
      foreach (string star in new[] { "1", "2", "3" }) Add<UI2DSprite>(star, button.starsObj.transform).sprite2D = noStar;
      button.noStar = noStar;
      button.yesStar = yesStar;
    }
    grid.leftArrow = Button("Previous", levels, -11f, 0f, grid, "PrevPage").gameObject;
    grid.rightArrow = Button("Next", levels, 11f, 0f, grid, "NextPage").gameObject;
    Button("Back", levels, -11f, 4f, menu, "ToMenu");
    // Activates the roots only now, after every reference has been assigned.
    Close();
  }

  public static void BuildGame()
  {
    Listed();
    roots = new List<GameObject>();
    Common();
    InputManager input = Add<InputManager>("InputManager");
    C91Timer timer = Add<C91Timer>("Timer");
    LevelsController lc = Add<LevelsController>("LevelsController");
    lc.timer = timer;
    // The score counter sits on the timer's GameObject and shares that timer.
    lc.score = timer.gameObject.AddComponent<ScoreCounter>();
    lc.score.timer = timer;
    lc.secondsValue = 1;
    lc.background = Add<SpriteRenderer>("Background");
    lc.axis = Obj("Axis").transform;

    Kicker kicker = Add<Kicker>("Kicker");
    kicker.axis = lc.axis;
    kicker.gameObject.AddComponent<SpriteRenderer>().sprite = Art("kicker");
    kicker.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.4f);
    lc.kicker = kicker.transform;
    lc.kickerRbd = kicker.gameObject.AddComponent<Rigidbody2D>();
    lc.kickerRbd.isKinematic = true;
    lc.kickerPs = Add<ParticleSystem>("Lightning", kicker.transform);

    GameObject ball = Obj("Ball");
    ball.AddComponent<CircleCollider2D>().radius = 0.5f;
    lc.ballRbd = ball.AddComponent<Rigidbody2D>();
    lc.ballRbd.isKinematic = true;
    lc.ballGlow = Obj("Glow", ball.transform);
    lc.ballEdge = Obj("Edge", ball.transform);
    // The ball's particle system sits on a child Mesh object, and ball3DObject later takes that
    // Mesh as ballPs's parent.
    lc.ballPs = Add<ParticleSystem>("Lightning", Add<MeshRenderer>("Mesh", ball.transform).transform);
    lc.ballPs.gameObject.AddComponent<AudioSource>();

    // The scene-level cannon has no parent, so it is a root, and its ball is the scene's single
    // ball.
    lc.cannon = NewCannon("Cannon", null, input);
    lc.cannon.ballRbd = lc.ballRbd;
    Ball ballScript = ball.AddComponent<Ball>();
    ballScript.rbd = lc.ballRbd;
    ballScript.cannon = lc.cannon;
    ballScript.touchDetectorTransform = ball.transform;
    ballScript.ball3DObject = lc.ballPs.transform.parent.gameObject;
    ballScript.ballStatesContainer = Obj("States", ball.transform).transform;
    ballScript.normalBall = Obj("Normal", ballScript.ballStatesContainer);
    // A trigger with radius 0.6, slightly larger than the ball's solid 0.5 collider.
    CircleCollider2D popper = Add<BallPoppingFeature>("Popper", ball.transform).gameObject.AddComponent<CircleCollider2D>();
    popper.radius = 0.6f;
    popper.isTrigger = true;
    lc.cannonObj = lc.cannon.gameObject;
    lc.barrellPs = Add<ParticleSystem>("Lightning", lc.cannon.cannonTransform);

    Transform ui = Obj("UI Root").transform;
    lc.starsController = Add<StarsToggle>("Stars", ui, 0f, 1f);
    lc.starsController.enabledStar = Art("yesStar");
    lc.starsController.disabledStar = Art("noStar");
    lc.starsController.slot1 = Add<SpriteRenderer>("1", lc.starsController.transform, -1f);
    lc.starsController.slot2 = Add<SpriteRenderer>("2", lc.starsController.transform, 0f);
    lc.starsController.slot3 = Add<SpriteRenderer>("3", lc.starsController.transform, 1f);
    lc.messageLabel = Add<UILabel>("Message", ui, 0f, 3f);
    // Slide sets the label's position to its start point, so the message waits at y=10 until the
    // tween brings it down to y=3.
    lc.messageTweener = Slide(lc.messageLabel.transform, new Vector3(0f, 10f, 0f), new Vector3(0f, 3f, 0f));
    lc.nextLevelButton = Button("Next Level", ui, 0f, -2f, lc, "LoadNextLevelNow").gameObject;
    lc.nextLevelButton.SetActive(false);
    // The circus starts play with LevelPlayer.Init from a tap; this scene has no LevelPlayer, so its button calls the same Inits.
    UIButton play = Button("Tap To Play", ui, 0f, 0f, kicker, "Init");
    play.onClick.Add(new EventDelegate(lc.cannon, "Init"));
    play.onClick.Add(new EventDelegate(ballScript, "Init"));
    // This last delegate hides the button, so a single tap starts play.
    play.onClick.Add(new EventDelegate(() => play.gameObject.SetActive(false)));

    // Level i gets 1 + i % 3 targets and a kicker at x = -4 + i % 5. For example, level 1 has 2
    // targets with the kicker at -3, level 3 has 1 target at -1, and level 5 has 3 targets at -4.
    for (int i = 1; i <= LevelsController.MaxLevels; i++) Level(lc, input, i.ToString(), 1 + i % 3, -4f + i % 5);
    // The endless level has zero targets, so Level leaves its Targets holder empty, and Find
    // reaches that holder by the name Level gave it.
    Endless endless = Level(lc, input, "Endless", 0, 0f).AddComponent<Endless>();
    endless.levelsController = lc;
    endless.targetsHolder = endless.transform.Find("Targets");
    endless.minX = Obj("MinX", endless.transform, -6f, -6f).transform;
    endless.maxX = Obj("MaxX", endless.transform, 6f, -6f).transform;
    endless.lowerRange = 1f;
    endless.upperRange = 3f;
    endless.ballon = EngineLoop.NewPrefab("Balloon");
    GameObject aim = Obj("Aim", endless.ballon.transform);
    aim.tag = "Target";
    aim.AddComponent<CircleCollider2D>().radius = 0.5f;
    aim.AddComponent<Rigidbody2D>().gravityScale = Balloon.BalloonGravityScale;
    aim.AddComponent<Balloon>().enabled = false;
    // The circus Balloon reports leaving the view through PresentationLayer.balloonsOutOfViewport and PrefabReferences.
    PresentationLayer presentation = Add<PresentationLayer>("PresentationLayer");
    presentation.enabled = false;
    presentation.balloonsOutOfViewport = presentation.gameObject.AddComponent<BalloonsOutOfViewport>();
    // What the Cannon, Ball and Balloon code looks up by type when it fires and pops.
    presentation.modeSelector = Add<GameModeSelector>("GameModeSelector");
    presentation.modeSelector.enabled = false;
    Add<GameReferee>("GameReferee");
    PopUpManager popUps = Add<PopUpManager>("PopUpManager");
    popUps.popUpsContainer = popUps.transform;
    PrefabReferences prefabs = Add<PrefabReferences>("PrefabReferences");
    prefabs.effect_cannonShoot = EngineLoop.NewPrefab("CannonShootEffect");
    prefabs.effect_balloonPop = EngineLoop.NewPrefab("BalloonPopEffect");
    prefabs.effect_balloonIndicator = EngineLoop.NewPrefab("BalloonIndicator");
    prefabs.effect_balloonIndicator.AddComponent<BalloonChaser>();
    // Star gets 3 targets and a kicker at x=0, and is created last under LevelsController.
    Level(lc, input, "Star", 3, 0f);
    Close();
  }

  // One level definition under LevelsController: where its kicker and cannon stand, its targets (in the line of fire) and star criteria.
  static GameObject Level(LevelsController lc, InputManager input, string name, int targets, float kickerX)
  {
    GameObject level = Obj(name, lc.transform);
    Add<SpriteRenderer>("Background", level.transform).sprite = Art("background " + name);
    Obj("Kicker", level.transform, kickerX, -3f);
    Cannon cannon = NewCannon("Cannon", level.transform, input);
    cannon.transform.localPosition = new Vector3(7f, -3f, 0f);
    // v is the ball's launch velocity from the cannon at (7,-3); more targets aim further left,
    // e.g. 3 targets gives (-7, 12).
    Vector2 v = new Vector2(-4f - targets, 12f);
    cannon.force = 3f * v; // Cannon.ShootNow gives the ball force/3 per unit of mass
    cannon.initialDelay = 1f;
    cannon.initialAngularSpeed = 90f;
    LevelsStarCriteria criteria = level.AddComponent<LevelsStarCriteria>();
    criteria.score3Stars = 20;
    criteria.score2Stars = 40;
    criteria.messageWhenCompleting = "Level " + name + " completed!";
    TargetsController holder = Add<TargetsController>("Targets", level.transform);
    holder.levelsController = lc;
    for (int i = 0; i < targets; i++)
    {
      // Each target sits on the ball's flight path at time t, using half of Unity's default 9.81
      // gravity. For example, v=(-5,12) and i=0 give t=0.6, which places the target at (7-3,
      // -3+7.2-1.766) = (4, 2.434). Later targets follow 0.35 apart in t.
      float t = 0.6f + 0.35f * i;
      GameObject target = Obj("Target " + (i + 1), holder.transform, 7f + v.x * t, -3f + v.y * t - 4.905f * t * t);
      GameObject aim = Obj("Aim", target.transform);
      aim.tag = "Target";
      aim.AddComponent<CircleCollider2D>().isTrigger = true;
      // Kinematic, so the targets hang in place instead of falling.
      aim.AddComponent<Rigidbody2D>().isKinematic = true;
      aim.AddComponent<Balloon>();
    }
    return level;
  }

  static Cannon NewCannon(string name, Transform parent, InputManager input)
  {
    Cannon cannon = Add<Cannon>(name, parent);
    cannon.inputManager = input;
    GameObject barrel = Obj("Barrel", cannon.transform);
    barrel.AddComponent<BoxCollider2D>().isTrigger = true;
    // One barrel object serves as the aim transform, the touch detector and the shoot-effect
    // point.
    cannon.cannonTransform = cannon.touchDetectorTransform = cannon.shootEffectPosition = barrel.transform;
    cannon.barrell = barrel.AddComponent<Animator>();
    cannon.tweener = barrel.AddComponent<UIPlayTween>();
    return cannon;
  }

  static void Common()
  {
    GameObject camera = Obj("Main Camera");
    camera.tag = "MainCamera";
    // z=-10 puts the camera in front of the scene, which it views along +z.
    camera.transform.position = new Vector3(0f, 0f, -10f);
    camera.AddComponent<Camera>();
    camera.AddComponent<ScreenShakeController>();
    AudioPlayer audio = Add<AudioPlayer>("AudioPlayer");
    audio.source = audio.gameObject.AddComponent<AudioSource>();
  }

  // The physical spring button: a cap tagged "Button" held by a spring above the trigger that fires onClick.
  static ButtonTriggerer Spring(string name, Transform parent, float x, MonoBehaviour target, string method)
  {
    ButtonTriggerer button = Add<ButtonTriggerer>(name, parent, x);
    button.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
    button.rbd = button.gameObject.AddComponent<Rigidbody2D>();
    button.rbd.isKinematic = true;
    GameObject cap = Obj("Cap", button.transform, 0f, 1.2f);
    cap.tag = "Button";
    cap.AddComponent<BoxCollider2D>();
    cap.AddComponent<Rigidbody2D>().gravityScale = 0f;
    button.spring = cap.AddComponent<SpringJoint2D>();
    // The cap sits 1.2 above the trigger and has no gravity, and its spring joins it to this
    // kinematic anchor at 2.4.
    Rigidbody2D anchor = Obj("Anchor", button.transform, 0f, 2.4f).AddComponent<Rigidbody2D>();
    anchor.isKinematic = true;
    button.spring.connectedBody = anchor;
    // Replaces the whole onClick list with the one handler.
    button.onClick = new List<EventDelegate> { new EventDelegate(target, method) };
    return button;
  }

  static UIButton Button(string name, Transform parent, float x, float y, MonoBehaviour target, string method)
  {
    UIButton button = Add<UIButton>(name, parent, x, y);
    // A 3D collider, which UIButton.isEnabled checks: disabling it makes the button ignore clicks.
    button.gameObject.AddComponent<BoxCollider>();
    Add<UILabel>("Label", button.transform).text = name;
    button.onClick.Add(new EventDelegate(target, method));
    return button;
  }

  static UIPlayTween Slide(Transform t, Vector3 from, Vector3 to)
  {
    TweenVector3 tween = t.gameObject.AddComponent<TweenVector3>();
    tween.from = from;
    tween.to = to;
    // Places the object at the tween's start point at once.
    t.localPosition = from;
    return t.gameObject.AddComponent<UIPlayTween>();
  }

  static Sprite Art(string name)
  {
    return new Sprite { name = name };
  }

  // Unity's build list: LevelsController reloads its scene by index (Application.loadedLevel).
  static void Listed()
  {
    // Adds each name only once, so repeated builds do not shift the scene indices.
    foreach (string name in new[] { "Soccer - MainMenu", "Soccer - Game" })
      if (!EngineLoop.sceneNames.Contains(name)) EngineLoop.sceneNames.Add(name);
  }

  // Scene roots stay inactive until the scene is complete, so every Awake sees its references set.
  static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
  {
    GameObject g = new GameObject(name);
    if (parent == null)
    {
      g.SetActive(false);
      roots.Add(g);
    }
    else
      g.transform.SetParent(parent, false);
    // Sets only x and y; z keeps the value the new transform already has.
    g.transform.localPosition = new Vector3(x, y, g.transform.localPosition.z);
    return g;
  }

  static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
  {
    return Obj(name, parent, x, y).AddComponent<T>();
  }

  static void Close()
  {
    foreach (GameObject g in roots) g.SetActive(true);
    // Until the next build resets it, roots stays null.
    roots = null;
  }
}
