/*
 * Runs the campaign through the game's own code. StartGame uploads LevelData built by Level or
 * SecondLevel through LevelUploadProtocol as an authorized designer, resets the engine loop and
 * opens the circus scene. From there each test taps, drags and clicks through Program and advances
 * simulated time with EngineLoop.Run or RunUntil. The map's buttons, the current mode, sprites and
 * the result panels are read back through MainReferences to check what a player would see. Saved
 * results are checked in the live player data, through a fresh PlayerDataArchive and in the server
 * folder's JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The campaign as a player meets it: the map of GAME levels, playing one, the result screen, dialogs, pop-ups and modes.
public class CampaignJobTests : TestWorld
{
  // A chapter 1 level: the cannon shoots straight up under (-6, y); a ground terrain and a gear beside.
  static LevelData Level(int number, params float[] balloonXY)
  {
    LevelData level = new LevelData();
    level.informationData.chapter = 1;
    level.informationData.number = number;
    level.informationData.creatorName = "Circus";
    level.informationData.modificationDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
    // Thresholds of 0, 1 and 100 with one optimal shot: a first-shot win scores 1, which meets
    // twoStars but not threeStars.
    level.informationData.scoreData = new ScoreData { oneStar = 0, twoStars = 1, threeStars = 100, optimalBallShots = 1, optimalCompletionTime = 5 };
    level.cannonData.identifier = "CANNON";
    level.cannonData.positionData = new PositionData(new Vector3(-6f, -3f, 0f));
    level.cannonData.shotForceData = new ShotForceData { X = 0f, Y = 45f };
    level.kickerData.identifier = "KICKER";
    level.kickerData.positionData = new PositionData(new Vector3(5f, -3f, 0f));
    // balloonXY is read in pairs. Level(2, -6f, -1f, 4f, -2f) adds BALLOON_0 at (-6, -1) and
    // BALLOON_2 at (4, -2), each named by the index of its x. An odd count makes balloonXY[i + 1]
    // throw IndexOutOfRangeException, and passing no values gives a level with no balloons.
    for (int i = 0; i < balloonXY.Length; i += 2)
      level.balloonsData.Add(new BalloonData { identifier = "BALLOON_" + i, positionData = new PositionData(new Vector3(balloonXY[i], balloonXY[i + 1], 0f)) });
    TerrainData ground = new TerrainData { identifier = "GROUND", positionData = new PositionData(new Vector3(0f, -4.5f, 0f)) };
    ground.scaleData.X = ground.scaleData.Y = 1f;
    // The four vertices make a 16 by 1 rectangle, x -8 to 8 and y -4 to -5, just below the cannon
    // and kicker at y -3.
    ground.vertices = VerticesData.VerticesFromList(new List<Vector2> { new Vector2(-8f, -4f), new Vector2(8f, -4f), new Vector2(8f, -5f), new Vector2(-8f, -5f) });
    level.terrainData.Add(ground);
    level.interactablesData.Add(new InteractableData { identifier = "GEAR", type = "GEAR", positionData = new PositionData(new Vector3(4f, -3f, 0f)) });
    return level;
  }

  // The second: one balloon over the cannon, one rising into a killswitch.
  static LevelData SecondLevel()
  {
    LevelData level = Level(2, -6f, -1f, 4f, -2f);
    level.interactablesData.Add(new InteractableData { identifier = "KILLSWITCH", type = "KILLSWITCH", positionData = new PositionData(new Vector3(4f, 0.5f, 0f)) });
    return level;
  }

  // The levels go in through the game's own GAME upload; then the circus starts as the start program opens it.
  void StartGame(params LevelData[] levels)
  {
    // Each Run gives the game half a second of frames, so the authorization and every upload can
    // finish before the next step starts.
    new GameSparkAuthentication().AuthorizeDevice("Designer");
    EngineLoop.Run(0.5f);
    LevelUploadProtocol upload = new LevelUploadProtocol();
    upload.Init("GAME");
    foreach (LevelData level in levels)
    {
      upload.UploadLevelData(level);
      EngineLoop.Run(0.5f);
    }
    EngineLoop.Reset();
    // Opening comes after Reset, so the circus scene starts on an emptied engine loop rather than
    // on top of the upload frames; Run(3f) then gives it time to build the map.
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
  }

  static PresentationLayer Game { get { return MainReferences.PresentationLayer; } }
  static GameModeSelector.MODE Mode { get { return MainReferences.GameModeSelector.currentMode; } }
  static string Sprite(Component c) { return c.GetComponent<SpriteRenderer>().sprite.name; }
  /// <summary>
  /// The cast throws InvalidCastException if the presentation layer's level selection is any other
  /// view type.
  /// </summary>
  static List<MapButtons> Buttons { get { return ((GameLevelsOnMapSelectionView)Game.gameLevelselection).buttons; } }

  // Taps the first circus on the map, taps through its story dialog and taps to play; the first shot pops what is above the cannon.
  static void PlayFirstLevel()
  {
    Program.Tap(-6f, 2f);
    while (Game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);
    Program.Tap(0f, 0f);
    // The result of this 2-second wait is not asserted here, so a level that is not won only shows
    // up when the callers' later checks fail.
    RunUntil(() => Game.result.gameObject.activeInHierarchy, 2f);
  }

  [Fact]
  public void MapStartsOnlyAvailableCircusesAndDragsToTheNextSection()
  {
    StartGame(Level(1, -6f, -1f), SecondLevel());
    // Two uploaded levels give two map buttons; only the first is open before anything is
    // completed.
    Assert.Equal(2, Buttons.Count);
    Assert.Equal(new[] { "availableCircus", "lockedCircus" }, new[] { Sprite(Buttons[0]), Sprite(Buttons[1]) });

    // A right-to-left drag across the screen moves from the campaign to the PvP section, and the
    // reverse drag comes back.
    Program.Drag(6f, 0f, -6f, 0f);
    EngineLoop.Run(1f);
    Assert.Equal("PvpMap", MapScroller.ActiveMap.name);
    Transform campaign = GameObject.Find("CampaignMap").transform;
    Assert.InRange(GameObject.Find("CampaignMapTransitionDetectors/Left").transform.position.x - campaign.position.x, -3f, 3f);  // its detectors go along (a frame's step behind at most)
    Assert.Equal(LabelLocalizationManager.GetLabel("map_pvp"), Game.toast.label.text);
    Program.Drag(-6f, 0f, 6f, 0f);
    EngineLoop.Run(1f);
    Assert.Equal("CampaignMap", MapScroller.ActiveMap.name);
    Program.Drag(0f, 0f, 0f, -2f);
    Program.Drag(0f, 0f, 0f, -2f);  // a second move while the map slides back: the arrows below still move it
    EngineLoop.Run(1f);
    // y is recorded before the fling. The swipe feeds screen points made from world y 1 down to
    // -1, one frame each, and the map must not end higher than it started.
    float y = campaign.position.y;
    foreach (var (phase, fingerY) in new[] { (TouchPhase.Began, 1f), (TouchPhase.Moved, 0.5f), (TouchPhase.Moved, 0f), (TouchPhase.Ended, -1f) })
    {
      Input.Feed(Camera.main.WorldToScreenPoint(new Vector3(0f, fingerY, 0f)), phase);  // a fast swipe down, the finger lifted past its last move
      EngineLoop.Frame();
    }
    EngineLoop.Run(2.5f);
    Assert.True(campaign.position.y <= y, "flung up to " + campaign.position.y);
    // LeftArrow goes from the campaign to the own circuses, then RightArrow returns to the
    // campaign.
    foreach (var (arrow, section) in new[] { ("LeftArrow", "OwnCircusesMap"), ("RightArrow", "CampaignMap") })
    {
      Program.Click(arrow);
      EngineLoop.Run(1f);
      Program.Tap(0f, 0f);  // a tap that stays on the map keeps it on the section the arrow moved to
      EngineLoop.Run(1f);
      Assert.Equal(section, MapScroller.ActiveMap.name);
    }

    // (-3, 2) is the locked second circus: Click returns false for "Circus 1" and the mode stays
    // on the map.
    Program.Tap(-3f, 2f);
    Assert.False(Program.Click("Circus 1"));
    Assert.Equal(GameModeSelector.MODE.MAP_LEVEL_SELECTION, Mode);
    // Tapping the open first circus enters play mode with the level that its button names.
    Program.Tap(-6f, 2f);
    Assert.Equal(GameModeSelector.MODE.PLAY, Mode);
    Assert.Equal(Buttons[0].levelToLoad, Game.player.levelData.identifier);
  }

  [Fact]
  public void FirstLevelTellsItsStoryThenIsWonWithScoreStarsAndSavedResult()
  {
    StartGame(Level(1, -6f, -1f), SecondLevel());
    Program.Tap(-6f, 2f);
    // The story dialog advances one label per tap, 0_0 then 0_1.
    Assert.Equal(LabelLocalizationManager.GetDialogLabel("story_dialog_0_0"), Game.dialogSystem.dialogLabel.text);
    Program.Tap(0f, 0f);
    Assert.Equal(LabelLocalizationManager.GetDialogLabel("story_dialog_0_1"), Game.dialogSystem.dialogLabel.text);
    // While the story is talking, the level is already built with its one balloon and the gear,
    // but it is not initialized until the tap to play.
    Assert.Equal(1, Game.player.balloonsContainer.childCount);
    Assert.Equal(1, Game.player.interactablesContainer.childCount);
    Assert.False(Game.player.initialized);
    while (Game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);

    Program.Tap(0f, 0f);
    Assert.True(Game.player.initialized);
    Assert.True(RunUntil(() => Game.result.gameObject.activeInHierarchy));

    // One shot: the ball fired straight up from (-6, -3) pops the balloon at (-6, -1).
    Assert.Equal(1, Game.player.cannon.ballCounter);
    Assert.Equal(GameModeSelector.MODE.RESULT, Mode);
    Assert.True(Game.result.successPanel.activeInHierarchy);
    int score = (int)Game.services.scoreCalculator.score;
    Assert.Equal(1, score);
    // Score 1 meets twoStars 1 but not threeStars 100, so two slots show star and the third shows
    // emptyStar.
    Assert.Equal(new[] { "star", "star", "emptyStar" }, new[] { Sprite(Game.result.starsToggle.slot1), Sprite(Game.result.starsToggle.slot2), Sprite(Game.result.starsToggle.slot3) });
    // A new PlayerDataArchive reads what was written to disk, so the result must have been saved
    // and not only held in memory.
    LevelResult saved = new PlayerDataArchive().Load().levelStatistics.Result(Buttons[0].levelToLoad);
    Assert.True(saved.isCompleted);
    Assert.Equal(score, saved.score);
    Assert.Contains(Buttons[0].levelToLoad, File.ReadAllText(Path.Combine(serverFolder, "server.json")));
    // Experience equals exactly one success step, so the win added it once.
    Assert.Equal(Code91Parameters.EXPERIENCE_STEP_WHEN_SUCCESS, Game.services.playerData.progression.experiencePoints);
  }

  [Fact]
  public void ResultScreenGoesToTheNextLevelRestartsAndBackToTheMapWithTheNextUnlocked()
  {
    StartGame(Level(1, -6f, -1f), SecondLevel());
    PlayFirstLevel();

    Program.Click("NextLevelButton");
    Assert.Equal(GameModeSelector.MODE.PLAY, Mode);
    Assert.Equal(Buttons[1].levelToLoad, Game.player.levelData.identifier);
    // The second level opens straight into play with no story dialog. Its one ground gives one
    // PolygonCollider2D, counting inactive ones because of the true argument.
    Assert.Equal(2, Game.player.balloonsContainer.childCount);
    Assert.Single(Game.player.terrainsContainer.GetComponentsInChildren<PolygonCollider2D>(true));
    Assert.False(Game.dialogSystem.isDialogActive);
    EngineLoop.Run(3f);
    Program.Tap(0f, 0f);
    Assert.True(RunUntil(() => Game.result.gameObject.activeInHierarchy));
    Assert.True(Game.services.playerData.levelStatistics.Result(Buttons[1].levelToLoad).score >= 3);  // its own time, not the first level's score
    Assert.True(RunUntil(() => GameObject.Find("RestartLevelButton") != null, 0.2f));  // its enabler shows it a frame after the panel

    Assert.True(Program.Click("RestartLevelButton"));
    // Restart reloads the same level uninitialized, waiting for a tap to play.
    Assert.Equal(GameModeSelector.MODE.PLAY, Mode);
    Assert.Equal(Buttons[1].levelToLoad, Game.player.levelData.identifier);
    Assert.False(Game.player.initialized);
    Program.Tap(0f, 0f);
    Program.Click("MapButton");  // the level left stops behind the map
    EngineLoop.Run(3f);
    Assert.Equal(GameModeSelector.MODE.MAP_LEVEL_SELECTION, Mode);
    // With both levels won, both map buttons show the completed sprite.
    Assert.Equal(new[] { "completedCircus", "completedCircus" }, new[] { Sprite(Buttons[0]), Sprite(Buttons[1]) });
    // Tapping the second circus, which is now open, shows its tap-to-play label.
    Program.Tap(-3f, 2f);
    Assert.NotNull(GameObject.Find("TapToPlayLabel"));
  }

  [Fact]
  public void EscapingBalloonGetsTheIndicatorThenLosesWithItsToast()
  {
    // The balloon at x 2 is away from the cannon's straight-up shot at x -6, so it is missed and
    // rises away.
    StartGame(Level(1, 2f, -1f));
    Program.Tap(-6f, 2f);
    while (Game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);
    Program.Tap(0f, 0f);
    // The chaser indicator appears while the level is still in play mode, before the loss.
    Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BalloonChaser>() != null));
    Assert.Equal(GameModeSelector.MODE.PLAY, Mode);
    Assert.True(RunUntil(() => Game.result.gameObject.activeInHierarchy));

    Assert.True(Game.result.failurePanel.activeInHierarchy);
    Assert.Equal(LabelLocalizationManager.GetLabel("balloon_escaped"), Game.toast.label.text);
    LevelResult result = Game.services.playerData.levelStatistics.Result(Game.player.levelData.identifier);
    Assert.False(result.isCompleted);
    // A single lost attempt counts as one trial and leaves the level not completed.
    Assert.Equal(1, result.trials);
  }

  [Theory]
  [InlineData(10, 2)]
  public void StarsFollowTheThresholdsOfTheScoreData(int score, int stars)
  {
    // With thresholds 5, 10 and 30, a score of 10 equals twoStars and gives 2, so a threshold
    // counts as met when it is reached exactly.
    Assert.Equal(stars, new ScoreData { oneStar = 5, twoStars = 10, threeStars = 30 }.StarsFromScore(score));
  }

  [Fact]
  public void ACircusIsAvailableWhenThePreviousOneIsCompleted()
  {
    StartGame(Level(1, -6f, -1f), Level(2, -6f, -1f), Level(3, -6f, -1f));
    // A completed result is added for the second level and Refresh redraws the map without
    // playing. The third circus opens because the second is completed, and the first is open
    // although nothing comes before it.
    Game.services.playerData.levelStatistics.results.Add(new LevelResult(Buttons[1].levelToLoad, 5) { isCompleted = true });
    Game.gameLevelselection.Refresh();
    Assert.Equal(new[] { "availableCircus", "completedCircus", "availableCircus" }, Buttons.ConvertAll(b => Sprite(b)).ToArray());
    // The third button's collider is enabled, so it can be tapped.
    Assert.True(Buttons[2].GetComponent<Collider2D>().enabled);
  }

  [Fact]
  public void BallIsRefiredByATapOnItAndWhenItStopsMoving()
  {
    // A level with no balloons is never won, so the ball keeps being refired.
    StartGame(Level(1));
    Program.Tap(-6f, 2f);
    while (Game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);
    Program.Tap(0f, 0f);
    Transform ball = Game.player.ball.transform;
    // Waits up to 3 seconds for the ball to pass y 5 and slow below 2 upward.
    Assert.True(RunUntil(() => ball.position.y > 5f && Game.player.ball.rbd.velocity.y < 2f, 3f));
    Program.Tap(ball.position.x, ball.position.y);
    // The tap puts the ball back at the cannon's y of -3, checked to one decimal place.
    Assert.Equal(-3f, ball.position.y, 1);
    Assert.True(RunUntil(() => Game.player.cannon.ballCounter == 2, 1f));
    // The third shot may take up to 8 seconds, the time for the ball to stop moving.
    Assert.True(RunUntil(() => Game.player.cannon.ballCounter == 3, 8f));
  }

  [Fact]
  public void LevelUpAtTheParameterLevelRaisesRateUsUntilDisabled()
  {
    StartGame(Level(1, -6f, -1f));
    Code91Parameters.RATE_US_POP_UP_START_IN_LEVEL = 2;
    // One point short of a level, so the win's experience step takes the player to level 2, the
    // level the rate-us pop-up is set to start in.
    Game.services.playerData.progression.experiencePoints = Experience.POINTS_PER_LEVEL - 1;
    PlayFirstLevel();
    Assert.Equal(2, Game.services.experience.level);
    Assert.True(GameObject.Find("RateUsPopUp").activeInHierarchy);
    Program.Click("ExitButton");
    Assert.False(MainReferences.PopUpManager.hasPopUpActive);
    // Exiting the pop-up stores the Inactive status, which keeps it from coming back.
    Assert.Equal((int)RateUs.RateUsStatus.Inactive, PlayerPrefs.GetInt(PlayerPrefsStrings.RateUs));
    Program.Click("NextLevelButton");
    Assert.True(Game.player.kicker.transform.localScale.x > 1f);  // the kicker grows with the level
  }

  [Fact]
  public void FirstUseTutorialAndInstructionsShowOnlyOnce()
  {
    PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, 0);  // a player's first start
    StartGame(Level(1, -6f, -1f));
    // On a first start the tutorial dialog comes before anything else.
    Assert.Equal(LabelLocalizationManager.GetDialogLabel("tutorial_0"), Game.dialogSystem.dialogLabel.text);
    Program.Click("LeaderboardButton");  // no pop-up while the dialog talks, so nothing of it is loaded
    EngineLoop.Run(1f);
    Assert.False(MainReferences.PopUpManager.hasPopUpActive);
    // The self-name label stays empty, showing that the leaderboard was not loaded.
    Assert.Equal("", Game.services.socialWrapper.leaderboardDisplayer.selfNameTrophy.text);
    while (Game.dialogSystem.isDialogActive) Program.Tap(0f, 0f);
    // TutorialCompleted becomes 1 once the tutorial dialog has run out.
    Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsStrings.TutorialCompleted));
    Program.Tap(-6f, 2f);
    EngineLoop.Run(1.5f);
    Assert.NotNull(GameObject.Find("TapCannonHint"));
    Assert.Equal(-6f, GameObject.Find("RINGMASTER").transform.localPosition.x);  // the story's speaker comes on screen after the tutorial's

    // A second start in the same test finds TutorialCompleted at 1: no tutorial dialog opens, and
    // the cannon hint is not shown again.
    EngineLoop.Reset();
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
    Assert.False(Game.dialogSystem.isDialogActive);
    Program.Tap(-6f, 2f);
    EngineLoop.Run(1.5f);
    Assert.Null(GameObject.Find("TapCannonHint"));
  }
}
