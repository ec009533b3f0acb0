// The host's part of the Unity scene files: builds the circus scene (its GameObjects, the game's real components and
// the inspector references between them, see shared/scene.md) and the prefabs it hands out. Art is blank.
// Everything is built under inactive roots and woken at the end, so Awake/OnEnable see their references.
using System;
using System.Collections.Generic;
using UnityEngine;
using MODE = GameModeSelector.MODE;

/// <summary>
/// Every object is made through Make, which leaves each root inactive; BuildCircus switches its
/// four roots on last, and the "Prefabs" root is never switched on, so the templates under it never
/// wake.
/// </summary>
public static class SceneBuilder
{
  /// <summary>
  /// Load builds the circus for this name, and likewise for any name other than the two soccer
  /// scene names.
  /// </summary>
  public const string Circus = "Circus";

  /// <summary>
  /// Records the scene name first and then builds that scene. The names are compared exactly, so a
  /// misspelt soccer name falls through to the circus.
  /// </summary>
  public static void Load(string sceneName)
  {
    UnityEngine.SceneManagement.SceneManager.SetActiveSceneName(sceneName);
    if (sceneName == "Soccer - MainMenu") SoccerScenes.BuildMainMenu();
    else if (sceneName == "Soccer - Game") SoccerScenes.BuildGame();
    else BuildCircus();
  }

  // ---------------------------------------------------------------- helpers
  static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
  {
    // With a parent, SetParent(parent, false) keeps the local values, so the position set below is
    // relative to the parent. Without a parent, the new root is deactivated so that nothing under
    // it wakes until BuildCircus activates it.
    var g = new GameObject(name);
    if (parent != null) g.transform.SetParent(parent, false);
    else g.SetActive(false);
    // For a root this is its world position. Children keep activeSelf true, so they wake with
    // their root unless Inactive or ShownIn turns them off.
    g.transform.localPosition = new Vector3(x, y, z);
    return g;
  }

  /// <summary>
  /// Roots pass a cast null to the Transform overload. This overload reads parent.transform, so a
  /// null GameObject here throws.
  /// </summary>
  static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f) { return Make(name, parent.transform, x, y, z); }

  /// <summary>
  /// Turns off the object itself, so it stays hidden after its root wakes until some component
  /// shows it. It returns the same object so a call can be wrapped inline.
  /// </summary>
  static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }

  static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

  static UILabel Label(string name, GameObject parent, string text, float x = 0f, float y = 0f)
  {
    UILabel l = Add<UILabel>(Make(name, parent, x, y));
    l.text = text;
    return l;
  }

  /// <summary>
  /// A TextMesh rather than an NGUI UILabel, for fields typed as TextMesh (the tap price, map
  /// button labels, the effect amount).
  /// </summary>
  static TextMesh Text(string name, GameObject parent, string text = "", float x = 0f, float y = 0f)
  {
    TextMesh t = Add<TextMesh>(Make(name, parent, x, y));
    t.text = text;
    return t;
  }

  /// <summary>
  /// Gives the object a renderer whose blank sprite has the given size. Callers pass the same width
  /// and height as the collider they add beside it, as the kicker does with 2.5 by 0.4.
  /// </summary>
  static SpriteRenderer Art(GameObject g, float w = 1f, float h = 1f)
  {
    SpriteRenderer r = Add<SpriteRenderer>(g);
    r.sprite = Blank(w, h);
    return r;
  }

  /// <summary>
  /// A new sprite on each call, carrying only a name and bounds and no texture. Sizes therefore
  /// never leak between objects.
  /// </summary>
  static Sprite Blank(float w = 1f, float h = 1f) { return new Sprite { name = "blank", bounds = new Bounds(Vector3.zero, new Vector3(w, h, 0f)) }; }

  /// <summary>
  /// The size is in the object's local units. Without a trigger flag the box is solid and takes
  /// part in collisions.
  /// </summary>
  static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
  {
    BoxCollider2D b = Add<BoxCollider2D>(g);
    b.size = new Vector2(w, h);
    b.isTrigger = trigger;
    return b;
  }

  static CircleCollider2D Circle(GameObject g, float r, bool trigger = false)
  {
    CircleCollider2D c = Add<CircleCollider2D>(g);
    c.radius = r;
    c.isTrigger = trigger;
    return c;
  }

  // An NGUI widget that NGUI's camera clicks: a 3D collider and a sprite.
  static GameObject Widget(string name, GameObject parent, float x, float y)
  {
    // The collider is a 3D BoxCollider of 1.5 by 0.6, not a 2D one, because the clicks go through
    // NGUI's camera. Callers such as BuildPopUps resize it afterwards.
    GameObject g = Make(name, parent, x, y);
    Add<BoxCollider>(g).size = new Vector3(1.5f, 0.6f, 1f);
    // The sprite name is the object's own name, so renaming a widget also changes which atlas
    // sprite it asks for.
    Add<UISprite>(g).spriteName = name;
    return g;
  }

  static UIButton Button(string name, GameObject parent, float x, float y, params EventDelegate[] calls)
  {
    // The button's label shows its object name. onClick is replaced by the given calls, which run
    // in argument order.
    GameObject g = Widget(name, parent, x, y);
    Label("Label", g, name);
    UIButton b = Add<UIButton>(g);
    b.onClick = Calls(calls);
    return b;
  }

  /// <summary>
  /// The method is named by a string, so renaming it on the target's class needs this string
  /// changed as well.
  /// </summary>
  static EventDelegate Call(MonoBehaviour target, string method) { return new EventDelegate(target, method); }
  static EventDelegate Call(EventDelegate.Callback callback) { return new EventDelegate(callback); }
  /// <summary>
  /// Copies the calls into a new list. With no arguments it gives an empty list that later code can
  /// Add to, as Caller relies on.
  /// </summary>
  static List<EventDelegate> Calls(params EventDelegate[] calls) { return new List<EventDelegate>(calls); }

  // The modes in which a child of a ChildrenEnablerFromGameState is shown (hidden until its parent shows it).
  static ActiveAt ShownIn(GameObject g, params MODE[] modes)
  {
    // Hidden from the start, so only the parent's ChildrenEnablerFromGameState brings it back. One
    // state entry is added per mode, each also shown before the mode is initialized; the
    // tap-to-play object instead uses the "only" flag.
    g.SetActive(false);
    ActiveAt a = Add<ActiveAt>(g);
    foreach (MODE m in modes) a.activeStates.Add(new ActiveStatesInfo { state = m, activeAlsoInNonInitializedState = true });
    return a;
  }

  static PopUpCaller Caller(GameObject g, PopUpManager.PopUpType type, string title = "", string message = "")
  {
    // Every event list is filled with an empty list, so the builders below can Add to
    // acceptEvents, exitEvents and the others without null checks.
    PopUpCaller c = Add<PopUpCaller>(g);
    c.messageType = type;
    c.titleString = title;
    c.messageString = message;
    c.onInitializeActions = Calls();
    c.acceptEvents = Calls();
    c.cancelEvents = Calls();
    c.exitEvents = Calls();
    c.invisibleEvents = Calls();
    c.onTweenEndActionsAccept = Calls();
    c.onTweenEndActionsCancel = Calls();
    c.togglers = new List<GameObject>();
    return c;
  }

  static InteractableDecorable Decorations<TDecorable>(GameObject g, int count) where TDecorable : Decorable
  {
    // Adds the decorable and then count child objects, named Decoration0 up to
    // Decoration(count-1), each with blank art.
    Decorable d = Add<TDecorable>(g);
    for (int i = 0; i < count; i++) d.decorations.Add(Art(Make("Decoration" + i, g)));
    // The result is an as cast, so it is null for a decorable type that is not an
    // InteractableDecorable. Callers that need the value pass InteractableDecorable or
    // EditorDecorable.
    return d as InteractableDecorable;
  }

  static Rigidbody2D Body(GameObject g, RigidbodyType2D type, float gravity = 1f)
  {
    Rigidbody2D rb = Add<Rigidbody2D>(g);
    rb.bodyType = type;
    // Gravity defaults to 1. The editor objects and the kicker pass 0.
    rb.gravityScale = gravity;
    return rb;
  }

  // ---------------------------------------------------------------- the circus scene
  public static void BuildCircus()
  {
    // Camera
    GameObject cameraObject = Make("Main Camera", (Transform)null, 0f, 0f, -10f);
    // The MainCamera tag lets Camera.main find this camera.
    cameraObject.tag = "MainCamera";
    Camera camera = Add<Camera>(cameraObject);
    camera.orthographic = true;
    // An orthographic size of 5 shows 10 world units of height, from y -5 to 5. The 18 by 10
    // backgrounds and the full-screen tap colliders are sized to match.
    camera.orthographicSize = 5f;
    Add<ScreenShakeController>(cameraObject);
    // The camera's aberration is kept for the ball below. The second one, on Effects, becomes the
    // ball's GUI aberration.
    ChromaticAberration chromaticAberration = Add<ChromaticAberration>(cameraObject);

    // Singletons found by type
    GameObject mainObject = Make("MainReferences", (Transform)null);
    Add<MainReferences>(mainObject);
    PrefabReferences prefabs = Add<PrefabReferences>(mainObject);
    // The AudioSource is added and handed to the AudioPlayer in one statement, on the same object.
    Add<AudioPlayer>(mainObject).source = Add<AudioSource>(mainObject);
    Add<MultiLanguageSupport>(mainObject);
    InputManager inputManager = Add<InputManager>(mainObject);
    // The tap catch time is 0.3 seconds.
    inputManager.tapCatchTime = 0.3f;
    Add<InputHandling.InputManagerEvolution>(mainObject);
    GameObject effects = Make("Effects", mainObject);
    Add<DisplacementWaveEffect>(effects).wave = Add<ParticleSystem>(Make("Wave", effects));
    ChromaticAberration chromaticAberrationGUI = Add<ChromaticAberration>(effects);
    GameObject prefabRoot = Make("Prefabs", (Transform)null);
    // The prefabs are built before anything that uses them: the knots, FillInstantiators and
    // BuildMap all read from prefabRoot or mapButtons.
    MapButtonPrefabs mapButtons = BuildPrefabs(prefabRoot, prefabs);

    // Services and infrastructure
    GameObject servicesObject = Make("ServiceLayer", (Transform)null);
    ServiceLayer services = Add<ServiceLayer>(servicesObject);
    services.gameReferee = Add<GameReferee>(servicesObject);
    // The calculator is assigned to the service layer and kept in a local in the same statement.
    // Its cannon is set later, in BuildPlayer.
    ScoreCalculator scoreCalculator = services.scoreCalculator = Add<ScoreCalculator>(servicesObject);
    // Six per-ball values, with the first one 0. The time penalty below is 1 per second.
    scoreCalculator.ballDecrementalValues = new List<float> { 0f, 100f, 100f, 100f, 100f, 100f };
    scoreCalculator.timePenaltyPerSecond = 1f;
    scoreCalculator.timer = Add<C91Timer>(servicesObject);
    SocialWrapper socialWrapper = services.socialWrapper = Add<SocialWrapper>(servicesObject);
    // The leaderboard pop-up caller lives on the services object. When it initializes, it loads
    // the leaderboards and then the friends, in that order.
    PopUpCaller leaderboardCaller = Caller(servicesObject, PopUpManager.PopUpType.Leaderboard, "Leaderboards");
    leaderboardCaller.onInitializeActions.Add(Call(socialWrapper, "LoadLeaderboards"));
    leaderboardCaller.onInitializeActions.Add(Call(socialWrapper, "LoadFriends"));
    // Closing the leaderboard with the exit button ends it as a cancel.
    leaderboardCaller.exitEvents.Add(Call(leaderboardCaller, "TerminateAsCancel"));
    services.pvpLevelStatisticsGenerator = Add<PvPLevelStatisticsGenerator>(servicesObject);

    // Parented under ServiceLayer, so the infrastructure wakes together with the services root.
    GameObject infrastructureObject = Make("InfrastructureLayer", servicesObject);
    InfrastructureLayer infrastructure = services.infrastructure = Add<InfrastructureLayer>(infrastructureObject);
    AuthorizationProtocolCoordinator coordinator = infrastructure.authorizationProtocolCoordinator = Add<AuthorizationProtocolCoordinator>(infrastructureObject);
    infrastructure.applicationLifecycle = Add<ApplicationLifecycle>(infrastructureObject);
    ConnectivityMonitor monitor = infrastructure.connectivityMonitor = Add<ConnectivityMonitor>(infrastructureObject);
    SocialAuthenticator socialAuthenticator = coordinator.socialAuthenticator = Add<SocialAuthenticator>(infrastructureObject);
    // The player starts out unlinked from the social platform.
    socialAuthenticator.playerSocialPlatformStatus = SocialAuthenticator.PlayerSocialStatus.UNLINKED;

    // The game: presentation layer and everything shown
    GameObject game = Make("Game", (Transform)null);
    PresentationLayer presentation = Add<PresentationLayer>(game);
    presentation.services = services;
    // Only the exact value "1" turns this on. An unset variable or any other value leaves it off.
    presentation.openOwnCircusOnStart = Environment.GetEnvironmentVariable("GAME_OPEN_OWN_CIRCUS_ON_START") == "1";  // inspector setting
    GameModeSelector modeSelector = presentation.modeSelector = Add<GameModeSelector>(game);
    // The game starts in the map's level selection.
    modeSelector.initialMode = MODE.MAP_LEVEL_SELECTION;
    MyCircuses myCircuses = presentation.myCircuses = Add<MyCircuses>(Make("MyCircuses", game));
    // Two separate instances from DemoLevel, so changing one level leaves the other alone.
    // BuildEditor reads emptyLevel's shot force of (5, 8).
    myCircuses.demoLevel = DemoLevel();
    myCircuses.emptyLevel = DemoLevel();
    presentation.balloonsOutOfViewport = Add<BalloonsOutOfViewport>(Make("BalloonsOutOfViewport", game));

    GameObject gui = Make("GUI", game);
    GameObject loading = Make("LoadingScreen", gui);
    // The waiting screen of the connectivity monitor lives in the GUI's LoadingScreen.
    OnlineMonitorWaitingScreen waitingScreen = monitor.onlineMonitorWaitingScreen = Add<OnlineMonitorWaitingScreen>(loading);
    waitingScreen.waitingIndicator = Label("WaitingIndicator", loading, "Loading...").gameObject;
    waitingScreen.noConnectionLabel = Label("NoConnectionLabel", loading, "", 0f, -1f);

    // The toast starts at y 6, above the top edge at y 5. Its tween slides it to y 4 in 0.25
    // seconds.
    GameObject toastObject = Make("Toast", gui, 0f, 6f);
    ToastManager toast = presentation.toast = Add<ToastManager>(toastObject);
    toast.label = Label("ToastLabel", toastObject, "");
    TweenVector3 toastTween = Add<TweenVector3>(toastObject);
    toastTween.from = new Vector3(0f, 6f, 0f);
    toastTween.to = new Vector3(0f, 4f, 0f);
    toastTween.duration = 0.25f;
    toast.tweener = Add<UIPlayTween>(toastObject);

    // The pop-ups are built before the player, the map and the rewards. Rewards and
    // BuildOwnCircusMenu look up pop-ups by their names ("RewardPopUp", "OwnCircusMenuPopUp"),
    // which must already exist.
    PopUpManager popUps = BuildPopUps(gui, presentation, services, socialWrapper, leaderboardCaller);

    // Inside of the circus: the player, the editor, the result screen
    GameObject inside = Inactive(Make("InsideOfCircus", game));
    modeSelector.insideOfCircus = inside;
    // The background is 18 by 10 at z 5, behind everything else in the circus.
    Art(Make("Background", inside, 0f, 0f, 5f), 18f, 10f);
    // The mode selector's LEVEL_SELECTION view: the older in-circus list, left empty (the map replaced it).
    modeSelector.selection = Add<LevelSelectionView>(Inactive(Make("LevelSelection", inside)));
    LevelPlayer player = BuildPlayer(inside, gui, inputManager, chromaticAberration, chromaticAberrationGUI, scoreCalculator);
    // The true argument includes inactive objects, which is needed because the whole scene is
    // still asleep.
    player.ball.displacementWave = effects.GetComponentInChildren<DisplacementWaveEffect>(true);
    // The knots are templates under the inactive prefab root that the rope creator copies.
    player.ropeCreator.ropeKnot = Prefab("RopeKnot", prefabRoot);
    player.ropeCreator.wireKnot = Prefab("WireKnot", prefabRoot);
    presentation.player = modeSelector.player = player;
    player.levelData = new LevelData();
    // Must follow BuildPlayer, because the dialogs reuse player.tapToPlay as their tap-to-continue
    // object.
    presentation.dialogSystem = BuildDialogs(gui, player);
    LevelEditor editor = BuildEditor(inside, gui, presentation, myCircuses, player, prefabs);
    presentation.editor = modeSelector.editor = editor;
    // Must follow BuildEditor, which creates the instantiator buttons, and BuildPrefabs, which
    // fills the dictionary these buttons look up.
    FillInstantiators(editor, mapButtons.editorPrefabs);
    // BuildResult sets presentation.nextLevelFinder, which BuildMap reads, so the result screen is
    // built before the map.
    presentation.result = modeSelector.result = BuildResult(gui, presentation);
    BuildPlayHud(gui, presentation, player, editor, myCircuses, modeSelector, popUps);

    // The map: own circuses, campaign, PvP
    GameObject map = Make("LevelSelectionMap", game);
    modeSelector.levelSelectionMap = map;
    BuildMap(map, presentation, modeSelector, popUps, mapButtons, prefabRoot);

    GameObject others = Make("Extras", game);
    RateUs rateUs = Add<RateUs>(Make("RateUs", others));
    // Accepting rates now, cancelling postpones, and closing with the exit button disables the
    // rate prompt.
    rateUs.caller = Caller(rateUs.gameObject, PopUpManager.PopUpType.RateUs, "Rate us", "Do you like the circus?");
    rateUs.caller.acceptEvents.Add(Call(rateUs, "RateUsNow"));
    rateUs.caller.cancelEvents.Add(Call(rateUs, "RateLater"));
    rateUs.caller.exitEvents.Add(Call(rateUs, "DisableRateUs"));
    FirstUseTutorial tutorial = Add<FirstUseTutorial>(Make("FirstUseTutorial", others));
    // Chapter 0 with two messages, so the ringmaster speaks first and the clown second.
    tutorial.tutorialDialog = NewDialog(0, 2);
    // The messages take the keys "tutorial_0" and "tutorial_1", one per message index.
    for (int i = 0; i < tutorial.tutorialDialog.messages.Count; i++) tutorial.tutorialDialog.messages[i].overriderKeyString = "tutorial_" + i;
    tutorial.tutorialDialog.onDialogEnd.Add(Call(tutorial, "SetTutorialAsCompleted"));
    // Because the delegate is one-shot, only the first toast that finishes its tween starts the
    // tutorial check.
    toastTween.onTweenEnd.Add(new EventDelegate(tutorial, "InitTutorialIfNeeded") { oneShot = true });  // the map's first location toast: the map shows

    // The roots wake in array order: the camera, then the shared references, then the services,
    // then the game. The "Prefabs" root is left out, so the templates stay inactive.
    foreach (GameObject root in new[] { cameraObject, mainObject, servicesObject, game }) root.SetActive(true);
  }

  /// <summary>
  /// The cannon is at (-6, -3) with a shot force of (5, 8), and the kicker is at (5, -3). These
  /// match the positions BuildPlayer uses. The balloon and interactable lists are empty.
  /// </summary>
  static LevelData DemoLevel()
  {
    LevelData level = new LevelData();
    level.balloonsData = new List<BalloonData>();
    level.interactablesData = new List<InteractableData>();
    level.cannonData.positionData.X = -6f;
    level.cannonData.positionData.Y = -3f;
    level.cannonData.shotForceData.X = 5f;
    level.cannonData.shotForceData.Y = 8f;
    level.kickerData.positionData.X = 5f;
    level.kickerData.positionData.Y = -3f;
    return level;
  }

  // ---------------------------------------------------------------- pop-ups
  static PopUpManager BuildPopUps(GameObject gui, PresentationLayer presentation, ServiceLayer services, SocialWrapper socialWrapper, PopUpCaller leaderboardCaller)
  {
    // At z -2 the pop-ups sit nearest the camera, in front of the dialogs at -1.5 and the result
    // screen, HUD and tap layer at -1.
    GameObject root = Make("PopUps", gui, 0f, 0f, -2f);
    PopUpManager manager = Add<PopUpManager>(root);
    manager.onTweenEndActions = Calls();
    manager.disablers = new List<GameObject>();
    // The shared background is a hidden full-screen 18 by 10 sprite.
    manager.sharedElementsObject = Inactive(Make("PopUpBackground", root));
    Art(manager.sharedElementsObject, 18f, 10f);
    // The four shared buttons start hidden, and each gets a PopUpEventManager in the loop below.
    manager.acceptButton = Inactive(Widget("AcceptButton", root, -2f, -3f));
    manager.cancelButton = Inactive(Widget("CancelButton", root, 2f, -3f));
    manager.exitButton = Inactive(Widget("ExitButton", root, 6f, 3.5f));
    manager.invisibleButton = Inactive(Widget("InvisibleButton", root, 0f, 0f));
    foreach (GameObject b in new[] { manager.acceptButton, manager.cancelButton, manager.exitButton, manager.invisibleButton })
      Add<PopUpEventManager>(b);
    // The invisible button's collider is widened from the widget's 1.5 by 0.6 to the full 18 by 10
    // screen.
    manager.invisibleButton.GetComponent<BoxCollider>().size = new Vector3(18f, 10f, 1f);

    GameObject container = Make("PopUpsContainer", root);
    manager.popUpsContainer = container.transform;
    // One hidden pop-up per enum value, named after the value plus "PopUp", for example
    // RewardPopUp. Rewards and BuildOwnCircusMenu find pop-ups by exactly these names.
    foreach (PopUpManager.PopUpType type in Enum.GetValues(typeof(PopUpManager.PopUpType)))
    {
      GameObject p = Inactive(Make(type + "PopUp", container));
      // Only PurchaseConfirmation gets the purchase subclass, which is what makes the cast in its
      // case below valid.
      PopUpTypeInternalManager m = type == PopUpManager.PopUpType.PurchaseConfirmation ? Add<PurchasePopUpTypeInternalManager>(p) : Add<PopUpTypeInternalManager>(p);
      m.type = type;
      m.titleLabel = Label("Title", p, "", 0f, 3f);
      m.messageLabel = Label("Message", p, "", 0f, 1f);
      switch (type)
      {
        case PopUpManager.PopUpType.PurchaseConfirmation:
          var purchase = (PurchasePopUpTypeInternalManager)m;
          purchase.purchasePriceLabel = Label("PriceLabel", p, "", 0f, -1f);
          purchase.currencyIcon = Add<UISprite>(Make("CurrencyIcon", p, 1.5f, -1f));
          purchase.eventManager = Add<PopUpEventManager>(Widget("PurchaseButton", p, 0f, -2f));
          break;
        case PopUpManager.PopUpType.Leaderboard:
          // The leaderboard displayer is built into its pop-up and handed to the social wrapper.
          socialWrapper.leaderboardDisplayer = BuildLeaderboard(p);
          break;
        case PopUpManager.PopUpType.Shop:
          // The shop's product buttons share the manager's exit button event manager.
          BuildShop(p, manager.exitButton.GetComponent<PopUpEventManager>(), services);
          break;
      }
    }
    return manager;
  }

  static LeaderboardDisplayer BuildLeaderboard(GameObject popUp)
  {
    // The displayer has three boards, kept in the order of names. The container and self-label
    // lines below index the boards 0, 1 and 2 in that same order.
    LeaderboardDisplayer board = Add<LeaderboardDisplayer>(Make("Leaderboards", popUp));
    board.titleLabel = Label("LeaderboardTitle", board.gameObject, "", 0f, 2.5f);
    string[] names = { "Trophies", "XpLevel", "BestCircus" };
    board.leaderboards = new LeaderboardInfo[names.Length];
    Transform[] containers = new Transform[names.Length];
    for (int i = 0; i < names.Length; i++)
    {
      GameObject o = Make(names[i] + "Leaderboard", board.gameObject);
      // The title key is the lower-cased name, so "XpLevel" gives "leaderboard_xplevel".
      board.leaderboards[i] = new LeaderboardInfo { leaderboardObject = o, titleKeyString = "leaderboard_" + names[i].ToLowerInvariant(), enabled = true };
      GameObject friends = Make(names[i] + "Friends", o, 0f, 1f);
      UIGrid grid = Add<UIGrid>(friends);
      grid.arrangement = UIGrid.Arrangement.Vertical;
      grid.cellHeight = 0.6f;  // world units: one row a line, under the "Empty" placeholder
      Label("Empty", friends, "");
      containers[i] = friends.transform;
    }
    // The friends containers line up with names: containers[0] holds trophies, [1] the XP level
    // and [2] the best circus.
    board.trophiesFriendsContainer = containers[0];
    board.xpLevelFriendsContainer = containers[1];
    board.bestCircusFriendsContainer = containers[2];
    // Each board has its own self row at y -2, with the name at x -2 and the value at x 2.
    board.selfNameTrophy = Label("SelfNameTrophy", board.leaderboards[0].leaderboardObject, "", -2f, -2f);
    board.selfTrophies = Label("SelfTrophies", board.leaderboards[0].leaderboardObject, "", 2f, -2f);
    board.selfNameXP = Label("SelfNameXP", board.leaderboards[1].leaderboardObject, "", -2f, -2f);
    board.selfXP = Label("SelfXP", board.leaderboards[1].leaderboardObject, "", 2f, -2f);
    board.selfNameBestCreator = Label("SelfNameBestCreator", board.leaderboards[2].leaderboardObject, "", -2f, -2f);
    board.selfBestCreator = Label("SelfBestCreator", board.leaderboards[2].leaderboardObject, "", 2f, -2f);
    Button("NextLeaderboardButton", board.gameObject, 5f, 0f, Call(board, "NextLeaderboard"));
    Button("PreviousLeaderboardButton", board.gameObject, -5f, 0f, Call(board, "PreviousLeaderboard"));
    return board;
  }

  static void BuildShop(GameObject popUp, PopUpEventManager exitButton, ServiceLayer services)
  {
    ShopTabs tabs = Add<ShopTabs>(Make("ShopTabs", popUp));
    foreach (Currency.NAME currency in new[] { Currency.NAME.TICKET, Currency.NAME.CANDY })
    {
      GameObject products = Make(currency + "Products", tabs.gameObject);
      for (int i = 0; i < 3; i++)
      {
        // Three products per tab at x -4, 0 and 4 (i = 0, 1, 2), named like "TICKETProduct1".
        GameObject b = Widget(currency + "Product" + (i + 1), products, -4f + 4f * i, 0f);
        ProductButton product = Add<ProductButton>(b);
        // The button's name field is set to its currency.
        product.name = currency;
        product.amount = Label("Amount", b, "", 0f, 0.5f);
        product.amountSimple = Label("AmountSimple", b, "", 0f, 0.5f);
        product.price = Label("Price", b, "", 0f, -0.5f);
        product.multiCurrencyPrice = Label("MultiCurrencyPrice", b, "", 0f, -0.5f);
        product.promo = Label("Promo", product.amount.gameObject, "", 0f, 0.5f);
        product.exitButton = exitButton;
        // Every product button, across both tabs, is registered with the service layer.
        services.productButtons.Add(product);
      }
      // The tab indicator sits at x -2 for tickets and at x 2 for candy, just under the tab
      // buttons at y 3.5.
      tabs.tabs.Add(new Tab { name = currency, shopButtonsContainer = products, tabIndicator = Make(currency + "TabIndicator", tabs.gameObject, currency == Currency.NAME.TICKET ? -2f : 2f, 3f) });
    }
    Button("TicketsTab", tabs.gameObject, -2f, 3.5f, Call(tabs, "GoToTicketsStore"));
    Button("CandyTab", tabs.gameObject, 2f, 3.5f, Call(tabs, "GoToCandyStore"));
    // The candy tab (index 1) starts hidden, so the shop opens on tickets.
    tabs.tabs[1].shopButtonsContainer.SetActive(false);
    tabs.tabs[1].tabIndicator.SetActive(false);
  }

  static RewardsManager Rewards(GameObject popUpsRoot)
  {
    // The path depends on the pop-up naming in BuildPopUps.
    GameObject reward = popUpsRoot.transform.Find("PopUpsContainer/RewardPopUp").gameObject;
    // VisitorsTracker and BlueprintsInventory both call this. The second call reuses the same
    // manager, and because its list is already set it adds no more items.
    RewardsManager rewards = reward.GetComponent<RewardsManager>() ?? Add<RewardsManager>(reward);
    if (rewards.rewards == null)
    {
      rewards.rewards = new List<RewardItem>();
      foreach (Currency.NAME currency in new[] { Currency.NAME.TICKET, Currency.NAME.CANDY })
      {
        // The reward visual of each currency sits at the same spot under the reward pop-up.
        GameObject v = Make(currency + "Reward", reward, 0f, -0.5f);
        rewards.rewards.Add(new RewardItem { name = currency, visualObject = v, amountLabel = Label("RewardAmount", v, ""), nameLabel = Label("RewardName", v, "", 0f, -0.7f) });
      }
    }
    return rewards;
  }

  static PopUpCaller RewardCaller(GameObject owner)
  {
    // Both exit and the invisible full-screen button end the reward as an accept, so dismissing a
    // reward in either way counts as taking it.
    PopUpCaller caller = Caller(owner, PopUpManager.PopUpType.Reward, "Reward");
    caller.exitEvents.Add(Call(caller, "TerminateAsAccept"));
    caller.invisibleEvents.Add(Call(caller, "TerminateAsAccept"));
    return caller;
  }

  // ---------------------------------------------------------------- the level player
  // In InsideOfCircus, which the map mode hides: the player stops on the map and is enabled again in a circus.
  static LevelPlayer BuildPlayer(GameObject inside, GameObject gui, InputManager inputManager,
                                 ChromaticAberration chromaticAberration, ChromaticAberration chromaticAberrationGUI, ScoreCalculator scoreCalculator)
  {
    // The player's containers are its own children. The editor builds separate ones.
    GameObject root = Make("LevelPlayer", inside);
    LevelPlayer player = Add<LevelPlayer>(root);
    player.terrainsContainer = Make("Terrains", root).transform;
    player.balloonsContainer = Make("Balloons", root).transform;
    player.interactablesContainer = Make("Interactables", root).transform;
    player.weightsContainer = Make("Weights", root).transform;
    player.waterContainer = Make("Water", root).transform;
    player.uiRopesContainer = player.linksContainer = Make("Links", root).transform; // one container, so ClearAll removes the ropes too
    player.uiTerrainsContainer = player.terrainsContainer; // one container, so ClearAll removes the terrains too

    // Cannon
    GameObject cannonObject = Make("Cannon", root, -6f, -3f);
    // The score calculator, built earlier in BuildCircus, gets the cannon here.
    Cannon cannon = player.cannon = Add<Cannon>(cannonObject);
    scoreCalculator.cannon = cannon;
    cannon.inputManager = inputManager;
    cannon.initialDelay = 0.2f;
    cannon.initialAngularSpeed = 200f;
    // The Animator sits on the cannon object itself and is referenced as barrell.
    cannon.barrell = Add<Animator>(cannonObject);
    GameObject barrel = Make("CannonBarrel", cannonObject);
    Art(barrel, 1.2f, 0.5f);
    cannon.cannonTransform = barrel.transform;
    // The shoot effect point is a child of the barrel at 0.8 along its x axis, so it turns with
    // the barrel.
    cannon.shootEffectPosition = Make("ShootEffectPosition", barrel, 0.8f, 0f).transform;
    GameObject cannonTouch = Make("CannonTouch", cannonObject);
    // The touch detector is a trigger of radius 0.8 on its own child object.
    Circle(cannonTouch, 0.8f, true);
    cannon.touchDetectorTransform = cannonTouch.transform;
    cannon.tweener = Add<UIPlayTween>(cannonObject);
    cannon.deepShotFX = new AudioClip { name = "deepShot" };

    // Ball
    GameObject ballObject = Make("Ball", root, -6f, -3f, -0.5f);
    // The Ball tag is set on the ball's root object.
    ballObject.tag = "Ball";
    Ball ball = player.ball = Add<Ball>(ballObject);
    // The body is kinematic, and the cannon receives this same body at the next line.
    ball.rbd = Body(ballObject, RigidbodyType2D.Kinematic);
    cannon.ballRbd = ball.rbd;
    // A solid circle of radius 0.3. The popping feature's trigger below has radius 0.35, so it
    // reaches 0.05 past the ball's surface.
    Circle(ballObject, 0.3f);
    ball.touchDetectorTransform = ballObject.transform;
    ball.cannon = cannon;
    GameObject popper = Make("BallPoppingFeature", ballObject);
    Add<BallPoppingFeature>(popper);
    Circle(popper, 0.35f, true);
    Add<Conductor>(ballObject).effect = Inactive(Make("BallSpark", ballObject)); // Conductor.cs signals with the ball's own Conductor
    ball.ballStatesContainer = Make("BallStates", ballObject).transform;
    // Only the normal state starts active. The glued, fire and electric states start hidden, and
    // each of the four gets a trail.
    ball.normalBall = Make("NormalBall", ball.ballStatesContainer);
    ball.gluedBall = Inactive(Make("GluedBall", ball.ballStatesContainer));
    ball.fireBall = Inactive(Make("FireBall", ball.ballStatesContainer));
    ball.electricBall = Inactive(Make("ElectricBall", ball.ballStatesContainer));
    foreach (GameObject state in new[] { ball.normalBall, ball.gluedBall, ball.fireBall, ball.electricBall }) Add<TrailRenderer>(state);
    ball.ball3DObject = Make("Ball3D", ballObject);
    Add<MeshRenderer>(ball.ball3DObject);
    ball.barHitFX = new AudioClip { name = "barHit" };
    ball.groundHit = new AudioClip { name = "groundHit" };
    ball.balloonPop = new AudioClip { name = "balloonPop" };
    // Two kicker hit clips.
    ball.kickerHitsFX = new[] { new AudioClip { name = "kickerHit0" }, new AudioClip { name = "kickerHit1" } };
    ball.chromaticAberration = chromaticAberration;
    ball.chromaticAberrationGUI = chromaticAberrationGUI;

    // Kicker
    GameObject kickerObject = Make("Kicker", root, 5f, -3f);
    kickerObject.tag = "Kicker";
    Kicker kicker = player.kicker = Add<Kicker>(kickerObject);
    // The kicker is kinematic with gravity 0. Its collider and art below are both 2.5 by 0.4.
    Body(kickerObject, RigidbodyType2D.Kinematic, 0f);
    Box(kickerObject, 2.5f, 0.4f);
    Art(kickerObject, 2.5f, 0.4f);
    // Scales from 1 to 1.5 and leaves z untouched.
    ExperienceBasedScaler scaler = Add<ExperienceBasedScaler>(kickerObject);
    scaler.initialScale = 1f;
    scaler.finalScale = 1.5f;
    scaler.affectZScale = false;
    // The axis is a sibling of the kicker at the same point (5, -3), not its child, so the scaler
    // never resizes it.
    kicker.axis = Make("KickerAxis", root, 5f, -3f).transform;

    // Ropes, curtains, boundaries
    RopeCreator ropeCreator = player.ropeCreator = Add<RopeCreator>(Make("RopeCreator", root));
    // The line width is 0.1 and each rope link is 0.5 long.
    ropeCreator.lineRendererWidth = 0.1f;
    ropeCreator.sizeOfLink = 0.5f;
    ropeCreator.ropeMaterial = new Material { name = "rope" };
    ropeCreator.wireMaterial = new Material { name = "wire" };
    // The curtains sit at z -1, in front of the level's objects at z 0.
    player.curtains = Make("Curtains", root, 0f, 0f, -1f).transform;
    GameObject zones = Make("DeadZones", root);
    // The dead zones are trigger boxes outside the view. The top box's lower edge is at 9, four
    // units above the screen top at 5. The bottom box's upper edge is at -6, one unit below the
    // screen bottom at -5. The side boxes' inner edges are at ±12.
    foreach (var z in new[] { new { n = "Top", x = 0f, y = 10f, w = 60f, h = 2f }, new { n = "Bottom", x = 0f, y = -7f, w = 60f, h = 2f },
                              new { n = "Left", x = -13f, y = 0f, w = 2f, h = 40f }, new { n = "Right", x = 13f, y = 0f, w = 2f, h = 40f } })
    {
      GameObject dz = Make("DeadZone" + z.n, zones, z.x, z.y);
      dz.tag = "DeadZone";
      Box(dz, z.w, z.h, true);
    }

    // Tap to play: shown in a level until it starts; the tap hits its own collider
    GameObject tapLayer = Make("TapToPlayLayer", gui, 0f, 0f, -1f);
    // Its children are shown per mode by their ActiveAt. useGrid is off, so they are not laid out.
    Add<ChildrenEnablerFromGameState>(tapLayer).useGrid = false;
    GameObject tapObject = Make("TapToPlay", tapLayer);
    // Unlike ShownIn, this object is not deactivated here. It is listed for PLAY and TEST_OWN only
    // while that mode is not yet initialized.
    ActiveAt tapShownIn = Add<ActiveAt>(tapObject);
    foreach (MODE m in new[] { MODE.PLAY, MODE.TEST_OWN }) tapShownIn.activeStates.Add(new ActiveStatesInfo { state = m, activeOnlyInNonInitializedState = true });
    TapToPlay tapToPlay = player.tapToPlay = Add<TapToPlay>(tapObject);
    // Two full-screen triggers: one on the tap object and one on the TapBlocker child, which is
    // the one the tap-to-play component holds as selfCollider.
    Box(tapObject, 18f, 10f, true);
    tapToPlay.selfCollider = Box(Make("TapBlocker", tapObject), 18f, 10f, true);
    tapToPlay.visualObject = Label("TapToPlayLabel", tapObject, "Tap to play").gameObject;
    tapToPlay.priceLabel = Text("PriceLabel", tapObject, "", 0f, -1f);
    // Access is paid in tickets. The pop-up shows the "pay_access" button text and the ticket
    // sprite.
    tapToPlay.currencyUsedToUnlock = Currency.NAME.TICKET;
    tapToPlay.arguments = new PurchaseArguments { buttonKeyString = "pay_access", currencySpriteName = "ticket" };
    PopUpCaller purchase = tapToPlay.popUpCaller = Caller(tapObject, PopUpManager.PopUpType.PurchaseConfirmation, "Circus access");
    // On accept the pop-up ends first and then the tap-to-play Init runs. Cancel and exit both end
    // it as a cancel.
    purchase.acceptEvents.Add(Call(purchase, "TerminateAsAccept"));
    purchase.acceptEvents.Add(Call(tapToPlay, "Init"));
    purchase.cancelEvents.Add(Call(purchase, "TerminateAsCancel"));
    purchase.exitEvents.Add(Call(purchase, "TerminateAsCancel"));
    // A tap opens the purchase confirmation and nothing else.
    tapToPlay.onTap = Calls(Call(purchase, "Initialize"));
    // The first-use overlay: in the play GUI, so it first starts (and shows once) when a level is played
    GameObject hints = Make("InstructionsPlay", tapLayer);
    // Shown only in PLAY, under the tap layer's enabler.
    ShownIn(hints, MODE.PLAY);
    Add<InstructionsEnabler>(hints);
    // The hint starts hidden.
    Inactive(Label("TapCannonHint", hints, "Tap the cannon to shoot again", -6f, -1.5f).gameObject);
    return player;
  }

  static CharactersDialogSystem BuildDialogs(GameObject gui, LevelPlayer player)
  {
    // At z -1.5 the dialogs sit between the GUI at -1 and the pop-ups at -2.
    GameObject root = Make("Dialogs", gui, 0f, 0f, -1.5f);
    CharactersDialogSystem dialogs = Add<CharactersDialogSystem>(root);
    // The dialogs reuse the tap-to-play object, so BuildPlayer must run before this.
    dialogs.tapToContinueObject = player.tapToPlay.gameObject;
    GameObject panel = dialogs.characterDialogPanel = Inactive(Make("DialogPanel", root));
    dialogs.dialogLabel = Label("DialogLabel", panel, "", 0f, -3f);
    GameObject next = Make("NextDialog", panel);
    Add<NextDialogCaller>(next);
    // The NextDialog trigger covers the full 18 by 10 screen.
    Box(next, 18f, 10f, true);
    dialogs.characters = new List<CharacterTalkingAnimations>();
    foreach (CharacterEntity character in new[] { CharacterEntity.RINGMASTER, CharacterEntity.CLOWN })
    {
      // The ringmaster takes the left side and the clown the right. Each starts at x ±12, beyond
      // the camera edges at ±8.9.
      bool left = character == CharacterEntity.RINGMASTER;
      GameObject c = Make(character.ToString(), panel, left ? -12f : 12f, -2f);
      TweenVector3 swapper = Add<TweenVector3>(c);
      // For the ringmaster, the tween runs from (-6, -2) to (-12, -2) in 0.3 seconds; the clown
      // mirrors this on the right.
      swapper.from = new Vector3(left ? -6f : 6f, -2f, 0f);
      swapper.to = new Vector3(left ? -12f : 12f, -2f, 0f);
      swapper.duration = 0.3f;
      dialogs.characters.Add(new CharacterTalkingAnimations { character = character, type = left ? TypeOfCharacter.LEFT : TypeOfCharacter.RIGHT, swapper = swapper, animation = Add<Spine.Unity.SkeletonAnimation>(c) });
    }
    // Chapters 0, 1 and 2 hold 3, 2 and 1 messages.
    int[] messagesPerChapter = { 3, 2, 1 };
    for (int chapter = 0; chapter < messagesPerChapter.Length; chapter++) dialogs.fullGameDialogs.Add(NewDialog(chapter, messagesPerChapter[chapter]));
    return dialogs;
  }

  static Dialog NewDialog(int chapter, int messages)
  {
    Dialog dialog = new Dialog();
    for (int i = 0; i < messages; i++)
      dialog.messages.Add(new DialogMessage { character = (i + chapter) % 2 == 0 ? CharacterEntity.RINGMASTER : CharacterEntity.CLOWN, onMessageEnd = Calls() });
    return dialog;
  }

  // ---------------------------------------------------------------- result screen
  static LevelResultView BuildResult(GameObject gui, PresentationLayer presentation)
  {
    // Hidden at first. It sits at z -1, behind the pop-ups.
    GameObject root = Inactive(Make("LevelResult", gui, 0f, 0f, -1f));
    LevelResultView result = Add<LevelResultView>(root);
    result.successPanel = Make("SuccessPanel", root);
    Label("SuccessTitle", result.successPanel, "Circus completed!", 0f, 3f);
    result.failurePanel = Make("FailurePanel", root);
    Label("FailureTitle", result.failurePanel, "Try again!", 0f, 3f);
    // Three star slots at x -1, 0 and 1, with the full and empty sprites kept on the toggle.
    GameObject stars = Make("Stars", root, 0f, 1.5f);
    StarsToggle starsToggle = result.starsToggle = Add<StarsToggle>(stars);
    starsToggle.enabledStar = new Sprite { name = "star" };
    starsToggle.disabledStar = new Sprite { name = "emptyStar" };
    starsToggle.slot1 = Add<SpriteRenderer>(Make("Star1", stars, -1f, 0f));
    starsToggle.slot2 = Add<SpriteRenderer>(Make("Star2", stars, 0f, 0f));
    starsToggle.slot3 = Add<SpriteRenderer>(Make("Star3", stars, 1f, 0f));

    GameObject buttons = Make("ResultButtons", root, 0f, -3f);
    // Restart and level selection are shown in RESULT through this enabler. The next-level button
    // below is not under it.
    Add<ChildrenEnablerFromGameState>(buttons).useGrid = false;
    UIButton restart = Button("RestartLevelButton", buttons, -3f, 0f, Call(result, "NotifyRestartLevelRequest"));
    // The selection button first notifies the result view and then switches to the map's level
    // selection, in that order.
    UIButton selection = Button("LevelSelectionButton", buttons, 3f, 0f, Call(result, "NotifyLevelSelectionRequest"),
                                Call(() => presentation.modeSelector.ActivateMode(MODE.MAP_LEVEL_SELECTION)));
    ShownIn(restart.gameObject, MODE.RESULT);
    ShownIn(selection.gameObject, MODE.RESULT);
    // The success buttons are children of the success panel, so they show and hide with it.
    result.successButtons = Make("SuccessButtons", result.successPanel, 0f, -2f);
    UIButton next = Button("NextLevelButton", result.successButtons, 0f, 0f, Call(result, "NotifyNextLevelRequest"));
    result.failureButtons = Make("FailureButtons", root, 0f, -2f);
    result.successOnlyButtons = new List<ActiveAt>();
    result.failureOnlyButtons = new List<ActiveAt>();

    // PvP: the next circus button and the roulette
    GameObject finder = Make("NextCircusButton", result.successButtons, 3f, 0f);
    // BuildMap reads this finder from the presentation layer.
    NextLevelFinder nextLevelFinder = presentation.nextLevelFinder = Add<NextLevelFinder>(finder);
    nextLevelFinder.onClick = Calls();
    // A 3D BoxCollider, left at its default size, serves as selfCollider. The Box call then adds a
    // separate 2D trigger-less collider of 1.5 by 0.6.
    nextLevelFinder.selfCollider = Add<BoxCollider>(finder);
    Box(finder, 1.5f, 0.6f);
    nextLevelFinder.visualObject = Label("NextCircusLabel", finder, "Next circus").gameObject;

    // The roulette is in the success panel, half a unit below its centre.
    GameObject rouletteObject = Make("Roulette", result.successPanel, 0f, -0.5f);
    result.roulette = rouletteObject.transform;
    Roulette roulette = Add<Roulette>(rouletteObject);
    GameObject needle = Make("Needle", rouletteObject);
    roulette.needle = Add<TweenVector3>(needle);
    // The needle turns through its local Euler angles over 2 seconds.
    roulette.needle.tweenedValue = TweenVector3.TweenedValue.LocalEulerAngles;
    roulette.needle.duration = 2f;
    roulette.visualPie = Add<UISprite>(Make("Pie", rouletteObject));
    roulette.slices = Add<RouletteThumbnails>(roulette.visualPie.gameObject);
    roulette.winThumbnail = new Sprite { name = "win" };
    roulette.loseThumbnail = new Sprite { name = "lose" };
    // Both spin buttons are NGUI buttons on the roulette itself.
    roulette.spinButton = Button("SpinButton", rouletteObject, -2f, -1.5f, Call(roulette, "FirstSpin")).gameObject;
    roulette.extraSpinButton = Button("ExtraSpinButton", rouletteObject, 0f, -1.5f, Call(roulette, "ExecuteExtraSpin")).gameObject;
    // The roulette's next-level button is the NextCircusButton object built above.
    roulette.nextLevelButton = finder;
    // These colliders come from Widget: restart, level selection and next level, each a
    // BoxCollider.
    roulette.buttonsDisabledDuringSpin = new List<BoxCollider> { restart.GetComponent<BoxCollider>(), selection.GetComponent<BoxCollider>(), next.GetComponent<BoxCollider>() };
    // Spins are paid in tickets.
    roulette.currencyUsedForSpin = Currency.NAME.TICKET;
    // In Unity its tween brings the roulette back from where LevelResultView.OnDisable parks it when a win shows it.
    TweenVector3 comeBack = Add<TweenVector3>(rouletteObject);
    comeBack.from = new Vector3(0f, 6122f, -183.6f);
    // The target is the roulette's local position at build time, (0, -0.5, 0). Moving the roulette
    // later would not update it.
    comeBack.to = rouletteObject.transform.localPosition;
    comeBack.duration = 0.25f;
    // The referee, created in BuildCircus, plays this tween forward on every win.
    presentation.services.gameReferee.OnGameWin += () => comeBack.Play(true);
    return result;
  }

  // ---------------------------------------------------------------- HUD of the circus (play / test / edit)
  static void BuildPlayHud(GameObject gui, PresentationLayer presentation, LevelPlayer player, LevelEditor editor, MyCircuses myCircuses,
                           GameModeSelector modeSelector, PopUpManager popUps)
  {
    // The HUD runs along the top at y 4.3, just inside the top edge at 5.
    GameObject hud = Make("CircusHUD", gui, 0f, 4.3f);
    Add<ChildrenEnablerFromGameState>(hud).useGrid = false;

    GameObject restart = Widget("RestartButton", hud, -7f, 0f);
    OnGameButton restartButton = Add<OnGameButton>(restart);
    // Restart is available in PLAY only.
    restartButton.onClick = Calls(Call(player, "RestartLevel"));
    ShownIn(restart, MODE.PLAY);

    GameObject mapButton = Widget("MapButton", hud, -5f, 0f);
    GuiButtonModeChanger toMap = Add<GuiButtonModeChanger>(mapButton);
    toMap.desiredModeOnClick = MODE.MAP_LEVEL_SELECTION;
    // The calls run in order: reload PvP levels (on the first click), hide the editor, then switch
    // to the map.
    toMap.onClick = Calls(Call(presentation, "ReloadPvpLevelsOnlyOnFirstClick"), Call(() => editor.gameObject.SetActive(false)),
                          Call(() => modeSelector.ActivateMode(MODE.MAP_LEVEL_SELECTION)));
    // The map button is shown in PLAY, TEST_OWN, RESULT and EDIT.
    ShownIn(mapButton, MODE.PLAY, MODE.TEST_OWN, MODE.RESULT, MODE.EDIT);

    GameObject edit = Widget("EditButton", hud, -3f, 0f);
    EditButton editButton = Add<EditButton>(edit);
    editButton.player = player;
    editButton.desiredModeOnClick = MODE.EDIT;
    // Edit is shown in TEST_OWN only. When the levels are offline, it shows a toast with the
    // "offline" label instead.
    editButton.onClick = Calls(Call(editor, "EditLevelLoadedInPlayer"));
    editButton.eventsIfLevelsIsOffline = Calls(Call(() => ToastManager.Show(LabelLocalizationManager.GetLabel("offline"))));
    ShownIn(edit, MODE.TEST_OWN);

    GameObject promote = Widget("PromoteButton", hud, -1f, 0f);
    PromoteCircusButton promoteButton = Add<PromoteCircusButton>(promote);
    promoteButton.presentation = presentation;
    // The ActiveAt that ShownIn returns is kept on the button.
    promoteButton.activeAt = ShownIn(promote, MODE.TEST_OWN);
    promoteButton.onClick = Calls();
    // Promotion is paid in candy, with the "pay_promotion" button text.
    promoteButton.arguments = new PurchaseArguments { buttonKeyString = "pay_promotion", currencySpriteName = "candy" };
    promoteButton.caller = Caller(promote, PopUpManager.PopUpType.PurchaseConfirmation, "Promote circus");
    // On accept the pop-up closes first and then the promotion runs. Cancel and exit both end it
    // as a cancel.
    promoteButton.caller.acceptEvents.Add(Call(promoteButton.caller, "TerminateAsAccept"));
    promoteButton.caller.acceptEvents.Add(Call(promoteButton, "PromoteCircusNow"));
    promoteButton.caller.cancelEvents.Add(Call(promoteButton.caller, "TerminateAsCancel"));
    promoteButton.caller.exitEvents.Add(Call(promoteButton.caller, "TerminateAsCancel"));

    // The edit buttons run at x 1, 3, 5 and 7, two units apart, and are all shown only in EDIT.
    UIButton save = Button("SaveButton", hud, 1f, 0f, Call(editor, "SaveAndUploadLevel"));
    ShownIn(save.gameObject, MODE.EDIT);
    UIButton playtest = Button("PlayTestButton", hud, 3f, 0f, Call(editor, "SaveAndPlayTestLevelNow"));
    ShownIn(playtest.gameObject, MODE.EDIT);
    UIButton discard = Button("DiscardButton", hud, 5f, 0f, Call(myCircuses, "LoadLastSavedVersionOfLevelInEditor"));
    ShownIn(discard.gameObject, MODE.EDIT);
    ShownIn(Button("TakeOverButton", hud, 7f, 0f, Call(editor, "EditEvent")).gameObject, MODE.EDIT);  // developer: re-own the level
  }

  // ---------------------------------------------------------------- the editor
  static LevelEditor BuildEditor(GameObject inside, GameObject gui, PresentationLayer presentation, MyCircuses myCircuses, LevelPlayer player, PrefabReferences prefabs)
  {
    // The editor starts hidden inside the circus interior.
    GameObject root = Inactive(Make("LevelEditor", inside));
    LevelEditor editor = Add<LevelEditor>(root);
    // The inspector's choice of the editor's menu; GAME_EDITOR_MENU=RadialMenu picks the radial menu (a tap on empty space).
    editor.typeOfEditorMenu = Environment.GetEnvironmentVariable("GAME_EDITOR_MENU") == "RadialMenu" ? LevelEditor.TypeOfGUI.RadialMenu : LevelEditor.TypeOfGUI.VerticalTab;
    // Unlike the player, the editor keeps separate UI terrain and UI rope containers.
    editor.terrainsContainer = Make("Terrains", root).transform;
    editor.balloonsContainer = Make("Balloons", root).transform;
    editor.weightsContainer = Make("Weights", root).transform;
    editor.interactablesContainer = Make("Interactables", root).transform;
    editor.uiTerrainsContainer = Make("UITerrains", root).transform;
    editor.uiRopesContainer = Make("UIRopes", root).transform;
    editor.waterContainer = Make("Water", root).transform;

    GameObject cannon = editor.cannon = Make("EditorCannon", root);
    Art(cannon, 1.2f, 0.8f);
    // The cannon's collider is a trigger that matches its 1.2 by 0.8 art.
    Box(cannon, 1.2f, 0.8f, true);
    Add<EditorDraggableTransform>(cannon);
    // The cannon gets a kinematic body, so only dragging moves it.
    Body(cannon, RigidbodyType2D.Kinematic, 0f);
    Add<EditorPositionValidatorSolid>(cannon);
    EditorComponentCanon cannonComponent = Add<EditorComponentCanon>(cannon);
    cannonComponent.type = EDITOR_COMPONENT_TYPE.CANNON;
    GameObject handle = Make("ForceHandle", cannon);
    Circle(handle, 0.4f, true);
    // The shot force handle is a child trigger of radius 0.4 that draws its line with its own
    // LineRenderer.
    CannonForceController force = cannonComponent.forceController = Add<CannonForceController>(handle);
    force.cannonTransform = cannon.transform;
    force.lineRenderer = Add<LineRenderer>(handle);
    force.currentForce = new Vector2(myCircuses.emptyLevel.cannonData.shotForceData.X, myCircuses.emptyLevel.cannonData.shotForceData.Y);  // a new level loads none

    // The editor kicker starts at (-5, 0) and has the same 2.5 by 0.4 size as the played kicker.
    GameObject kicker = editor.kicker = Make("EditorKicker", root, -5f, 0f);
    Art(kicker, 2.5f, 0.4f);
    Box(kicker, 2.5f, 0.4f, true);
    Add<EditorDraggableTransform>(kicker);
    Add<EditorComponent>(kicker).type = EDITOR_COMPONENT_TYPE.KICKER;

    GameObject limits = Make("EditorLimits", root);
    // Each row is x, y, width, height. The side walls at x ±10 are 2 wide, so their inner edges
    // are at ±9. The top and bottom walls at y ±6 have inner edges at ±5.
    foreach (float[] wall in new[] { new[] { -10f, 0f, 2f, 14f }, new[] { 10f, 0f, 2f, 14f }, new[] { 0f, 6f, 22f, 2f }, new[] { 0f, -6f, 22f, 2f } })
    {
      GameObject limit = Make("Limit", limits, wall[0], wall[1]);
      Box(limit, wall[2], wall[3], true);
      Add<EditorPositionValidatorSolid>(limit);
    }

    // The editor's GUI: shared buttons and hook, the vertical tab of instantiators, the radial menu
    GameObject shared = Inactive(Make("EditorGUIShared", gui, 0f, -4f));
    // The shared editor GUI sits at y -4 and starts hidden.
    editor.EditorGUIShared = shared.transform;
    GameObject hookObject = Make("Hook", shared, 7f, 0f);
    Hook hook = Add<Hook>(hookObject);
    Add<LineRenderer>(hookObject);
    hook.connector = Make("HookConnector", hookObject, 0f, 1f).transform;
    GameObject hookHead = Make("HookHead", hookObject);
    hookHead.tag = "Hook";
    Add<HookHead>(hookHead);
    Circle(hookHead, 0.4f, true);
    Add<EditorDraggableRigidbody>(hookHead);
    Body(hookHead, RigidbodyType2D.Dynamic, 0f);
    // The head is a dynamic body with gravity 0, held by a zero-distance spring to the kinematic
    // HookRest. A dragged head is therefore pulled back to its rest point.
    SpringJoint2D spring = Add<SpringJoint2D>(hookHead);
    spring.distance = 0f;
    spring.connectedBody = Body(Make("HookRest", hookObject), RigidbodyType2D.Kinematic, 0f);
    hook.hook = hookHead.transform;
    GameObject deletion = Make("DeletionZone", hookObject);
    // The deletion zone is a 1.5 by 1.5 trigger on the hook.
    hook.deletionZone = Box(deletion, 1.5f, 1.5f, true);

    // The vertical tab sits at the left, at x -8, and starts hidden.
    GameObject tab = Inactive(Make("EditorGUITab", gui, -8f, 0f));
    editor.EditorGUITab = tab.transform;
    GameObject zone = Make("UIZone", tab);
    zone.tag = "UIZone";
    // The UI zone's 2 by 10 collider is tagged UIZone.
    Add<BoxCollider>(zone).size = new Vector3(2f, 10f, 1f);
    GameObject radial = Inactive(Make("EditorGUIRadial", gui));
    editor.EditorGUIRadial = radial.transform;
    Add<RadialMenu>(radial);
    Add<UIPlayTween>(radial);
    // A trigger circle of radius 3.7 encloses the buttons, which are placed on a radius of 3.
    Circle(radial, 3.7f, true);
    TweenVector3 radialTween = Add<TweenVector3>(radial);  // grows on opening; once shrunk on closing, NGUI's "disable when finished"
    radialTween.tweenedValue = TweenVector3.TweenedValue.LocalScale;
    radialTween.from = Vector3.zero;
    radialTween.to = Vector3.one;
    radialTween.duration = 0.1f;
    // Closing plays the tween back to scale 0, and only then is the menu hidden. Opening ends at
    // scale 1 and leaves it active.
    radialTween.onTweenEnd.Add(Call(() => { if (radial.transform.localScale.x == 0f) radial.SetActive(false); }));

    // The list order sets the button order: Balloon, Terrain and Rope first, then every
    // interactable type after TERRAIN in enum order.
    var entries = new List<KeyValuePair<string, INTERACTABLE_TYPE>> {
      new KeyValuePair<string, INTERACTABLE_TYPE>("Balloon", INTERACTABLE_TYPE.NONE),
      new KeyValuePair<string, INTERACTABLE_TYPE>("Terrain", INTERACTABLE_TYPE.TERRAIN),
      new KeyValuePair<string, INTERACTABLE_TYPE>("Rope", INTERACTABLE_TYPE.NONE) };
    foreach (INTERACTABLE_TYPE type in Enum.GetValues(typeof(INTERACTABLE_TYPE)))
      if (type > INTERACTABLE_TYPE.TERRAIN) entries.Add(new KeyValuePair<string, INTERACTABLE_TYPE>(type.ToString(), type));
    for (int i = 0; i < entries.Count; i++)
    {
      string name = entries[i].Key;
      // Only the Rope entry is not a world object.
      bool world = name != "Rope";
      // For example, i = 10 places a button at 4.5 - 6 = -1.5.
      GameObject b = Widget(name + "Instantiator", tab, 0f, 4.5f - 0.6f * i);  // buttons 0.6 high, all on the screen (y -5..5)
      ComponentsInstantiatorButton instantiator = Add<ComponentsInstantiatorButton>(b);
      instantiator.onClick = Calls();
      instantiator.prefabsToBeInstantiated = new List<GameObject>();
      // Balloon goes to the balloons container and Terrain to the UI terrains. Every other entry,
      // Rope included, goes to the interactables container.
      instantiator.instantiatedElementsContainer = name == "Balloon" ? editor.balloonsContainer : name == "Terrain" ? editor.uiTerrainsContainer : editor.interactablesContainer;
      instantiator.guiInstantiatedElementsContainer = editor.uiRopesContainer;
      instantiator.locator = Add<ButtonLocationIndicator>(b);
      instantiator.hideMenuTweener = Add<UIPlayTween>(b);
      // The hide tween targets the whole tab.
      instantiator.hideMenuTweener.tweenTarget = tab;

      // Button i is placed at angle 0.5·i radians on radius 3. i=0 gives (3, 0); i=1 gives about
      // (2.63, 1.44).
      GameObject r = Widget(name + "RadialButton", radial, 3f * Mathf.Cos(i * 0.5f), 3f * Mathf.Sin(i * 0.5f));
      RadialInstantiatorButton radialButton = Add<RadialInstantiatorButton>(r);
      radialButton.type = entries[i].Value;
      radialButton.radialMenuParent = radial.transform;
      radialButton.onClick = Calls();
      radialButton.prefabsToBeInstantiated = new List<GameObject>();
      radialButton.instantiatedElementsContainer = instantiator.instantiatedElementsContainer;
      radialButton.guiInstantiatedElementsContainer = editor.uiRopesContainer;
      Add<UIButton>(r);
      Label("Number", r, "");
      // Only interactable types after TERRAIN get an inventory verifier. Balloon, Terrain and Rope
      // do not.
      if (world && entries[i].Value > INTERACTABLE_TYPE.TERRAIN)
      {
        InteractablesInventoryVerifier verifier = Add<InteractablesInventoryVerifier>(r);
        verifier.deletor = hook;
        verifier.selfButtonCollider = r.GetComponent<BoxCollider>();
        verifier.selfButton = r.GetComponent<UIButton>();
        verifier.instantiator = radialButton;
        // Child 0 is the "Number" label, because Widget adds no children and the label is the
        // first one made. Adding a child before it would change what this reads.
        verifier.number = r.transform.GetChild(0).GetComponent<UILabel>();
        // The verifier pulses the button from scale 1 to 1.2 over 0.2 seconds.
        verifier.tweener = Add<TweenVector3>(r);
        verifier.tweener.tweenedValue = TweenVector3.TweenedValue.LocalScale;
        verifier.tweener.from = Vector3.one;
        verifier.tweener.to = new Vector3(1.2f, 1.2f, 1f);
        verifier.tweener.duration = 0.2f;
      }
    }
    return editor;
  }

  // The instantiator buttons get their prefabs once the prefabs exist.
  static void FillInstantiators(LevelEditor editor, Dictionary<string, GameObject> editorPrefabs)
  {
    // The key comes from the button's name. "BalloonInstantiator" gives "BALLOON", and
    // "RopeInstantiator" gives "ROPE". BuildPrefabs adds BALLOON, TERRAIN and ROPE and one key per
    // type after TERRAIN. A name with no key makes the indexer throw.
    foreach (ComponentsInstantiatorButton b in editor.EditorGUITab.GetComponentsInChildren<ComponentsInstantiatorButton>(true))
      b.prefabsToBeInstantiated.Add(editorPrefabs[b.name.Replace("Instantiator", "").ToUpperInvariant()]);
    // Inactive children are included, since the radial menu and the tab are still hidden.
    foreach (RadialInstantiatorButton b in editor.EditorGUIRadial.GetComponentsInChildren<RadialInstantiatorButton>(true))
      b.prefabsToBeInstantiated.Add(editorPrefabs[b.name.Replace("RadialButton", "").ToUpperInvariant()]);
  }

  // ---------------------------------------------------------------- the map
  static void BuildMap(GameObject map, PresentationLayer presentation, GameModeSelector modeSelector, PopUpManager popUps, MapButtonPrefabs mapButtons, GameObject prefabRoot)
  {
    // The sections are 18 wide with centres 36 apart: own circuses at -36, the campaign at 0 and
    // PvP at 36.
    const float section = 18f, spacing = 36f;
    GameObject maps = Make("Maps", map);
    GameObject cameraArea = Make("CameraArea", maps);
    // The camera area is a single 17.5 by 9.5 trigger that all three scrollers share as their
    // interactable area.
    Box(cameraArea, 17.5f, 9.5f, true);
    GameObject cameraEdges = Make("CameraEdges", map);
    // The camera edges at x ±8.9 sit outside "Maps", so they are not part of any section.
    Collider2D cameraLeft = Box(Make("CameraLeftEdge", cameraEdges, -8.9f, 0f), 0.5f, 10f, true);
    Collider2D cameraRight = Box(Make("CameraRightEdge", cameraEdges, 8.9f, 0f), 0.5f, 10f, true);

    GameObject hud = Make("MapHUD", map, 0f, 4.3f);
    Add<ChildrenEnablerFromGameState>(hud).useGrid = false;
    // When no map is active, an arrow tap does nothing.
    GameObject leftArrowObject = Button("LeftArrow", hud, -8f, -4.3f, Call(() => { if (MapScroller.ActiveMap != null) MapScroller.ActiveMap.ArrowMoveLeft(); })).gameObject;
    GameObject rightArrowObject = Button("RightArrow", hud, 8f, -4.3f, Call(() => { if (MapScroller.ActiveMap != null) MapScroller.ActiveMap.ArrowMoveRight(); })).gameObject;
    ActiveAt leftArrow = ShownIn(leftArrowObject, MODE.MAP_LEVEL_SELECTION);
    ActiveAt rightArrow = ShownIn(rightArrowObject, MODE.MAP_LEVEL_SELECTION);
    GameObject shopButton = Widget("ShopButton", hud, 7f, 0f);
    PopUpCaller shop = Caller(shopButton, PopUpManager.PopUpType.Shop, "Shop");
    // The shop opens on click and closes on exit as a cancel.
    shop.initializeOnClick = true;
    shop.exitEvents.Add(Call(shop, "TerminateAsCancel"));
    ShownIn(shopButton, MODE.MAP_LEVEL_SELECTION);
    ShownIn(Button("LeaderboardButton", hud, 5f, 0f, Call(presentation.services.socialWrapper, "ShowLeaderboard")).gameObject, MODE.MAP_LEVEL_SELECTION);
    SocialWrapper social = presentation.services.socialWrapper;
    GameObject socialLinkButton = Widget("SocialLinkButton", hud, 3f, 0f);
    PopUpCaller socialLink = Caller(socialLinkButton, PopUpManager.PopUpType.Message, "Google Play", "Link your Google Play account?");
    socialLink.initializeOnClick = true;
    // Accept ends the pop-up and then links the account. Cancel ends it and then records that the
    // player declined.
    socialLink.acceptEvents.Add(Call(socialLink, "TerminateAsAccept"));
    socialLink.acceptEvents.Add(Call(social, "LinkSocialPlatform"));
    socialLink.cancelEvents.Add(Call(socialLink, "TerminateAsCancel"));
    socialLink.cancelEvents.Add(Call(social, "NotLinkSocialPlatform"));
    ShownIn(socialLinkButton, MODE.MAP_LEVEL_SELECTION);
    ShownIn(Button("ShareFacebookButton", hud, 1f, 0f, Call(social, "ShareInFacebook")).gameObject, MODE.MAP_LEVEL_SELECTION);
    ShownIn(Button("ShareTwitterButton", hud, -1f, 0f, Call(social, "ShareInTwitter")).gameObject, MODE.MAP_LEVEL_SELECTION);
    ShownIn(Button("ShareWhatsAppButton", hud, -3f, 0f, Call(social, "ShareViaWhatsApp")).gameObject, MODE.MAP_LEVEL_SELECTION);

    // The leftmost section (own) has no left arrow, and the rightmost (PvP) has no right arrow.
    MapScroller own = Section("OwnCircusesMap", maps, -spacing, section, "map_own_circuses", cameraArea, leftArrow, rightArrow, false, true, cameraLeft, cameraRight);
    MapScroller campaign = Section("CampaignMap", maps, 0f, section, "map_campaign", cameraArea, leftArrow, rightArrow, true, true, cameraLeft, cameraRight);
    MapScroller pvp = Section("PvpMap", maps, spacing, section, "map_pvp", cameraArea, leftArrow, rightArrow, true, false, cameraLeft, cameraRight);
    // Each section notifies its neighbours on a screen change. The campaign, in the middle,
    // notifies both.
    own.notifierOfScreenChange = new List<MapScroller> { campaign };
    campaign.notifierOfScreenChange = new List<MapScroller> { own, pvp };
    pvp.notifierOfScreenChange = new List<MapScroller> { campaign };

    // Campaign levels
    GameLevelsOnMapSelectionView campaignView = Add<GameLevelsOnMapSelectionView>(campaign.gameObject);
    // The campaign has eight positions with local play.
    View(campaignView, campaign.gameObject, mapButtons.game, MODE.PLAY, TypeOfGame.LOCAL, 8);
    campaignView.lockedCircus = new Sprite { name = "lockedCircus" };
    campaignView.completedCircus = new Sprite { name = "completedCircus" };
    campaignView.availableCircus = new Sprite { name = "availableCircus" };
    campaignView.disabledSpriteMaterial = new Material { name = "disabled" };
    campaignView.enabledSpriteMaterial = new Material { name = "enabled" };
    presentation.gameLevelselection = campaignView;
    // A button on the campaign section, at its lower right, creates a new level.
    Button("NewCampaignLevelButton", campaign.gameObject, 7f, -4f, Call(campaignView, "CreateNewLevel"));

    // Other players' circuses
    PvpLevelSelectionView pvpView = Add<PvpLevelSelectionView>(pvp.gameObject);
    // The PvP view has eight positions and plays remote levels.
    View(pvpView, pvp.gameObject, mapButtons.pvp, MODE.PLAY, TypeOfGame.REMOTE, 8);
    pvpView.selfMapScroller = pvp;
    // The loading label starts hidden.
    pvpView.loadingIndicator = Inactive(Label("PvpLoading", pvp.gameObject, "Loading circuses...").gameObject);
    // The reload button lives on the map HUD, not in the PvP section, and is shown in map mode.
    // The view keeps its ActiveAt with controlBoolean off.
    UIButton reload = Button("ReloadPvpButton", hud, -5f, 0f, Call(pvpView, "DownloadMorePvPLevelsByPlayerDemand"));
    pvpView.reloadButton = ShownIn(reload.gameObject, MODE.MAP_LEVEL_SELECTION);
    pvpView.reloadButton.controlBoolean = false;
    pvpView.completedCircus = new Sprite { name = "completedCircus" };
    pvpView.availableCircus = new Sprite { name = "availableCircus" };
    pvpView.blackAndWhite = new Material { name = "blackAndWhite" };
    NextLevelFinder finder = presentation.nextLevelFinder;
    // The lambda reads mapButtonIndexSelected when a button is clicked, not when the scene is
    // built.
    pvpView.onClickSharedActions.Add(Call(() => finder.SaveIndexOfButtonThatStartedInnerCircusView(pvpView.mapButtonIndexSelected)));
    presentation.pvpLevelSelection = pvpView;

    // Own circuses
    OwnCircusLevelSelectionView ownView = Add<OwnCircusLevelSelectionView>(own.gameObject);
    // The own-circus view has six positions and opens circuses in TEST_OWN.
    View(ownView, own.gameObject, mapButtons.own, MODE.TEST_OWN, TypeOfGame.LOCAL, 6);
    ownView.unavailableCircus = new Sprite { name = "unavailableCircus" };
    ownView.lockedCircus = new Sprite { name = "lockedCircus" };
    ownView.tryToUnlockLevelActions = Calls(Call(ownView, "TryToUnlockLocation"));
    ownView.showUnavailableLocationMessage = Calls(Call(ownView, "ShowUnavailableLocationMessage"));
    OwnCircusProgressionRestrictions restrictions = ownView.progressionRestrictions = Add<OwnCircusProgressionRestrictions>(own.gameObject);
    restrictions.circusPositionsParent = ownView.circusPositionsParent;
    // childCount is the 6 positions View just made. Position i needs 2·i experience and 5·i candy,
    // so position 0 is free and position 5 needs 10 experience and 25 candy.
    for (int i = 0; i < ownView.circusPositionsParent.childCount; i++)
      restrictions.levelUnlocking.Add(new OwnCircusProgressionRestrictions.LevelUnlocking { experience = 2 * i, price = 5 * i, typeOfCurrency = Currency.NAME.CANDY });
    PopUpCaller unlock = ownView.callerToUnlockLocation = Caller(own.gameObject, PopUpManager.PopUpType.Message, "Unlock location");
    // Accept ends the pop-up and then unlocks the location and opens a circus. Cancel only ends
    // it.
    unlock.acceptEvents.Add(Call(unlock, "TerminateAsAccept"));
    unlock.acceptEvents.Add(Call(ownView, "UnlockLocationAndOpenNewCircus"));
    unlock.cancelEvents.Add(Call(unlock, "TerminateAsCancel"));
    GameObject menuCallerObject = Make("OwnCircusMenuCaller", own.gameObject);
    // The menu caller sits on its own child of the section.
    PopUpCaller menuCaller = ownView.callerToMainOwnCircusMenu = Caller(menuCallerObject, PopUpManager.PopUpType.OwnCircusMenu, "My circus");
    menuCaller.exitEvents.Add(Call(menuCaller, "TerminateAsCancel"));
    // This needs the "OwnCircusMenuPopUp" made by BuildPopUps.
    ownView.ownCircusMenu = BuildOwnCircusMenu(popUps, ownView, menuCaller);
    // Any own-circus button click opens the circus menu.
    ownView.onClickSharedActions.Add(Call(ownView, "OpenOwnCircusMenu"));
    presentation.playerLevelSelection = ownView;

    VisitorsTracker visitors = Add<VisitorsTracker>(Make("VisitorsTracker", own.gameObject));
    visitors.currencyUsed = Currency.NAME.TICKET;
    visitors.ownCircusesMapView = own;
    // This is the same RewardsManager that the workshop's blueprints get.
    visitors.rewardsManager = Rewards(popUps.gameObject);
    visitors.reward = RewardCaller(visitors.gameObject);
    presentation.services.visitorsTracker = visitors;

    BuildWorkshop(own.gameObject, popUps, prefabRoot);
    // Finds the Workshop that BuildWorkshop just placed under the own-circus section, with
    // inactive objects included.
    presentation.services.workshop = own.GetComponentInChildren<Workshop>(true);
  }

  static MapScroller Section(string name, GameObject maps, float x, float width, string locationKey, GameObject cameraArea, ActiveAt leftArrow, ActiveAt rightArrow,
                             bool leftActive, bool rightActive, Collider2D cameraLeft, Collider2D cameraRight)
  {
    GameObject s = Make(name, maps, x, 0f);
    MapScroller scroller = Add<MapScroller>(s);
    scroller.mapLocationNameKeystring = locationKey;
    scroller.typeOfMovementLock = MapScroller.TypeOfMapMovement.FirstDetected;
    // Every section uses the shared camera area's collider.
    scroller.interactableArea = cameraArea.GetComponent<Collider2D>();
    // The section's collider is one unit narrower than the section: 17 by 9 for a width of 18.
    scroller.selfCollider = Box(s, width - 1f, 9f, true);
    scroller.mainParent = maps.transform;
    scroller.leftArrow = leftArrow;
    scroller.rightArrow = rightArrow;
    scroller.leftArrowActive = leftActive;
    scroller.rightArrowActive = rightActive;
    GameObject tiles = Make("BackgroundTiles", s);
    // The tiles are a little larger than the camera, so a drag moves the section until the forest beyond its edge shows;
    // the forest strips between sections start just past the tiles (LeftEdge / RightEdge), and the tiles plus one forest make the spacing.
    Art(Make("Tile0", tiles, 0f, 0f, 5f), width + 2f, 12f);
    // The forest is 16 by 10 at z 4, in front of the tiles at z 5.
    scroller.forestRenderer = Art(Make("Forest", s, 0f, 0f, 4f), width - 2f, 10f);
    // For a width of 18, the edges sit at x ±10.25, just outside the 20-wide tiles.
    Collider2D leftEdge = Box(Make("LeftEdge", s, -width / 2f - 1.25f, 0f), 0.5f, 10f, true);
    Collider2D rightEdge = Box(Make("RightEdge", s, width / 2f + 1.25f, 0f), 0.5f, 10f, true);

    // The back-to-centre tween takes 0.25 seconds and calls TweenEnded. The screen transition
    // below takes 0.5 seconds.
    scroller.backToCenter = Add<TweenVector3>(s);
    scroller.backToCenter.duration = 0.25f;
    scroller.backToCenter.onTweenEnd.Add(Call(scroller, "TweenEnded"));
    scroller.screenTransition = Add<TweenVector3>(s);
    scroller.screenTransition.duration = 0.5f;

    // The detectors hang under "Maps"' parent, the map object, so they are not moved with the
    // section.
    GameObject detectors = Make(name + "TransitionDetectors", maps.transform.parent.gameObject);
    HorizontalTransition[] pair = new HorizontalTransition[2];
    for (int i = 0; i < 2; i++)
    {
      // The two detectors get identical references and differ only in name and in which scroller
      // slot they fill.
      HorizontalTransition t = pair[i] = Add<HorizontalTransition>(Make(i == 0 ? "Left" : "Right", detectors));
      t.map = s.transform;
      t.cameraColliderLeft = cameraLeft;
      t.cameraColliderRight = cameraRight;
      t.forestLeftExtreme = rightEdge;   // the left end of the forest to the right of the section
      t.forestRightExtreme = leftEdge;
    }
    scroller.transitionDetectorLeft = pair[0];
    scroller.transitionDetectorRight = pair[1];
    // Siblings stay children of the moved section (no RestoreSiblings here): the parent change is what re-centres the section that arrives.
    scroller.screenTransition.onTweenEnd.Add(Call(scroller, "TransitionEnded"));
    foreach (HorizontalTransition t in pair) scroller.screenTransition.onTweenEnd.Add(Call(t, "UpdateChasingValues"));
    return scroller;
  }

  static void View(LevelSelectionViewOnMap view, GameObject section, GameObject buttonPrefab, MODE mode, TypeOfGame typeOfGame, int positions)
  {
    view.ButtonPrefab = buttonPrefab;
    // The buttons sit at z -0.5, in front of the section's art.
    view.ButtonsContainer = Make("Buttons", section, 0f, 0f, -0.5f).transform;
    view.desiredModeOnClick = mode;
    view.typeOfGame = typeOfGame;
    GameObject parent = Make("CircusPositions", section);
    // The grid has five columns, 3 apart, in rows 3 apart. For example, i=6 gives x = -6 + 3·1 =
    // -3 and y = 2 - 3·1 = -1.
    for (int i = 0; i < positions; i++) Make("Position" + i, parent, -6f + 3f * (i % 5), 2f - 3f * (i / 5));
    view.circusPositionsParent = parent.transform;
  }

  static OwnCircusMenu BuildOwnCircusMenu(PopUpManager popUps, OwnCircusLevelSelectionView ownView, PopUpCaller menuCaller)
  {
    // The name follows BuildPopUps' naming, so BuildPopUps must have run.
    GameObject p = popUps.popUpsContainer.Find("OwnCircusMenuPopUp").gameObject;
    OwnCircusMenu menu = Add<OwnCircusMenu>(Make("OwnCircusMenu", p));
    menu.ownCircusLevelSelectionView = ownView;
    menu.ticketsAccumulatedLabel = Label("TicketsAccumulated", menu.gameObject, "", 0f, 0f);
    menu.indicatorLabel = Label("OnlineIndicator", menu.gameObject, "", 0f, 2f);
    menu.indicatorIcon = Add<UISprite>(Make("OnlineIcon", menu.gameObject, -1f, 2f));
    menu.onlineColor = Color.green;
    menu.offlineColor = Color.red;
    menu.onlineOutline = Color.white;
    menu.offlineOutline = Color.black;
    menu.promotorGuyGameObject = Make("PromotorGuy", menu.gameObject, 3f, -1f);
    menu.tooltip = Inactive(Label("Tooltip", menu.promotorGuyGameObject, "Promote your circus!").gameObject);
    menu.promotePanel = Make("PromotePanel", menu.promotorGuyGameObject);
    // The receive-tickets button and the ticket machine's collect button call the same collect
    // method.
    menu.receiveTicketsButton = Button("ReceiveTicketsButton", menu.gameObject, -3f, -1f, Call(menu, "CollectCurrencyFromTicketMachine")).gameObject;
    Button("PromoteCircusMenuButton", menu.promotePanel, 0f, -1f, Call(menu, "PromoteCircus"));
    menu.ticketMachineGameObject = Make("TicketMachine", menu.gameObject, -3f, 0f);
    menu.collectButton = Button("CollectButton", menu.ticketMachineGameObject, 0f, -2f, Call(menu, "CollectCurrencyFromTicketMachine")).gameObject;
    // When offline, only the promoter object is disabled.
    menu.disablersWhenOffline = new List<GameObject> { menu.promotorGuyGameObject };
    // The ticket machine pulses from scale 1 to 1.2.
    menu.scalerAnimation = Add<TweenVector3>(menu.ticketMachineGameObject);
    menu.scalerAnimation.tweenedValue = TweenVector3.TweenedValue.LocalScale;
    menu.scalerAnimation.from = Vector3.one;
    menu.scalerAnimation.to = new Vector3(1.2f, 1.2f, 1f);
    // Open ends the menu pop-up as an accept and then opens the circus.
    Button("OpenCircusButton", menu.gameObject, 0f, -3f, Call(menuCaller, "TerminateAsAccept"), Call(menu, "OpenCircus"));
    return menu;
  }

  static void BuildWorkshop(GameObject map, PopUpManager popUps, GameObject prefabRoot)
  {
    // The workshop sits at y -3.5 inside the own-circus section.
    GameObject root = Make("Workshop", map, 0f, -3.5f);
    Workshop workshop = Add<Workshop>(root);
    BlueprintsInventory blueprints = Add<BlueprintsInventory>(Make("Blueprints", root, -7f, 0f));
    // The blueprints start with the label "0", are of type TICKET, and share the reward pop-up
    // through Rewards.
    blueprints.inventoryNumberLabel = Label("BlueprintsLabel", blueprints.gameObject, "0");
    blueprints.type = Currency.NAME.TICKET;
    blueprints.rewardsManager = Rewards(popUps.gameObject);
    blueprints.rewardCaller = RewardCaller(blueprints.gameObject);
    workshop.cards = new List<ItemCraftingCard>();
    for (int i = 0; i < 2; i++)
    {
      // Two cards at x -3 and 3, with ids CARD_0 and CARD_1.
      GameObject c = Make("CraftingCard" + i, root, -3f + 6f * i, 0f);
      ItemCraftingCard card = Add<ItemCraftingCard>(c);
      card.id = "CARD_" + i;
      card.blueprintsInventory = blueprints;
      card.craftedItemContainer = Make("CraftedItem", c).transform;
      card.timer = Add<CraftingTimer>(c);
      // The card and its timer reference each other. The timer's labels are children of the card.
      card.timer.itemCrafter = card;
      card.timer.timer = Label("CraftingTime", c, "", 0f, 0.5f);
      card.timer.initialDurationOfCraftingLabel = Label("CraftingDuration", c, "", 0f, -0.5f);
      card.states = new List<CraftingStatesVisualizations>();
      foreach (CraftingState state in Enum.GetValues(typeof(CraftingState)))
      {
        // One hidden visualization per crafting state. Only IDLE gets a start button and only
        // CRAFTING a speed-up button.
        GameObject v = Inactive(Make(state + "State", c));
        card.states.Add(new CraftingStatesVisualizations { state = state, visualization = v });
        if (state == CraftingState.IDLE) Button("StartCraftingButton" + i, v, 0f, -1f, Call(card, "StartCrafting"));
        if (state == CraftingState.CRAFTING) Button("SpeedUpButton" + i, v, 0f, -1f, Call(card, "SpeedUp"));
      }
      workshop.cards.Add(card);
    }
    workshop.interactablesPool = new List<InteractablesPool>();
    foreach (INTERACTABLE_TYPE type in new[] { INTERACTABLE_TYPE.WEIGHT, INTERACTABLE_TYPE.CRATE, INTERACTABLE_TYPE.GLUE, INTERACTABLE_TYPE.SPRINGBOARD })
    {
      // The pool icons are templates under the inactive prefab root, named "Icon" plus the type,
      // for four types.
      GameObject icon = Prefab("Icon" + type, prefabRoot);
      Art(icon);
      workshop.interactablesPool.Add(new InteractablesPool { type = type, visualPrefab = icon });
    }
  }

  // ---------------------------------------------------------------- prefabs (under the inactive "Prefabs" root)
  class MapButtonPrefabs
  {
    /// <summary>
    /// These are the map button templates of the campaign, PvP and own-circus views.
    /// </summary>
    public GameObject game, pvp, own;
    /// <summary>
    /// Keys are the upper-case names FillInstantiators derives from the button names.
    /// </summary>
    public Dictionary<string, GameObject> editorPrefabs = new Dictionary<string, GameObject>();
  }

  static GameObject Prefab(string name, GameObject root)
  {
    // The template is left active in itself under the inactive root, so it never wakes where it
    // is, while a copy made from it is active once placed under an active parent.
    return Make(name, root);
  }

  static MapButtonPrefabs BuildPrefabs(GameObject root, PrefabReferences prefabs)
  {
    var buttons = new MapButtonPrefabs();
    Dictionary<string, GameObject> editorPrefabs = buttons.editorPrefabs;
    // Balloon: a seed holding the balloon, which pops or escapes and so wins or loses
    GameObject seed = prefabs.balloon = Prefab("BalloonSeed", root);
    // The balloon is a child of its seed. The seed's InitializerController gets the balloon's
    // dynamic body, which has the default gravity of 1.
    GameObject balloon = Make("Balloon", seed);
    // The balloon carries the Target tag.
    balloon.tag = "Target";
    Art(balloon, 1f, 1.2f);
    Circle(balloon, 0.5f);
    Add<Balloon>(balloon).mass = 0.2f;
    Add<InitializerController>(seed).targetRigidbody2D = Body(balloon, RigidbodyType2D.Dynamic);
    Add<WinCondition>(balloon);
    Add<LooseCondition>(balloon);
    Add<BalloonDelegationSetter>(balloon);
    // The balloon gets three decorations.
    Decorations<InteractableDecorable>(balloon, 3);

    // Terrains: the view, which instantiates the visual terrain of play or edit mode
    Add<Ferr2D_TerrainView>(prefabs.terrainView = Prefab("TerrainView", root));
    // The play-mode terrain and the edit-mode terrain are two separate templates. Only the edit
    // one gets the editor parts.
    prefabs.visualTerrainPlayMode = VisualTerrain(root, "TerrainPlay", false);
    prefabs.visualTerrainEditMode = VisualTerrain(root, "TerrainEdit", true);

    // Effects
    prefabs.effect_balloonPop = Effect(root, "BalloonPopEffect");
    prefabs.effect_cannonShoot = Effect(root, "CannonShootEffect");
    prefabs.effect_ropeBurnt = Effect(root, "RopeBurntEffect");
    prefabs.effect_explosion = Effect(root, "ExplosionEffect");
    prefabs.effect_waterSplash = Effect(root, "WaterSplashEffect");
    prefabs.effect_candyIncreased = Effect(root, "CandyIncreasedEffect");
    prefabs.effect_ticketsIncreased = Effect(root, "TicketsIncreasedEffect");
    prefabs.effect_lightTicketsIncreased = Effect(root, "LightTicketsIncreasedEffect");
    // Only the light tickets effect gets the amount controller, with a TextMesh child for the
    // number.
    IncreaseTicketsEffectController tickets = Add<IncreaseTicketsEffectController>(prefabs.effect_lightTicketsIncreased);
    tickets.amountLabel = Text("Amount", prefabs.effect_lightTicketsIncreased);
    Add<BalloonChaser>(prefabs.effect_balloonIndicator = Prefab("BalloonIndicator", root));
    Art(prefabs.effect_balloonIndicator, 0.5f, 0.5f);
    // This is one friend row for the leaderboard grids, with the name at x -2 and the score at x
    // 2.
    GameObject friend = prefabs.friendInLeaderboard = Prefab("FriendInLeaderboard", root);
    FriendDisplayer friendDisplayer = Add<FriendDisplayer>(friend);
    friendDisplayer.name = Label("FriendName", friend, "", -2f, 0f);
    friendDisplayer.score = Label("FriendScore", friend, "", 2f, 0f);
    Add<UISprite>(Make("Icon", friend, -4f, 0f));

    // Interactables of a played level, and their editor versions (rotated with the gizmo: a circle and a handle on it)
    GameObject gizmo = Prefab("RotationGizmo", root);
    Add<LineRenderer>(Make("Circle", gizmo));
    // Child 0 is the "Circle" made on the line above.
    Add<CircleLineRenderer>(gizmo.transform.GetChild(0).gameObject);
    // The rotation handle is a trigger of radius 0.4, 1.5 units out from the centre.
    Add<FreemodeGizmo>(gizmo).interactiveArea = Circle(Make("Handle", gizmo, 1.5f, 0f), 0.4f, true);
    foreach (INTERACTABLE_TYPE type in Enum.GetValues(typeof(INTERACTABLE_TYPE)))
    {
      // Types up to TERRAIN have no play or editor prefab here. Balloon and terrain are built
      // separately.
      if (type <= INTERACTABLE_TYPE.TERRAIN) continue;
      GameObject play = PlayInteractable(root, type);
      GameObject edit = EditorInteractable(root, type, gizmo);
      // Every type after TERRAIN, PLUG included, gets a dictionary entry before the switch, even
      // where no editor field is set.
      editorPrefabs[type.ToString()] = edit;
      switch (type)
      {
        case INTERACTABLE_TYPE.WEIGHT:      prefabs.weight = play;       prefabs.Editor_Weight = edit; break;
        case INTERACTABLE_TYPE.KILLSWITCH:  prefabs.killswitch = play;   prefabs.Editor_Killswitch = edit; break;
        case INTERACTABLE_TYPE.EXPLOSIVE:   prefabs.explosive = play;    prefabs.Editor_Explosive = edit; break;
        case INTERACTABLE_TYPE.GEAR:        prefabs.gear = play;         prefabs.Editor_Gear = edit; break;
        case INTERACTABLE_TYPE.GLUE:        prefabs.glue = play;         prefabs.Editor_Glue = edit; break;
        case INTERACTABLE_TYPE.SPRINGBOARD: prefabs.springboard = play;  prefabs.Editor_Springboard = edit; break;
        case INTERACTABLE_TYPE.WATER:       prefabs.water = play;        prefabs.Editor_WaterZone = edit; break;
        case INTERACTABLE_TYPE.WATER_POOL:  prefabs.water_pool = play;   prefabs.Editor_WaterPool = edit; break;
        case INTERACTABLE_TYPE.PUSHER_WIND: prefabs.pusher_wind = play;  prefabs.Editor_PusherWind = edit; break;
        case INTERACTABLE_TYPE.CRATE:       prefabs.crate = play;        prefabs.Editor_Crate = edit; break;
        case INTERACTABLE_TYPE.RING:        prefabs.ring = play;         prefabs.Editor_Ring = edit; break;
        case INTERACTABLE_TYPE.CAGE:        prefabs.cage = play;         prefabs.Editor_Cage = edit; break;
        // The plug gets only a play field on PrefabReferences. Its editor version is reached
        // through the dictionary.
        case INTERACTABLE_TYPE.PLUG:        prefabs.plug = play;         break;
      }
    }

    // Editor balloon, terrain (with its node) and rope
    GameObject editorBalloon = prefabs.Editor_Balloon = Prefab("EditorBalloon", root);
    // The editor balloon is a 1 by 1.2 sprite with a 0.5 trigger, matching the played balloon's
    // art and circle.
    Art(editorBalloon, 1f, 1.2f);
    Circle(editorBalloon, 0.5f, true);
    Decorations<EditorDecorable>(editorBalloon, 3);
    Add<EditorDraggableTransform>(editorBalloon);
    Body(editorBalloon, RigidbodyType2D.Kinematic, 0f);
    Add<EditorPositionValidatorSolid>(editorBalloon);
    Add<EditorComponent>(editorBalloon).type = EDITOR_COMPONENT_TYPE.BALLOON;
    Anchors(editorBalloon);

    GameObject node = Prefab("TerrainNode", root);
    Circle(node, 0.3f, true);
    // The node's UI sprite is added and handed to the node editor in one statement.
    Add<TerrainNodesEditor>(node).spriteRendererUI = Add<UISprite>(node);
    GameObject editorTerrain = prefabs.Editor_Terrain = Prefab("EditorTerrain", root);
    Add<Ferr2D_TerrainView>(editorTerrain);
    EditorComponentTerrain terrainComponent = Add<EditorComponentTerrain>(editorTerrain);
    terrainComponent.type = EDITOR_COMPONENT_TYPE.TERRAIN;
    terrainComponent.interactableType = INTERACTABLE_TYPE.TERRAIN;
    terrainComponent.node = node;
    // The nodes are placed directly under the terrain object.
    terrainComponent.nodesContainer = editorTerrain.transform;

    GameObject rope = prefabs.Editor_Rope = Prefab("EditorRope", root);
    // The rope is put on the layer named "UI".
    rope.layer = LayerMask.NameToLayer("UI");
    RopeEditorConnector connector = Add<RopeEditorConnector>(rope);
    connector.type = EDITOR_COMPONENT_TYPE.ROPE;
    connector.lineRenderer = Add<LineRenderer>(rope);
    connector.rope = new Material { name = "rope" };
    connector.wire = new Material { name = "wire" };
    // The grab collider is a 0.3 trigger on its own child.
    Box(Make("Collider", rope), 0.3f, 0.3f, true);
    // The tail sits at x -1 and the tip at x 1, one unit either side of the rope's centre.
    connector.tail = RopeEnd(rope, "Tail", -1f);
    connector.tip = RopeEnd(rope, "Tip", 1f);

    // Map buttons of the three views
    editorPrefabs["BALLOON"] = prefabs.Editor_Balloon;
    // These keys serve the Terrain and Rope instantiator buttons.
    editorPrefabs["TERRAIN"] = prefabs.Editor_Terrain;
    editorPrefabs["ROPE"] = prefabs.Editor_Rope;
    buttons.game = MapButton(root, "GameMapButton");
    buttons.pvp = MapButton(root, "PvpMapButton");
    // Only the PvP button gets the hidden "Check" child, at its upper right.
    Inactive(Make("Check", buttons.pvp, 0.5f, 0.5f));
    buttons.own = MapButton(root, "OwnCircusMapButton", true);
    return buttons;
  }

  static GameObject VisualTerrain(GameObject root, string name, bool edit)
  {
    GameObject t = Prefab(name, root);
    Add<Ferr2DT_PathTerrain>(t);
    Add<Ferr2D_Path>(t);
    GameObject body = Make("TerrainCollider", t, 0f, 0f, -2f);  // behind the terrain's nodes: the input takes the highest z
    // The Ground tag is on the collider child, not on the terrain root.
    body.tag = "Ground";
    Add<PolygonCollider2D>(body);
    Art(body);
    // The play version stops here with two TerrainDecorable decorations and no editor parts.
    if (!edit) { Decorations<TerrainDecorable>(body, 2); return t; }
    Decorations<TerrainEditorDecorable>(body, 2);
    Add<EditorComponent>(t).interactableType = INTERACTABLE_TYPE.TERRAIN;  // what the hook reads and sends Destroy to
    // The default path is an 8 by 2 rectangle centred on the terrain.
    t.GetComponent<Ferr2D_Path>().pathVerts = new List<Vector2> { new Vector2(-4f, -1f), new Vector2(4f, -1f), new Vector2(4f, 1f), new Vector2(-4f, 1f) };
    Add<EditorPositionValidatorSolid>(body);
    // Glue can snap onto the edited terrain.
    Add<EditorSnapTo>(body).snappables.Add(INTERACTABLE_TYPE.GLUE);
    return t;
  }

  static GameObject Effect(GameObject root, string name)
  {
    GameObject e = Prefab(name, root);
    // Each effect runs for 1 second and destroys itself.
    Add<ParticleSystem>(e).duration = 1f;
    SelfDestroy d = Add<SelfDestroy>(e);
    d.selfDestroy = true;
    return e;
  }

  static GameObject PlayInteractable(GameObject root, INTERACTABLE_TYPE type)
  {
    GameObject g = Prefab(type.ToString(), root);
    Art(g);
    Add<Interactable>(g);
    // Only weights and crates are dynamic and fall. Every other type is kinematic.
    Rigidbody2D rb = Body(g, type == INTERACTABLE_TYPE.WEIGHT || type == INTERACTABLE_TYPE.CRATE ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic);
    if (type == INTERACTABLE_TYPE.CAGE)
    {
      PolygonCollider2D bars = Add<PolygonCollider2D>(g); // bars round an open middle that holds a balloon
      // Path 0 is the outer 3 by 3 square and path 1 the inner 2.4 by 2.4 square, which leaves a
      // ring 0.3 thick.
      bars.SetPath(0, new[] { new Vector2(-1.5f, -1.5f), new Vector2(1.5f, -1.5f), new Vector2(1.5f, 1.5f), new Vector2(-1.5f, 1.5f) });
      bars.SetPath(1, new[] { new Vector2(-1.2f, -1.2f), new Vector2(1.2f, -1.2f), new Vector2(1.2f, 1.2f), new Vector2(-1.2f, 1.2f) });
      Cage cage = Add<Cage>(g);
      // The closed sprite is both shown at start and kept as the cage's closed state.
      cage.close = g.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "cage_closed" };
      cage.open = new Sprite { name = "cage_open" };
      ActuatorCage actuator = Add<ActuatorCage>(g);
      actuator.light = Art(Make("Light", g));
      actuator.effect = Inactive(Make("Spark", g));
    }
    else Box(g, 1f, 1f, type == INTERACTABLE_TYPE.WATER || type == INTERACTABLE_TYPE.PUSHER_WIND || type == INTERACTABLE_TYPE.GLUE || type == INTERACTABLE_TYPE.RING);
    InteractableDecorable decorable = Decorations<InteractableDecorable>(g, DecorationCount(type));
    // The ring keeps the decorable, which has two decorations by DecorationCount.
    if (type == INTERACTABLE_TYPE.RING) Add<Ring>(g).selfDecorable = decorable;
    if (type == INTERACTABLE_TYPE.CRATE)
    {
      Add<Conductor>(g).effect = Inactive(Make("Spark", g));
      // Crates get a hidden spark and the states WOOD and METAL.
      Add<FSMCrate>(g).states.AddRange(new[] { "WOOD", "METAL" });
    }
    if (type == INTERACTABLE_TYPE.PLUG)
    {
      // The played plug is tagged Conductor and gets a hidden spark.
      g.tag = "Conductor";
      Add<Plug>(g).effect = Inactive(Make("Spark", g));
    }
    if (type == INTERACTABLE_TYPE.GLUE) Add<Glue>(g);
    // Kill switches and explosives carry the BalloonDestroyer tag.
    if (type == INTERACTABLE_TYPE.KILLSWITCH || type == INTERACTABLE_TYPE.EXPLOSIVE) g.tag = "BalloonDestroyer";
    return g;
  }

  static GameObject EditorInteractable(GameObject root, INTERACTABLE_TYPE type, GameObject gizmo)
  {
    GameObject g = Prefab("Editor" + type, root);
    Art(g);
    g.tag = type == INTERACTABLE_TYPE.PLUG || type == INTERACTABLE_TYPE.CAGE ? "Conductor" : Interactable.NameFromType(type);  // the parts that carry current
    // Every editor interactable is kinematic with gravity 0 and has a 1 by 1 trigger. The cage
    // resizes its trigger below.
    Body(g, RigidbodyType2D.Kinematic, 0f);
    Box(g, 1f, 1f, true);
    // The cast needs the as result from Decorations to be non-null.
    EditorDecorable decorable = (EditorDecorable)Decorations<EditorDecorable>(g, DecorationCount(type));
    EditorComponent component;
    switch (type)
    {
      case INTERACTABLE_TYPE.CRATE:
        // The crate is dragged as a rigidbody, snaps to glue, and starts in the WOOD state.
        Add<EditorDraggableRigidbody>(g);
        Add<EditorSnapTo>(g).snappables.Add(INTERACTABLE_TYPE.GLUE);
        EditorFSMCrate fsm = Add<EditorFSMCrate>(g);
        fsm.states.AddRange(new[] { "WOOD", "METAL" });
        fsm.currentState = "WOOD";
        component = Add<EditorComponentCrate>(g);
        break;
      case INTERACTABLE_TYPE.GLUE:
      case INTERACTABLE_TYPE.PLUG:
        // Glue and plug share the dragging and snapping. Only the component class differs.
        Add<EditorDraggableRigidbody>(g);
        Add<EditorSnappable>(g);
        component = type == INTERACTABLE_TYPE.GLUE ? (EditorComponent)Add<EditorComponentGlue>(g) : Add<EditorComponentPlug>(g);
        break;
      case INTERACTABLE_TYPE.RING:
        Add<EditorDraggableTransform>(g);
        EditorComponentRing ring = Add<EditorComponentRing>(g);
        ring.selfDecorable = decorable;
        GameObject ringEffects = Make("Effects", g);
        // The ring gets one hidden effect object per decoration.
        for (int i = 0; i < decorable.decorations.Count; i++) Inactive(Make("Effect" + i, ringEffects));
        ring.effectsContainer = ringEffects.transform;
        component = ring;
        break;
      case INTERACTABLE_TYPE.WATER:
      case INTERACTABLE_TYPE.WATER_POOL:
        Add<RavingBots.Water2D.Water2DMaterialScaler>(Make("WaterSurface", g));
        // The last child is the WaterSurface just made, and this moves it to index 0, in front of
        // the decorations. Anchors, added later, come after it.
        g.transform.GetChild(g.transform.childCount - 1).SetAsFirstSibling();
        Add<EditorDraggableTransform>(g);
        EditorComponentWater water = Add<EditorComponentWater>(g);
        water.bubblesContainer = Make("Bubbles", g).transform;
        component = water;
        break;
      case INTERACTABLE_TYPE.CAGE:
        EditorPositionValidatorContainer container = Add<EditorPositionValidatorContainer>(g);
        // The cage's trigger is resized to 3 by 3, and its content area of 2.4 by 2.4 matches the
        // played cage's inner path.
        g.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);  // the played cage's size, round a balloon
        container.cageContentArea = Box(Make("CageContent", g), 2.4f, 2.4f, true);
        // The cage root has no draggable of its own. The handle child moves the whole cage.
        Add<EditorDraggableTransform>(Make("CageHandle", g)).moveTransform = g.transform;
        component = Add<EditorComponentCage>(g);
        break;
      default:
        Add<EditorDraggableTransform>(g);
        component = Add<EditorComponent>(g);
        break;
    }
    // Glue and plug get the overlap validator, the cage gets neither (it has its container
    // validator), and all other types get the solid one.
    if (type == INTERACTABLE_TYPE.GLUE || type == INTERACTABLE_TYPE.PLUG) Add<EditorPositionValidatorOverlap>(g);
    else if (type != INTERACTABLE_TYPE.CAGE) Add<EditorPositionValidatorSolid>(g);
    // The EDITOR_COMPONENT_TYPE is set the same for every case of the switch.
    component.type = EDITOR_COMPONENT_TYPE.INTERACTABLE;
    component.interactableType = type;
    // Each editor interactable shares the one gizmo template.
    Add<EditorRotationComponent>(g).rotationPrefab = gizmo;
    Anchors(g);
    return g;
  }

  // A ring has two decorations: fire and electricity.
  static int DecorationCount(INTERACTABLE_TYPE type) { return type == INTERACTABLE_TYPE.RING ? 2 : 3; }

  // Where a rope end can be anchored on an editor object.
  static void Anchors(GameObject g)
  {
    EditorAnchorableComponent anchorable = Add<EditorAnchorableComponent>(g);
    GameObject points = Make("AnchorPoints", g);
    // A single anchor point, a 0.2 trigger half a unit below the object's centre.
    Circle(Make("Anchor", points, 0f, -0.5f), 0.2f, true);
    anchorable.anchorPointsContainer = points.transform;
  }

  static RopeNodesEditor RopeEnd(GameObject rope, string name, float x)
  {
    GameObject end = Make(name, rope, x, 0f);
    // Each rope end is a 0.3 trigger with its own node editor.
    Circle(end, 0.3f, true);
    return Add<RopeNodesEditor>(end);
  }

  static GameObject MapButton(GameObject root, string name, bool ownCircus = false)
  {
    GameObject b = Prefab(name, root);
    // The map button is a 1.5 by 1.5 sprite with a matching trigger.
    Art(b, 1.5f, 1.5f);
    Box(b, 1.5f, 1.5f, true);
    MapButtons button = ownCircus ? Add<OwnCircusButton>(b) : Add<MapButtons>(b);
    button.onClick = Calls();
    button.mapLabel = Text("Label", b);
    // Plain map buttons stop here. Only own-circus buttons get the generator and controller.
    if (!ownCircus) return b;
    // The ticket machine is the generator on the same object.
    CurrencyGenerator generator = Add<CurrencyGenerator>(b);
    ((OwnCircusButton)button).ticketMachine = generator;
    OwnCircusController controller = Add<OwnCircusController>(b);
    controller.onlineColor = Color.green;
    controller.offlineColor = Color.red;
    // The locked panel starts hidden, showing experience on the left and price on the right.
    controller.lockedPanel = Inactive(Make("LockedPanel", b));
    controller.experienceLabel = Text("ExperienceLabel", controller.lockedPanel, "", -0.5f, 0f);
    controller.priceLabel = Text("PriceLabel", controller.lockedPanel, "", 0.5f, 0f);
    // The indicator sits one unit above the button, with its 0.2 light to the left of its label.
    controller.indicatorContainer = Make("Indicator", b, 0f, 1f);
    controller.indicatorLabel = Text("IndicatorLabel", controller.indicatorContainer);
    controller.indicator = Art(Make("IndicatorLight", controller.indicatorContainer, -0.5f, 0f), 0.2f, 0.2f);
    // The promoted mark starts hidden at the button's upper right.
    controller.promotedIndicator = Inactive(Make("Promoted", b, 0.7f, 0.7f));
    return b;
  }
}
