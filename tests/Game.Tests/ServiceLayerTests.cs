using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ServiceLayerTests : TestWorld
{
  // The services object as the scene holds it, with the infrastructure it needs to sign in.
  static ServiceLayer BuildServices()
  {
    Code91Parameters.MonetizationAmounts.AMOUNTS.Clear();
    Code91Parameters.MonetizationAmounts.BONUS_AMOUNTS.Clear();
    Code91Parameters.MonetizationAmounts.INTERCURRENCY_ENABLED.Clear();
    Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE.Clear();

    GameObject waiting = new GameObject("WaitingScreen");
    OnlineMonitorWaitingScreen screen = waiting.AddComponent<OnlineMonitorWaitingScreen>();
    screen.waitingIndicator  = new GameObject("Indicator");
    screen.noConnectionLabel = new GameObject("NoConnection").AddComponent<UILabel>();

    GameObject toast = new GameObject("Toast");
    toast.SetActive(false);
    ToastManager toastManager = toast.AddComponent<ToastManager>();
    toastManager.label   = toast.AddComponent<UILabel>();
    toastManager.tweener = toast.AddComponent<UIPlayTween>();
    toast.SetActive(true);

    GameObject root = new GameObject("Services");
    root.SetActive(false);
    ServiceLayer services                  = root.AddComponent<ServiceLayer>();
    InfrastructureLayer infrastructure     = root.AddComponent<InfrastructureLayer>();
    AuthorizationProtocolCoordinator coord = root.AddComponent<AuthorizationProtocolCoordinator>();
    SocialAuthenticator social             = root.AddComponent<SocialAuthenticator>();
    ConnectivityMonitor monitor            = root.AddComponent<ConnectivityMonitor>();
    social.playerSocialPlatformStatus      = SocialAuthenticator.PlayerSocialStatus.UNLINKED;
    coord.socialAuthenticator              = social;
    monitor.onlineMonitorWaitingScreen     = screen;
    infrastructure.authorizationProtocolCoordinator = coord;
    infrastructure.connectivityMonitor     = monitor;
    services.infrastructure                = infrastructure;
    root.SetActive(true);
    return services;
  }

  static ServiceLayer SignedInServices()
  {
    ServiceLayer services = BuildServices();
    services.Init();
    EngineLoop.Run(2f);
    Assert.NotEqual(string.Empty, services.playerData.userId);
    return services;
  }

  [Fact]
  public void WinAndFailAreRecordedWithExperienceAndTicketsAndPushedToTheServer()
  {
    ServiceLayer services = SignedInServices();
    services.playerData.progression.experiencePoints = Experience.POINTS_PER_LEVEL - 1;
    List<int> levelUps = new List<int>();
    services.experience.OnLevelUp += levelUps.Add;

    services.PlayerStartLevel("GAME_LEVEL_0000000001");
    services.wallet.currencyObtainedByPoppingBalloons = 3;
    services.PlayerWinLevel("GAME_LEVEL_0000000001", 700);
    services.PlayerStartLevel("GAME_LEVEL_0000000002");
    services.PlayerFailLevel("GAME_LEVEL_0000000002", 100);

    int expectedPoints = Experience.POINTS_PER_LEVEL - 1 + Code91Parameters.EXPERIENCE_STEP_WHEN_SUCCESS + Code91Parameters.EXPERIENCE_STEP_WHEN_FAIL;
    Assert.Equal(new List<int> { 2 }, levelUps);
    Assert.Equal(3, services.wallet.GetByName(Currency.NAME.TICKET).value);
    EngineLoop.Run(1f);

    // A new session on another device's disk gets the same data back from the server.
    EngineLoop.Reset();
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, "other"));
    PlayerData pulled = SignedInServices().playerData;

    Assert.Equal(3, pulled.tickets);
    Assert.Equal(expectedPoints, pulled.progression.experiencePoints);
    LevelResult won = pulled.levelStatistics.Result("GAME_LEVEL_0000000001");
    Assert.True(won.isCompleted);
    Assert.Equal(700, won.score);
    Assert.Equal(1, won.trials);
    LevelResult failed = pulled.levelStatistics.Result("GAME_LEVEL_0000000002");
    Assert.False(failed.isCompleted);
    Assert.Equal(1, failed.trials);
  }

  [Fact]
  public void InterCurrencyPurchaseIsPaidFromTheWalletOrRefused()
  {
    ServiceLayer services = BuildServices();
    EngineLoop.Frame();
    Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE["ticket_2"] = 15;
    services.playerData.candies = 20;

    services.shop.PurchaseRequest(new ShopProduct(2, Currency.NAME.TICKET, null, 30, 5), true);
    Assert.Equal(5, services.playerData.candies);
    Assert.Equal(35, services.playerData.tickets);

    services.shop.PurchaseRequest(new ShopProduct(2, Currency.NAME.TICKET, null, 30, 5), true);
    Assert.Equal(5, services.playerData.candies);
    Assert.Equal(35, services.playerData.tickets);
    string refusal = LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", LabelLocalizationManager.GetLabel("CANDY"));
    Assert.Equal(refusal, GameObject.Find("Toast").GetComponent<UILabel>().text);
  }

  [Fact]
  public void RealMoneyPurchaseGivesNothingWhenTheStoreDoesNotPay()
  {
    ServiceLayer services = BuildServices();
    EngineLoop.Frame();

    services.shop.PurchaseRequest(new ShopProduct(3, Currency.NAME.CANDY, null, 50, 10), false);
    EngineLoop.Run(1f);

    Assert.Equal(0, services.playerData.candies);
    Assert.Equal(0, services.playerData.tickets);
  }
}
