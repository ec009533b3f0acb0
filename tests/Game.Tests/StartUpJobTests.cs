/*
 * Runs the start-up of the circus scene against a local server folder, covering levels published
 * by a Developer sign-in, an unavailable-server switch, a Google Play sign-in, a local HTTP
 * listener for the connectivity watchdog, localization lookups and analytics events. Publish signs
 * in as Developer, uploads or updates a level, resets the engine and sets the player name back to
 * Ann, so a StartGame that follows runs as Ann. StartGame opens the scene, runs the given seconds
 * of game time and returns the scene's ServiceLayer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 1 (second run, unavailable server, LINKED sign-in), 2 (watchdog), 16 (localization), 17 (analytics).
public class StartUpJobTests : TestWorld
{
  /// <summary>
  /// Two tests expect this text in the no-connection label.
  /// </summary>
  const string NoConnection = "No connection. Check your internet connection and try again.";

  // A campaign level put on (or changed on) the server by a developer through the game's upload protocol:
  // a balloon over the cannon, which shoots straight up with the given force.
  static LevelData Publish(string name, string date, LevelData level = null, float shot = 0f)
  {
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Developer");
    new GameSparkAuthentication().AuthorizeDevice("Developer");
    EngineLoop.Run(0.5f);
    LevelUploadProtocol upload = new LevelUploadProtocol();
    upload.Init("GAME");
    // A level passed in keeps its identifier and is sent as an update; without one, a new level is
    // built and uploaded.
    bool isNew = level == null;
    if (isNew)
    {
      level = new LevelData();
      level.balloonsData.Add(new BalloonData());
      // The level has one balloon two units above the cannon. shot is the cannon's upward force
      // and defaults to 0, which is the level the analytics test loses.
      level.balloonsData[0].positionData.Y = 2f;
      level.cannonData.shotForceData.Y = shot;
    }
    level.informationData.name = name;
    level.informationData.modificationDate = date;
    if (isNew)
      upload.UploadLevelData(level);
    else
      upload.UpdateLevelData(level);
    // One second of frames lets the upload go through before the engine is reset.
    EngineLoop.Run(1f);
    EngineLoop.Reset();
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Ann");
    return level;
  }

  static ServiceLayer StartGame(float seconds = 3f)
  {
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(seconds);
    return Object.FindObjectOfType<ServiceLayer>();
  }

  static int MapButtons() { return Object.FindObjectOfType<GameLevelsOnMapSelectionView>().buttons.Count; }

  [Fact]
  public void SecondRunKeepsThePlayerAndDownloadsOnlyTheChangedLevel()
  {
    // Both levels share one modification date, and only Second's date changes later.
    Publish("First", "2020/01/01 10:00:00");
    LevelData second = Publish("Second", "2020/01/01 10:00:00");
    ServiceLayer services = StartGame();
    string userId = services.playerData.userId;
    Assert.NotEqual("", userId);
    Assert.Equal(2, MapButtons());

    Publish("Second, changed", "2020/02/01 10:00:00", second);
    // The scene is loaded without an engine reset or a folder change, so this is the same device
    // and the same player id.
    SceneBuilder.Load(SceneBuilder.Circus);
    services = Object.FindObjectOfType<ServiceLayer>();
    Assert.Equal(userId, services.playerData.userId);
    List<string> downloaded = new List<string>();
    // The handler is subscribed before frames run, so the download made by this start is caught.
    services.infrastructure.OnGameLevelsDownloaded += levels => downloaded.AddRange(levels.Select(l => l.identifier));
    EngineLoop.Run(3f);

    // Only the level whose modification date changed is downloaded again, with its new name, and
    // the map still has two buttons.
    Assert.Equal(new[] { second.identifier }, downloaded);
    Assert.Equal(userId, services.playerData.userId);
    Assert.Equal("Second, changed", services.gameLevelsInterface.LevelData(second.identifier).informationData.name);
    Assert.Equal(2, MapButtons());
    Assert.False(services.infrastructure.connectivityMonitor.onlineMonitorWaitingScreen.gameObject.activeSelf);
  }

  [Fact]
  public void UnavailableServerShowsNoConnectionAfterTheTimeOutAndIsRetried()
  {
    Environment.SetEnvironmentVariable("GAME_SERVER_UNAVAILABLE", "1");
    // At 4.5 seconds the waiting indicator still shows; by 6 seconds the timeout has passed and
    // the no-connection text replaces it.
    ServiceLayer services = StartGame(4.5f);
    OnlineMonitorWaitingScreen screen = services.infrastructure.connectivityMonitor.onlineMonitorWaitingScreen;
    Assert.True(screen.waitingIndicator.activeInHierarchy);
    Assert.False(screen.noConnectionLabel.gameObject.activeInHierarchy);

    EngineLoop.Run(1.5f);
    Assert.False(screen.waitingIndicator.activeInHierarchy);
    Assert.True(screen.noConnectionLabel.gameObject.activeInHierarchy);
    Assert.Equal(NoConnection, screen.noConnectionLabel.text);

    // Clearing the switch lets a retry connect within the next three seconds.
    Environment.SetEnvironmentVariable("GAME_SERVER_UNAVAILABLE", null);
    EngineLoop.Run(3f);
    Assert.True(services.infrastructure.authorizationProtocolCoordinator.isConnected);
    Assert.NotEqual("", services.playerData.userId);
  }

  [Fact]
  public void LinkedPlayerSignsInThroughGooglePlayAndIsWelcomed()
  {
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Ann");
    StartGame();
    Assert.True(Program.Click("SocialLinkButton"));
    Assert.True(Program.Click("AcceptButton"));  // links and reloads the scene
    EngineLoop.Run(3f);
    ServiceLayer services = Object.FindObjectOfType<ServiceLayer>();

    Assert.Equal("Welcome, Ann!", MainReferences.PresentationLayer.toast.label.text);
    Assert.True(services.infrastructure.authorizationProtocolCoordinator.isConnected);
    Assert.Equal("Ann", services.GetPlayerName());
    // The server's JSON file records the Google id, which here is the player name.
    Assert.Contains("\"googleId\": \"Ann\"", File.ReadAllText(Path.Combine(serverFolder, "server.json")));
    Assert.False(services.infrastructure.connectivityMonitor.onlineMonitorWaitingScreen.gameObject.activeSelf);
  }

  static void RunInRealTimeUntil(Func<bool> done)
  {
    // Frames run against the wall clock, with a 1 ms sleep each, so HTTP replies from other
    // threads can arrive. It gives up after 20 real seconds and then asserts the condition.
    Stopwatch clock = Stopwatch.StartNew();
    while (!done() && clock.Elapsed.TotalSeconds < 20)
    {
      EngineLoop.Frame();
      Thread.Sleep(1);
    }
    Assert.True(done());
  }

  [Fact]
  public void WatchdogChecksEveryTenSecondsAndFailsAfterFourErrorsInARow()
  {
    // Binding port 0 makes the system pick a free port, and the probe is stopped so the
    // HttpListener can take that port.
    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    HttpListener server = new HttpListener();
    server.Prefixes.Add("http://127.0.0.1:" + port + "/");
    server.Start();
    int requests = 0;
    // Its own thread, and pool threads ready at once: the test itself holds a pool thread, and the game's requests need others.
    ThreadPool.SetMinThreads(16, 16);
    new Thread(() => {
      try
      {
        while (true)
        {
          // GetContext blocks until a request arrives; after server.Stop it throws, which ends
          // this thread.
          HttpListenerContext context = server.GetContext();
          Interlocked.Increment(ref requests);
          context.Response.KeepAlive = false;  // a new connection each check: no request resent on a closed one
          context.Response.Close();
        }
      }
      catch (Exception) { }
    }) { IsBackground = true }.Start();
    // The watchdog's address points at this listener instead of the unreachable default.
    Environment.SetEnvironmentVariable("GAME_WWW_BASE", "http://127.0.0.1:" + port);

    SceneBuilder.Load(SceneBuilder.Circus);
    ConnectivityMonitor monitor = Object.FindObjectOfType<ConnectivityMonitor>();
    List<float> stable = new List<float>();
    float failedAt = -1f;
    monitor.onConnectionStableLoop += () => stable.Add(Time.time);
    monitor.onConnectionFailed += () => failedAt = Time.time;
    RunInRealTimeUntil(() => stable.Count == 2);
    Assert.InRange(stable[1] - stable[0], 10f, 13f); // game time also runs while the local answer is on its way
    Assert.False(monitor.onlineMonitorWaitingScreen.gameObject.activeSelf);

    server.Stop();
    RunInRealTimeUntil(() => failedAt >= 0f);
    // After the server stops, four failed checks ten seconds apart give about 40 seconds until
    // onConnectionFailed. The request count stays at the two answered checks.
    Assert.InRange(failedAt - stable[1], 40f, 46f);
    Assert.Equal(2, requests);
    Assert.Equal(NoConnection, monitor.onlineMonitorWaitingScreen.noConnectionLabel.text);
    Assert.True(monitor.onlineMonitorWaitingScreen.noConnectionLabel.gameObject.activeInHierarchy);
  }

  [Fact]
  public void LabelsUseTheSavedLanguageAndLogMissingKeysAndLanguages()
  {
    List<string> log = new List<string>();
    Application.LogCallback keep = (message, stack, type) => log.Add(type + ": " + message);
    Application.logMessageReceived += keep;
    try
    {
      StartGame(0.1f);
      // The language saved on the first start is English, and GetLabelWithInsertion puts "Ann"
      // into the welcome text.
      Assert.Equal("English", PlayerPrefs.GetString("language"));
      Assert.Equal("Welcome, Ann!", LabelLocalizationManager.GetLabelWithInsertion("welcome", "Ann"));
      // A missing key gives an empty string and a Log-level message.
      Assert.Equal("", LabelLocalizationManager.GetLabel("no_such_key"));
      Assert.Contains("Log: The specified string does not exist: no_such_key", log);

      // An unknown saved language makes lookups return empty and logs an Error.
      PlayerPrefs.SetString("language", "Klingon");
      Assert.Equal("", LabelLocalizationManager.GetLabel("welcome"));
      Assert.Contains("Error: The specified language does not exist: Klingon", log);
    }
    finally
    {
      // The handler is removed so messages from later tests do not reach this list.
      Application.logMessageReceived -= keep;
    }
  }

  [Fact]
  public void PlayingALevelSendsMissionEventsAndQuitEndsTheApplication()
  {
    // With a shot of 45 the first level is won, and the second, with no force, is lost.
    LevelData won = Publish("First", "2020/01/01 10:00:00", shot: 45f);
    LevelData lost = Publish("Second", "2020/01/01 10:00:00");
    ServiceLayer services = StartGame();
    PresentationLayer game = MainReferences.PresentationLayer;
    foreach (int circus in new[] { 0, 1 })
    {
      // Each circus is opened by tapping its map button at its world position, and dialogs are
      // tapped away before the shot.
      Vector3 button = Object.FindObjectOfType<GameLevelsOnMapSelectionView>().buttons[circus].transform.position;
      Assert.True(Program.Tap(button.x, button.y));
      while (game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);
      Program.Tap(0f, 0f);                      // the shot pops the first balloon; the second, with no force, escapes
      Assert.True(RunUntil(() => game.result.gameObject.activeInHierarchy));
      Program.Click("MapButton");
    }

    List<DeltaDNA.GameEvent> events = DeltaDNA.DDNA.Instance.recordedEvents;
    // Each mission sends a start event followed by a completed or failed one, and each carries the
    // level identifier under missionName.
    Assert.Equal(new[] { "missionStarted", "missionCompleted", "missionStarted", "missionFailed" }, events.Select(e => e.name));
    Assert.Equal(new[] { won.identifier, won.identifier, lost.identifier, lost.identifier }, events.Select(e => e.parameters["missionName"]));

    bool ended = false;
    services.infrastructure.applicationLifecycle.OnApplicationEnd += () => ended = true;
    // Quitting the engine raises OnApplicationEnd.
    EngineLoop.Quit();
    Assert.True(ended);
  }
}
