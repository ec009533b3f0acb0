using UnityEngine;
using Xunit;

// Job 1 through the start's scene builder: sign-in, sync, parameters, loading screen.
public class StartUpTests : TestWorld
{
  [Fact]
  public void FirstRunSignsInSyncsAndHidesTheLoadingScreen()
  {
    SceneBuilder.Load(SceneBuilder.Circus);
    ConnectivityMonitor monitor = Object.FindObjectOfType<ConnectivityMonitor>();
    Assert.True(monitor.onlineMonitorWaitingScreen.gameObject.activeSelf);

    EngineLoop.Run(3f);

    Assert.True(Object.FindObjectOfType<AuthorizationProtocolCoordinator>().isConnected);
    Assert.NotEqual("", Object.FindObjectOfType<ServiceLayer>().playerData.userId);
    Assert.True(monitor.gameSparksLogin);
    Assert.True(monitor.socialLogin);
    Assert.True(monitor.c91ParametersDownloaded);
    Assert.True(monitor.gameLevelsLoaded);
    Assert.True(monitor.playerLevelsLoaded);
    Assert.False(monitor.onlineMonitorWaitingScreen.gameObject.activeSelf);
    Assert.True(Object.FindObjectOfType<GameModeSelector>().levelSelectionMap.activeInHierarchy);
  }

  [Fact]
  public void PlayerSigningInWithUserNameAndPasswordGetsHisOwnPlayerData()
  {
    new GameSparkAuthentication().RegisterPlayer("bob", "secret", "Bob");
    EngineLoop.Run(0.5f);
    GameSparkAuthentication authentication = new GameSparkAuthentication();
    authentication.AuthorizeDevice("Ann");  // the device's player, then Bob on it
    EngineLoop.Run(0.5f);
    PlayerData signedIn = null;
    authentication.OnPlayerAuthenticateSuccessfully += playerData => signedIn = playerData;
    authentication.AuthorizePlayer("bob", "secret");
    EngineLoop.Run(0.5f);
    Assert.Equal(new[] { "bob", "Bob" }, new[] { signedIn.username, signedIn.displayName });
  }
}
