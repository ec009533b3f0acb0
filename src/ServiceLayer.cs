/*
 * Sits between the game's presentation and its infrastructure. Awake builds the wallet,
 * experience, shop and level insurer. Init then creates the three level stores, subscribes to the
 * infrastructure's download, player data and connection events, and starts the infrastructure.
 * Level saves and updates are stamped by the insurer before they are forwarded to the
 * infrastructure. Downloads replace the local stores, then notify listeners. Player start, win and
 * fail calls update the level result held in playerData, award experience and tickets, report
 * analytics and persist the data, so playerData must be set before they run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServiceLayer : MonoBehaviour
{
    [Header("Scene references")]
    public InfrastructureLayer         infrastructure;
    public GameReferee                 gameReferee;
    public ScoreCalculator             scoreCalculator;
    public SocialWrapper               socialWrapper;
    public PvPLevelStatisticsGenerator pvpLevelStatisticsGenerator;
    public Workshop                    workshop;
    public VisitorsTracker             visitorsTracker;
    public List<ProductButton>         productButtons = new List<ProductButton>();

    [Header("Runtime data")]
    public PlayerData                  playerData;
    public GameLevelsInterface         gameLevelsInterface;
    public PlayerLevelsInterface       playerLevelInterface;
    public PvPLevelsInterface          pvpLevelInterface;
    public Wallet                      wallet;
    public Experience                  experience;
    public Shop                        shop;
    public ValidLevelInsurer           validLevelInsurer;

    private PlayerDataInterface        playerDataInterface;
    private AnalyticsEventsDispatcher  analyticsEventsDispatcher = new AnalyticsEventsDispatcher();

    public delegate void LevelsAdded(List<LevelData> addedLevels);
    public LevelsAdded OnGameLevelsAdded;
    public LevelsAdded OnPlayerLevelsAdded;
    public LevelsAdded OnPvpLevelsAdded;

    public delegate void LevelWinPrize();
    public LevelWinPrize OnLevelWinPrize;

    // Others read the player data, wallet and experience from their Awake/OnEnable/Start, before PresentationLayer.Start calls Init.
    private void Awake()
    {
        playerDataInterface = new PlayerDataInterface(this);

        wallet            = new Wallet(this);
        experience        = new Experience(this);
        shop              = new Shop(wallet);
        validLevelInsurer = new ValidLevelInsurer();

        // IncreaseBy and DecreaseBy raise this event, so every purchase or spend is saved locally
        // and pushed. Collecting balloon tickets does not raise it, so the win and fail paths push
        // on their own.
        wallet.OnCurrencyChanged += SaveAndPushPlayerData;
        // Some scenes have no workshop, so this reference is optional here and in the crafting
        // handlers.
        if (workshop != null)
            workshop.OnCraftingInfoChanged += CraftingInfoChanged;
    }

    public void Init()
    {
        // Each call subscribes all handlers again, so calling Init twice would deliver every
        // download and update twice.
        gameLevelsInterface  = new GameLevelsInterface();
        playerLevelInterface = new PlayerLevelsInterface(this, true);
        pvpLevelInterface    = new PvPLevelsInterface();

        gameLevelsInterface.OnLevelSaved    += GameLevelSaved;
        gameLevelsInterface.OnLevelUpdated  += GameLevelUpdated;
        playerLevelInterface.OnLevelSaved   += PlayerLevelSaved;
        playerLevelInterface.OnLevelUpdated += PlayerLevelUpdated;

        infrastructure.OnGameLevelsDownloaded   += GameLevelsDownloaded;
        infrastructure.OnPlayerLevelsDownloaded += PlayerLevelsDownloaded;
        infrastructure.OnPvPLevelsDownloaded    += PvPLevelsDownloaded;
        infrastructure.OnPlayerDataUpdate       += PlayerDataUpdated;
        infrastructure.OnConnectionEstablished  += ConnectionEstablished;
        // Connects the monitor's failure event to the no-connection message on that monitor's own
        // waiting screen.
        infrastructure.connectivityMonitor.onConnectionFailed += infrastructure.connectivityMonitor.onlineMonitorWaitingScreen.ShowNoConnectionMessage;

        // Runs after all the subscriptions, so any event the infrastructure raises as it starts
        // already reaches these handlers.
        infrastructure.Init();

        InitAnalytics();
    }

    private void InitAnalytics()
    {
        // The same three reporters serve game, player and PvP levels. Only the dispatcher event
        // that fires tells the kinds apart.
        DDNAInterface ddna = infrastructure.DDNAInterface;

        analyticsEventsDispatcher.OnGameLevelStartEvent   += ddna.ReportLevelStartedEvent;
        analyticsEventsDispatcher.OnGameLevelWinEvent     += ddna.ReportLevelCompletedEvent;
        analyticsEventsDispatcher.OnGameLevelFailEvent    += ddna.ReportLevelFailedEvent;
        analyticsEventsDispatcher.OnPlayerLevelStartEvent += ddna.ReportLevelStartedEvent;
        analyticsEventsDispatcher.OnPlayerLevelWinEvent   += ddna.ReportLevelCompletedEvent;
        analyticsEventsDispatcher.OnPlayerLevelFailEvent  += ddna.ReportLevelFailedEvent;
        analyticsEventsDispatcher.OnPvPLevelStartEvent    += ddna.ReportLevelStartedEvent;
        analyticsEventsDispatcher.OnPvPLevelWinEvent      += ddna.ReportLevelCompletedEvent;
        analyticsEventsDispatcher.OnPvPLevelFailEvent     += ddna.ReportLevelFailedEvent;
    }

    #region Levels

    private void GameLevelSaved(LevelData levelData)
    {
        // Insure marks the level online, prices it by its balloon count and records it as pending,
        // all before the infrastructure receives it.
        validLevelInsurer.Insure(levelData);
        infrastructure.OnGameLevelSaved(levelData);
    }

    private void GameLevelUpdated(LevelData levelData)
    {
        validLevelInsurer.Insure(levelData);
        infrastructure.OnGameLevelUpdated(levelData);
    }

    private void PlayerLevelSaved(LevelData levelData)
    {
        validLevelInsurer.Insure(levelData);
        infrastructure.OnPlayerLevelSaved(levelData);
    }

    private void PlayerLevelUpdated(LevelData levelData)
    {
        validLevelInsurer.Insure(levelData);
        infrastructure.OnPlayerLevelUpdated(levelData);
    }

    private void GameLevelsDownloaded(List<LevelData> addedLevels)
    {
        // The store is replaced before listeners are notified, so they read the new list. The
        // insurer then reports each downloaded level that was still pending upload.
        gameLevelsInterface.ReplaceLevels(addedLevels);
        NotifyGameLevelsAdded(addedLevels);
        validLevelInsurer.LevelsUploaded(addedLevels);
    }

    private void PlayerLevelsDownloaded(List<LevelData> addedLevels)
    {
        playerLevelInterface.ReplaceLevels(addedLevels);
        NotifyPlayerLevelsAdded(addedLevels);
        validLevelInsurer.LevelsUploaded(addedLevels);
    }

    private void PvPLevelsDownloaded(List<LevelData> addedLevels)
    {
        // PvP levels are never insured on save, so the insurer has no pending entry to match here.
        pvpLevelInterface.ReplaceLevels(addedLevels);
        NotifyPvpLevelsAdded(addedLevels);
    }

    public void DeleteGameLevel(string levelIdentifier)
    {
        // The local copy goes first, then the remote deletion runs.
        gameLevelsInterface.DeleteLevel(levelIdentifier);
        infrastructure.ExecuteGameLevelDeletionProtocol(levelIdentifier);
    }

    public void DeletePlayerLevel(string levelIdentifier)
    {
        playerLevelInterface.DeleteLevel(levelIdentifier);
        infrastructure.ExecutePlayerLevelDeletionProtocol(levelIdentifier);
    }

    public void ReloadPvpLevels()
    {
        infrastructure.PullRemotePvPLevels();
    }

    public void PushLevelStatistics(PvPLevelStatistics statistics)
    {
        infrastructure.PushLevelStatistics(statistics);
    }

    #endregion

    #region Player

    public string GetPlayerName()
    {
        return infrastructure.DisplayName();
    }

    private void PlayerDataUpdated(PlayerData playerData)
    {
        // The whole object is replaced. The wallet reads balances from services.playerData on
        // every call, so balances follow the new data at once.
        this.playerData = playerData;
        // Saved locally only: the data came from the infrastructure, so it is not pushed back.
        playerDataInterface.SavePlayerDataLocally(playerData);
        if (workshop != null)
            workshop.UpdateWithLastCraftingData(playerData);
    }

    private void ConnectionEstablished()
    {
        // Products are filled into the buttons only once a connection exists.
        shop.ShowProducts(productButtons);
        if (visitorsTracker != null)
            visitorsTracker.Init();
    }

    private void CraftingInfoChanged()
    {
        // The workshop's crafting state is stored in the player data as a JSON string before the
        // data is saved and pushed.
        playerData.craftingInformation = workshop.LastCraftingJSON();
        SaveAndPushPlayerData();
    }

    public void PlayerStartLevel(string levelIdentifier)
    {
        // Resets the balloon tally for each attempt, so tickets from an abandoned run are never
        // collected by a later win or fail.
        wallet.currencyObtainedByPoppingBalloons = 0;

        if (playerData.levelStatistics.Result(levelIdentifier) == null)
            playerData.levelStatistics.results.Add(new LevelResult(levelIdentifier, 0));

        // Order matters. The "GAME" substring is checked before PvP membership, so an identifier
        // such as "PVP_GAME_3" counts as a game level even when it is in the PvP list.
        if (IsGameLevel(levelIdentifier))
            analyticsEventsDispatcher.DispatchGameLevelStartEvent(levelIdentifier);
        else if (IsPvpLevel(levelIdentifier))
            analyticsEventsDispatcher.DispatchPvPLevelStartEvent(levelIdentifier);
        else
            analyticsEventsDispatcher.DispatchPlayerLevelStartEvent(levelIdentifier);
    }

    public void PlayerWinLevel(string levelIdentifier, int score)
    {
        LevelResult result = ResultOf(levelIdentifier);
        // The score is overwritten by the latest win, not kept as the best.
        result.score       = score;
        result.isCompleted = true;
        // Trials grow on both wins and fails, so the count is the number of attempts that ended.
        result.trials++;

        experience.IncreaseBy(Code91Parameters.EXPERIENCE_STEP_WHEN_SUCCESS);
        // Adds the balloon tickets directly to playerData and raises no event. The save and push
        // at the end persist them.
        wallet.CollectCurrencyObtainedByPoppingBalloons();

        if (IsGameLevel(levelIdentifier))
            analyticsEventsDispatcher.DispatchGameLevelWinEvent(levelIdentifier);
        else if (IsPvpLevel(levelIdentifier))
        {
            analyticsEventsDispatcher.DispatchPvPLevelWinEvent(levelIdentifier);
            // Only PvP wins raise the prize event.
            NotifyLevelWinPrize();
        }
        else
            analyticsEventsDispatcher.DispatchPlayerLevelWinEvent(levelIdentifier);

        SaveAndPushPlayerData();
    }

    public void PlayerFailLevel(string levelIdentifier, int score)
    {
        // A fail only adds a trial. The score and the completed flag keep their earlier values.
        ResultOf(levelIdentifier).trials++;

        experience.IncreaseBy(Code91Parameters.EXPERIENCE_STEP_WHEN_FAIL);
        wallet.CollectCurrencyObtainedByPoppingBalloons();

        if (IsGameLevel(levelIdentifier))
            analyticsEventsDispatcher.DispatchGameLevelFailEvent(levelIdentifier);
        else if (IsPvpLevel(levelIdentifier))
            analyticsEventsDispatcher.DispatchPvPLevelFailEvent(levelIdentifier);
        else
            analyticsEventsDispatcher.DispatchPlayerLevelFailEvent(levelIdentifier);

        SaveAndPushPlayerData();
    }

    private LevelResult ResultOf(string levelIdentifier)
    {
        LevelResult result = playerData.levelStatistics.Result(levelIdentifier);
        if (result == null)
        {
            result = new LevelResult(levelIdentifier, 0);
            playerData.levelStatistics.results.Add(result);
        }
        return result;
    }

    private bool IsGameLevel(string levelIdentifier)
    {
        // Contains is ordinal and case-sensitive, so "game" in lowercase does not match.
        return levelIdentifier.Contains("GAME");
    }

    private bool IsPvpLevel(string levelIdentifier)
    {
        return pvpLevelInterface.IndexOfLevel(levelIdentifier) >= 0;
    }

    private void SaveAndPushPlayerData()
    {
        // The local save runs before the push, so the data is kept on the device even if the push
        // does not go through.
        playerDataInterface.SavePlayerDataLocally(playerData);
        infrastructure.PushPlayerData(playerData);
    }

    #endregion

    #region Notification

    private void NotifyGameLevelsAdded(List<LevelData> addedLevels)
    {
        // A delegate with no subscribers is null, so each Notify method checks it before invoking.
        if (OnGameLevelsAdded != null)
            OnGameLevelsAdded(addedLevels);
    }

    private void NotifyPlayerLevelsAdded(List<LevelData> addedLevels)
    {
        if (OnPlayerLevelsAdded != null)
            OnPlayerLevelsAdded(addedLevels);
    }

    private void NotifyPvpLevelsAdded(List<LevelData> addedLevels)
    {
        if (OnPvpLevelsAdded != null)
            OnPvpLevelsAdded(addedLevels);
    }

    private void NotifyLevelWinPrize()
    {
        if (OnLevelWinPrize != null)
            OnLevelWinPrize();
    }

    #endregion
}
