/*
 * Ties the level editor, the level player, the level selection screens and the result screen to
 * the service layer. Start initializes the services, then wires selection, edit, delete and save
 * events and the referee's win and loss events to handlers. Choosing a level loads it into the
 * player, resets the score calculator with that level's optimal values, switches the game mode and
 * reports the start to the services. Next and restart use the levels pathkeeper's index into the
 * game level list, so they step through game levels only.
 */
using UnityEngine;

public class PresentationLayer : MonoBehaviour
{
  [Header("Functional parameters")]
  public bool openOwnCircusOnStart;

  [Header("Editor and Player")]
  public LevelEditor            editor;
  public LevelPlayer            player;


  [Header("Level views")]
  public LevelSelectionView     gameLevelselection;
  public LevelSelectionView     playerLevelSelection;
  public LevelSelectionView     pvpLevelSelection;

  [Header("External references")]
  public ServiceLayer           services;
  public LevelResultView        result;
  public ToastManager           toast;
  public NextLevelFinder        nextLevelFinder;
  public GameModeSelector       modeSelector;
  public LevelsPathkeeper       levelsPathkeeper;
  public MyCircuses             myCircuses;
  public BalloonsOutOfViewport  balloonsOutOfViewport;
  public CharactersDialogSystem dialogSystem;

  private void Start()
  {
    // Services are initialized before any subscription below. Anything they raise during Init is
    // therefore not seen by the handlers here.
    services.Init();

    editor.OnLevelSave += OnEditorSaveLevel;
    editor.OnLevelDataWithIdentifier += OnEditorRequestLevelDataWithIdentifier;

    // Replaces any inspector-assigned pathkeeper with a fresh instance.
    levelsPathkeeper = new LevelsPathkeeper();

    // The next-level finder reuses the PvP selection handler, so its identifiers are looked up in
    // the PvP level list.
    nextLevelFinder.OnNextLevelCall += OnUserSelectedPvpLevel;

    services.OnGameLevelsAdded                                  += GameLevelsUpdated;
    // Handlers run in subscription order: the selection view and path count are refreshed before
    // the connectivity monitor is told the game levels are loaded.
    services.OnGameLevelsAdded                                  += services.infrastructure.connectivityMonitor.GameLevelsLoaded;
    gameLevelselection.OnUserSelectLevel                                              += OnUserSelectedGameLevel;
    gameLevelselection.OnUserCreateLevel                                              += OnUserCreateGameLevel;
    gameLevelselection.OnUserDeleteLevel                                              += services.DeleteGameLevel;
    gameLevelselection.OnUserEditLevel                                                += OnUserEditGameLevel;
    gameLevelselection.Init(services.gameLevelsInterface);

    services.OnPlayerLevelsAdded                                += PlayerLevelsUpdated;
    services.OnPlayerLevelsAdded                                += myCircuses.LoadCircusesData;
    services.OnPlayerLevelsAdded                                += services.infrastructure.connectivityMonitor.PlayerLevelsLoaded;
    playerLevelSelection.OnUserSelectLevel                                            += OnUserSelectedPlayerLevel;
    playerLevelSelection.OnUserDeleteLevel                                            += services.DeletePlayerLevel;
    playerLevelSelection.OnUserCreateLevel                                            += OnUserCreatePlayerLevel;
    playerLevelSelection.OnUserEditLevel                                              += OnUserEditPlayerLevel;
    playerLevelSelection.Init(services.playerLevelInterface);

    services.OnPvpLevelsAdded                                   += PvpLevelsUpdated;
    pvpLevelSelection.OnUserSelectLevel                                               += OnUserSelectedPvpLevel;
    pvpLevelSelection.Init(services.pvpLevelInterface);

    myCircuses.Init(services.playerLevelInterface);

    // Three handlers run in this order on an override: the loaded level is re-owned and uploaded,
    // then its player-level copy is deleted by the same identifier, then the editor opens on a new
    // player level.
    editor.OnUserOverrideLevel                                  += ExpropriateLevelFromPlayer;
    editor.OnUserOverrideLevel                                  += DeleteLocallyLevelLoadedInPlayer;
    editor.OnUserOverrideLevel                                  += OnUserCreatePlayerLevel;
    editor.Init();

    services.gameReferee.OnGameWin                              += GameWin;
    services.gameReferee.OnGameLost                             += GameLost;
    result.OnNextLevel                                                                += OnUserRequestedNextLevel;
    result.OnRestartLevel                                                             += OnUserRequestedRestartLevel;
    result.OnLevelSelection                                                           += OnUserRequestedLevelSelection;
  }

  /// <summary>
  /// Stops scoring before reading it, so the displayed score and the reported score are the same
  /// value, cast to int. In TEST_OWN mode no result screen or leaderboard post happens, yet the win
  /// is still reported to the services.
  /// </summary>
  private void GameWin()
  {
    services.scoreCalculator.Stop();
    int score = (int)services.scoreCalculator.score;

    if (modeSelector.currentMode != GameModeSelector.MODE.TEST_OWN)
    {
      // Stars come from the loaded level's own score data, so the thresholds differ from level to
      // level.
      result.DisplayWin(score, player.levelData.informationData.scoreData.StarsFromScore(score));
      modeSelector.ActivateMode(GameModeSelector.MODE.RESULT);

      if (modeSelector.currentTypeOfGame == TypeOfGame.REMOTE)
        services.socialWrapper.PostTrophyObtainedInLeaderboard();
    }

    services.PlayerWinLevel(player.levelData.identifier, score);
  }

  /// <summary>
  /// The loss reason arrives as a localization key. The toast shows in every mode, including
  /// TEST_OWN, where the result screen is skipped.
  /// </summary>
  private void GameLost(string reasonKeystring)
  {
    services.scoreCalculator.Stop();
    int score = (int)services.scoreCalculator.score;

    if (modeSelector.currentMode != GameModeSelector.MODE.TEST_OWN)
    {
      result.DisplayFail(score);
      modeSelector.ActivateMode(GameModeSelector.MODE.RESULT);
    }

    ToastManager.Show(LabelLocalizationManager.GetLabel(reasonKeystring), ToastManager.DefaultDuration);

    services.PlayerFailLevel(player.levelData.identifier, score);
  }

  public void OnUserSelectedGameLevel(string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame)
  {
    // The pathkeeper stores this level's index in the game list. Next and restart later depend on
    // it.
    levelsPathkeeper.SetCurrentLevel(services.gameLevelsInterface.IndexOfLevel(levelIdentifier));

    LevelData levelData = services.gameLevelsInterface.LevelData(levelIdentifier);
    player.LoadLevel(levelData);

    services.scoreCalculator.Init(levelData.informationData.scoreData.optimalBallShots, levelData.informationData.scoreData.optimalCompletionTime);
    services.scoreCalculator.Restart();
    modeSelector.currentTypeOfGame = typeOfGame;
    modeSelector.ActivateMode(mode);
    services.PlayerStartLevel(levelIdentifier);

    // Chapter and number are passed reduced by one. For example, chapter 2, number 5 becomes 1 and
    // 4.
    dialogSystem.InitIfFirstDialog(levelData.informationData.chapter-1, levelData.informationData.number-1);
  }

  public void OnUserSelectedPvpLevel(string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame)
  {
    LevelData levelData = services.pvpLevelInterface.LevelData(levelIdentifier);
    player.LoadLevel(levelData);

    services.scoreCalculator.Init(levelData.informationData.scoreData.optimalBallShots, levelData.informationData.scoreData.optimalCompletionTime);
    services.scoreCalculator.Restart();
    modeSelector.currentTypeOfGame = typeOfGame;
    modeSelector.ActivateMode(mode);
    services.PlayerStartLevel(levelIdentifier);
    // Only PvP levels set the tap-to-play price after loading.
    player.tapToPlay.SetPriceIfNeeded();
  }

  public void OnUserSelectedPlayerLevel(string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame)
  {
    LevelData levelData = services.playerLevelInterface.LevelData(levelIdentifier);
    player.LoadLevel(levelData);

    services.scoreCalculator.Init(levelData.informationData.scoreData.optimalBallShots, levelData.informationData.scoreData.optimalCompletionTime);
    services.scoreCalculator.Restart();
    modeSelector.currentTypeOfGame = typeOfGame;
    modeSelector.ActivateMode(mode);
    services.PlayerStartLevel(levelIdentifier);
  }

  /// <summary>
  /// The level is loaded paused and the mode is TEST_OWN with a local type. PlayerStartLevel is not
  /// called, and GameWin and GameLost skip the result screen for this mode.
  /// </summary>
  public void OnUserPlaytestingOwnLevel(LevelData playtestLevel)
  {
    player.LoadLevelPaused(playtestLevel);

    services.scoreCalculator.Init(playtestLevel.informationData.scoreData.optimalBallShots, playtestLevel.informationData.scoreData.optimalCompletionTime);
    services.scoreCalculator.Restart();
    modeSelector.currentTypeOfGame = TypeOfGame.LOCAL;
    modeSelector.ActivateMode(GameModeSelector.MODE.TEST_OWN);
  }

  public void OnUserEditGameLevel(string identifier)
  {
    editor.levelIdentifier = identifier;
    modeSelector.ActivateMode(GameModeSelector.MODE.EDIT);
  }

  public void OnUserEditPlayerLevel(string identifier)
  {
    editor.levelIdentifier = identifier;
    modeSelector.ActivateMode(GameModeSelector.MODE.EDIT);
  }

  /// <summary>
  /// Placeholder identifiers tell the editor to create a level of that kind. They also match the
  /// substring checks in OnEditorRequestLevelDataWithIdentifier.
  /// </summary>
  public void OnUserCreateGameLevel()
  {
    editor.levelIdentifier = "NEW_GAME";
    modeSelector.ActivateMode(GameModeSelector.MODE.EDIT);
  }

  public void OnUserCreatePlayerLevel()
  {
    editor.levelIdentifier = "NEW_PLAYER";
    modeSelector.ActivateMode(GameModeSelector.MODE.EDIT);
  }

  private void ExpropriateLevelFromPlayer()
  {
    // Overwrites the creator on the loaded level before the editor saves and uploads it, so the
    // uploaded copy carries the new creator.
    player.levelData.informationData.creatorIdentifier = "code91gamesparks";
    editor.SaveAndUploadLevelWithData(player.levelData);
  }

  private void DeleteLocallyLevelLoadedInPlayer()
  {
    services.DeletePlayerLevel(player.levelData.identifier);
  }

  /// <summary>
  /// The level's isUserMade flag, not its identifier, picks the store, so a level is saved wherever
  /// its data says it belongs.
  /// </summary>
  public void OnEditorSaveLevel(LevelData levelData)
  {
    if (levelData.informationData.isUserMade)
      services.playerLevelInterface.SaveLevel(levelData);
    else
      services.gameLevelsInterface.SaveLevel(levelData);
  }

  /// <summary>
  /// The kind is found by substring, with PLAYER checked first. An identifier containing neither
  /// substring returns null.
  /// </summary>
  public LevelData OnEditorRequestLevelDataWithIdentifier(string levelIdentifier)
  {
    LevelData levelData = null;

    if (levelIdentifier.Contains("PLAYER"))
      levelData = services.playerLevelInterface.LevelData(levelIdentifier);
    else if (levelIdentifier.Contains("GAME"))
      levelData = services.gameLevelsInterface.LevelData(levelIdentifier);

    return levelData;
  }

  private void OnUserRequestedNextLevel()
  {
    // Both next and restart index into the game level list, whatever kind of level was just
    // played, and always start in PLAY mode.
    int gameLevelIndex = levelsPathkeeper.NextLevel();
    LevelData levelData = services.gameLevelsInterface.LevelData(gameLevelIndex);
    OnUserSelectedGameLevel(levelData.identifier, GameModeSelector.MODE.PLAY, modeSelector.currentTypeOfGame);
  }

  private void OnUserRequestedLevelSelection()
  {
    modeSelector.ActivateMode(GameModeSelector.MODE.LEVEL_SELECTION);
  }

  private void OnUserRequestedRestartLevel()
  {
    int gameLevelIndex = levelsPathkeeper.CurrentLevel();
    LevelData levelData = services.gameLevelsInterface.LevelData(gameLevelIndex);
    OnUserSelectedGameLevel(levelData.identifier, GameModeSelector.MODE.PLAY, modeSelector.currentTypeOfGame);
  }

  /// <summary>
  /// The path length is set from the total number of game levels, not from how many were just
  /// added.
  /// </summary>
  private void GameLevelsUpdated(System.Collections.Generic.List<LevelData> levelsAdded)
  {
    levelsPathkeeper.SetLevelsCount(services.gameLevelsInterface.NumberOfLevels());

    gameLevelselection.Refresh();
  }

  private void PlayerLevelsUpdated(System.Collections.Generic.List<LevelData> levelsAdded)
  {
    playerLevelSelection.Refresh();
  }

  private void PvpLevelsUpdated(System.Collections.Generic.List<LevelData> levelsAdded)
  {
    pvpLevelSelection.Refresh();
  }

  /// <summary>
  /// The purchase is recorded locally first, then statistics built from the loaded level are
  /// pushed.
  /// </summary>
  public void CircusAccessPurchased()
  {
    PvpLevelSelectionView.AddLevelToPvpAccessPurchasedList(player.levelData.identifier);

    services.PushLevelStatistics(services.pvpLevelStatisticsGenerator.GenerateStatistics(player.levelData));
  }

  /// <summary>
  /// Only the first call per component instance reloads PvP levels. Later calls do nothing until
  /// the component is created again.
  /// </summary>
  private bool isMapButtonClickedAtLeastOnce;
  public void ReloadPvpLevelsOnlyOnFirstClick()
  {
    if(!isMapButtonClickedAtLeastOnce)
    {
      isMapButtonClickedAtLeastOnce = true;
      services.ReloadPvpLevels();
    }
  }
}
