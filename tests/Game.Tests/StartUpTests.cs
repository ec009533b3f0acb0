/*
 * Loads the circus scene once on a fresh data folder and checks that after three seconds the
 * device is signed in with a user id, each start-up flag of the connectivity monitor is set, the
 * loading screen is gone and the level map shows.
 */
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
    // The loading screen is already up right after the load, before EngineLoop.Run.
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
}
