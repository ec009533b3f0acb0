/*
 * Connects to the remote service, downloads and keeps in sync three kinds of levels (game, player,
 * PvP), uploads and deletes levels, and syncs player data, passing the results on through public
 * delegates. Awake hooks social authentication, and Init must then be called to subscribe to every
 * protocol and start the first run. ExecuteProtocols is the single entry point for both connecting
 * and pulling: it connects if there is no connection, otherwise it pulls all three kinds. A failed
 * connection, or a failed game or player level sync, schedules it again one second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class InfrastructureLayer : MonoBehaviour
{
  public AuthorizationProtocolCoordinator authorizationProtocolCoordinator;
  public ApplicationLifecycle             applicationLifecycle;
  public ConnectivityMonitor              connectivityMonitor;

  /// <summary>
  /// Every public delegate in this class is raised only through a matching private Notify method
  /// that checks for null first, so it is safe for nothing to subscribe.
  /// </summary>
  public delegate void SocialAuthentication();
  public SocialAuthentication OnSocialAuthenticationEnded;

  public delegate void ConnectionEstablished();
  public ConnectionEstablished OnConnectionEstablished;

  /// <summary>
  /// Used both for real download results and for a single freshly uploaded level, so a subscriber
  /// can't tell the two apart.
  /// </summary>
  public delegate void LevelsDownloaded(List<LevelData> addedLevels);
  public LevelsDownloaded OnGameLevelsDownloaded;
  public LevelsDownloaded OnPlayerLevelsDownloaded;
  public LevelsDownloaded OnPvPLevelsDownloaded;

  public delegate void LevelSynchronizationComplete();
  public LevelSynchronizationComplete OnGameLevelSynchronizationComplete;
  public LevelSynchronizationComplete OnPlayerLevelSynchronizationComplete;
  public LevelSynchronizationComplete OnPvPLevelSynchronizationComplete;

  /// <summary>
  /// One synchronization protocol per level kind, all created along with the component. None of
  /// them has event handlers or its kind string until Init runs.
  /// </summary>
  private GameLevelsSynchronizationProtocol gameLevelsSynchronizationProtocol      = new GameLevelsSynchronizationProtocol();
  private LevelsSynchronizationProtocol     playerLevelsSynchronizationProtocol    = new LevelsSynchronizationProtocol();
  private PvPLevelsSynchronizationProtocol  pvpLevelsSynchronizationProtocol       = new PvPLevelsSynchronizationProtocol();
  private Code91ParametersInitializer       c91ParametersInitializer               = new Code91ParametersInitializer();

  /// <summary>
  /// Both uploaders share the same type and differ only in the kind string given in Init. Only
  /// their success event is subscribed.
  /// </summary>
  private LevelUploadProtocol               gameLevelUploadProtocol                = new LevelUploadProtocol();
  private LevelUploadProtocol               playerLevelUploadProtocol              = new LevelUploadProtocol();

  private PlayerDataSynchronizationProtocol playerSynchronizationProtocol          = new PlayerDataSynchronizationProtocol();

  public DDNAInterface                      DDNAInterface;

  public C91Debug.Switch debugGlobalState;

  /// <summary>
  /// Pushes the inspector's debug switch into the static C91Debug state before any other code here
  /// logs. The social authentication hook is set here, not in Init, so it is in place even before
  /// Init is called.
  /// </summary>
  private void Awake()
  {
    C91Debug.DebugGlobalState = debugGlobalState;

    authorizationProtocolCoordinator.socialAuthenticator.OnUserAuthenticationEnded += SocialAuthenticationCompleted;
  }

  /// <summary>
  /// Subscribes to every event before ExecuteProtocols starts any work, so no connection or sync
  /// callback can fire without a handler. Calling Init twice would add each handler again and
  /// double every notification.
  /// </summary>
  public void Init()
  {
    connectivityMonitor.OnConnectionEstablished += ConnectionIsEstablished;

    authorizationProtocolCoordinator.OnAuthorizationProtocolConnectedSuccesfully += SuccesfullyConnectedToGameSparks;
    authorizationProtocolCoordinator.OnAuthorizationProtocolFailedConnection     += FailedToConnect;
    authorizationProtocolCoordinator.OnAuthorizationProtocolRequestedDisplayname += DisplayName;

    gameLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedSuccesfully += GameLevelsSuccesfullySynchronized;
    gameLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedUnsuccesfully += GameLevelsSynchronizationFailed;
    gameLevelsSynchronizationProtocol.Init("GAME");

    playerLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedSuccesfully += PlayerLevelsSuccesfullySynchronized;
    playerLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedUnsuccesfully += PlayerLevelsSynchronizationFailed;
    playerLevelsSynchronizationProtocol.Init("PLAYER");

    pvpLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedSuccesfully += PvPLevelsSuccesfullySynchronized;
    pvpLevelsSynchronizationProtocol.OnLevelsSynchronizationTerminatedUnsuccesfully += PvPLevelsSynchronizationFailed;
    pvpLevelsSynchronizationProtocol.Init("PvP");

    gameLevelUploadProtocol.Init("GAME");
    gameLevelUploadProtocol.OnLevelUploadedSuccesfully += GameLevelUploadedSuccesfully;

    playerLevelUploadProtocol.Init("PLAYER");
    playerLevelUploadProtocol.OnLevelUploadedSuccesfully += PlayerLevelUploadedSuccesfully;

    playerSynchronizationProtocol.OnPlayerDataUpdate += PlayerDataUpdateReceived;

    // DDNAInterface is created here, so it stays null until Init has run.
    InitDDNA();

    ExecuteProtocols();
  }

  public void OnGameLevelSaved(LevelData levelData)
  {
    gameLevelUploadProtocol.UploadLevelData(levelData);
  }

  public void OnGameLevelUpdated(LevelData levelData)
  {
    gameLevelUploadProtocol.UpdateLevelData(levelData);
  }

  public void OnPlayerLevelSaved(LevelData levelData)
  {
    playerLevelUploadProtocol.UploadLevelData(levelData);
  }

  public void OnPlayerLevelUpdated(LevelData levelData)
  {
    playerLevelUploadProtocol.UpdateLevelData(levelData);
  }

  public string DisplayName()
  {
    return authorizationProtocolCoordinator.socialAuthenticator.GetPlayerDisplayName();
  }

  /// <summary>
  /// Also the retry target of the delayed Invoke calls. Once connected, a retry pulls all three
  /// level kinds again, not only the kind that failed.
  /// </summary>
  private void ExecuteProtocols()
  {
    if (!authorizationProtocolCoordinator.isConnected)
      authorizationProtocolCoordinator.Connect();
    else
    {
      PullRemoteGameLevels();
      PullRemotePlayerLevels();
      PullRemotePvPLevels();
    }
  }

  /// <summary>
  /// Runs on a successful connection. It starts all three level pulls, then gives the received
  /// player data to the player sync protocol before pulling it, and then tells the connectivity
  /// monitor the login is done before starting the parameter initializer with that monitor.
  /// </summary>
  private void SuccesfullyConnectedToGameSparks(PlayerData playerData)
  {
    C91Debug.Log("Protocols Coordinator: " + playerData.displayName + " SUCCESSfully connected to service");

    PullRemoteGameLevels();
    PullRemotePlayerLevels();
    PullRemotePvPLevels();

    playerSynchronizationProtocol.playerData = playerData;
    playerSynchronizationProtocol.Pull();

    connectivityMonitor.GameSparksLoginCompleted();

    c91ParametersInitializer.Init(connectivityMonitor);
  }

  private void FailedToConnect()
  {
    C91Debug.Log("Protocols Coordinator: FAILED to connect to service");

    // Invoke looks the method up by name, so renaming ExecuteProtocols silently breaks this retry.
    // The one-second delay repeats for as long as connecting keeps failing.
    Invoke("ExecuteProtocols", 1.0f);
  }

  public void PullRemoteGameLevels()
  {
    gameLevelsSynchronizationProtocol.Execute();
  }

  /// <summary>
  /// Added levels are announced before the completion event, so completion subscribers see the
  /// lists already updated.
  /// </summary>
  private void GameLevelsSuccesfullySynchronized(List<LevelData> addedLevels)
  {
    NotifyGameLevelsDownloaded(addedLevels);

    C91Debug.Log("Protocols Coordinator: SUCCESSfully synchronized game levels");

    NotifyGameLevelSynchronizationComplete();
  }

  private void NotifyGameLevelsDownloaded(List<LevelData> addedLevels)
  {
    if (OnGameLevelsDownloaded != null)
      OnGameLevelsDownloaded(addedLevels);
  }

  private void NotifyGameLevelSynchronizationComplete()
  {
    if (OnGameLevelSynchronizationComplete != null)
      OnGameLevelSynchronizationComplete();
  }

  private void GameLevelsSynchronizationFailed()
  {
    C91Debug.Log("Protocols Coordinator: FAILED synchronizing game levels");
    // If the connection still holds, the retry also restarts the player and PvP pulls.
    Invoke("ExecuteProtocols", 1.0f);
  }

  public void PullRemotePlayerLevels()
  {
    playerLevelsSynchronizationProtocol.Execute();
  }

  private void PlayerLevelsSuccesfullySynchronized(List<LevelData> addedLevels)
  {
    NotifyPlayerLevelsDownloaded(addedLevels);

    C91Debug.Log("Protocols Coordinator: SUCCESSfully synchronized player levels");

    NotifyPlayerLevelSynchronizationComplete();
  }

  private void NotifyPlayerLevelsDownloaded(List<LevelData> addedLevels)
  {
    if (OnPlayerLevelsDownloaded != null)
      OnPlayerLevelsDownloaded(addedLevels);
  }

  private void NotifyPlayerLevelSynchronizationComplete()
  {
    if (OnPlayerLevelSynchronizationComplete != null)
      OnPlayerLevelSynchronizationComplete();
  }

  private void PlayerLevelsSynchronizationFailed()
  {
    C91Debug.Log("Protocols Coordinator: FAILED synchronizing player levels");
    Invoke("ExecuteProtocols", 1.0f);
  }

  public void PullRemotePvPLevels()
  {
    pvpLevelsSynchronizationProtocol.Execute();
  }

  private void PvPLevelsSuccesfullySynchronized(List<LevelData> addedLevels)
  {
    NotifyPvPLevelsDownloaded(addedLevels);

    C91Debug.Log("Protocols Coordinator: SUCCESSfully synchronized pvp levels");

    NotifyPvPLevelSynchronizationComplete();
  }

  private void NotifyPvPLevelsDownloaded(List<LevelData> addedLevels)
  {
    if (OnPvPLevelsDownloaded != null)
      OnPvPLevelsDownloaded(addedLevels);
  }

  private void NotifyPvPLevelSynchronizationComplete()
  {
    if (OnPvPLevelSynchronizationComplete != null)
      OnPvPLevelSynchronizationComplete();
  }

  /// <summary>
  /// Unlike the game and player handlers, this one only logs and schedules no retry.
  /// </summary>
  private void PvPLevelsSynchronizationFailed()
  {
    C91Debug.Log("Protocols Coordinator: FAILED synchronizing pvp levels");
  }

  public void PushLevelStatistics(PvPLevelStatistics levelStatistics)
  {
    // Serializes the statistics with JsonUtility and sends them as one attribute of a GameSparks
    // log event. On error the response JSON is only logged. Success is not reported to any caller.
    new GameSparks.Api.Requests.LogEventRequest().SetEventKey("PUSH_LEVEL_STATISTICS")
                                                 .SetEventAttribute("LEVEL_STATISTIC", JsonUtility.ToJson(levelStatistics))
                                                 .Send((response) =>
                                                 {
                                                   if (response.HasErrors)
                                                   {
                                                     Debug.LogError("response with errors: " + response.JSONString);
                                                   }
                                                 });
  }

  public delegate void PlayerDataUpdate(PlayerData playerData);
  public PlayerDataUpdate OnPlayerDataUpdate;

  /// <summary>
  /// Passes player data from the sync protocol straight through to this class's own subscribers.
  /// </summary>
  private void PlayerDataUpdateReceived(PlayerData playerData)
  {
    if (OnPlayerDataUpdate!= null)
      OnPlayerDataUpdate(playerData);
  }

  public void PushPlayerData(PlayerData playerData)
  {
    playerSynchronizationProtocol.Push(playerData);
  }

  /// <summary>
  /// Reuses the download notification with a one-element list, so level lists refresh after an
  /// upload without a full sync.
  /// </summary>
  private void GameLevelUploadedSuccesfully(LevelData levelData)
  {
    NotifyGameLevelsDownloaded(new List<LevelData>() { levelData });
  }

  private void PlayerLevelUploadedSuccesfully(LevelData levelData)
  {
    NotifyPlayerLevelsDownloaded(new List<LevelData>() { levelData });
  }

  public void ExecuteGameLevelDeletionProtocol(string levelIdentifier)
  {
    // Each deletion builds a new RemoteLevelInterface for its kind. The result is not observed
    // here and no event is raised.
    RemoteLevelInterface interfaceDecorator = new RemoteLevelInterface("GAME");
    interfaceDecorator.DeleteLevel(levelIdentifier);
  }

  public void ExecutePlayerLevelDeletionProtocol(string levelIdentifier)
  {
    RemoteLevelInterface interfaceDecorator = new RemoteLevelInterface("PLAYER");
    interfaceDecorator.DeleteLevel(levelIdentifier);
  }

  private void ConnectionIsEstablished()
  {
    NotifyConnectionEstablished();
  }

  private void NotifyConnectionEstablished()
  {
    if (OnConnectionEstablished != null)
      OnConnectionEstablished();
  }

  /// <summary>
  /// The connectivity monitor is told first, then outside subscribers.
  /// </summary>
  private void SocialAuthenticationCompleted()
  {
    connectivityMonitor.SocialLoginCompleted();

    NotifySocialAuthenticationEnded();
  }

  private void NotifySocialAuthenticationEnded()
  {
    if (OnSocialAuthenticationEnded != null)
      OnSocialAuthenticationEnded();
  }

  private void InitDDNA()
  {
    DDNAInterface = new DDNAInterface();
  }

  /// <summary>
  /// Reloads the active scene by name. All scene objects, this one included, start again from
  /// Awake.
  /// </summary>
  public void ReloadScene()
  {
    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
  }
}
