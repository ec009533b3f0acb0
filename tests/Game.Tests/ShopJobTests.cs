/*
 * Drives the circus scene through clicks and engine frames, then checks the shop, workshop,
 * leaderboards and social linking through their labels and through the player data in the service
 * layer. StartGame opens the scene and runs three seconds of frames. Restart resets the engine and
 * starts again with GAME_DATA_DIR set to a subfolder of the test's data folder. Anything still
 * present after restarting into a fresh subfolder must therefore have come back from the server
 * folder. Each leaderboard player gets a data folder named after them, so each is a separate
 * device and account.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop, workshop, leaderboards and social as a player meets them on the map of the circus scene.
public class ShopJobTests : TestWorld
{
  /// <summary>
  /// This is a property, not a field, so each use reads MainReferences again and reaches the
  /// services of the scene opened by the latest start.
  /// </summary>
  static ServiceLayer Services { get { return MainReferences.PresentationLayer.services; } }

  static void StartGame()
  {
    Program.Open(SceneBuilder.Circus);
    EngineLoop.Run(3f);
  }

  // The same player starting the game again (or, with another data folder, on another device).
  void Restart(string device = "data")
  {
    // The engine is reset and the folder is set before StartGame, so the new start uses the new
    // folder.
    EngineLoop.Reset();
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, device));
    StartGame();
  }

  /// <summary>
  /// child is a path below the named object, such as "Amount/Promo"; null reads the label on the
  /// object itself.
  /// </summary>
  static string Text(string name, string child = null)
  {
    Transform t = GameObject.Find(name).transform;
    return (child == null ? t : t.Find(child)).GetComponent<UILabel>().text;
  }

  /// <summary>
  /// GameObject.Find only finds active objects, so a hidden popup, tab or button also counts as not
  /// shown.
  /// </summary>
  static bool Shown(string name) { return GameObject.Find(name) != null; }

  [Fact]
  public void ShopShowsTheDownloadedProductsSwitchesTabsAndBuysWithTheOtherCurrency()
  {
    StartGame();
    Services.playerData.candies = 20;

    Program.Click("ShopButton");
    Assert.Equal("30", Text("TICKETProduct2", "Amount"));
    Assert.Equal("+5", Text("TICKETProduct2", "Amount/Promo"));
    Assert.Equal("15", Text("TICKETProduct2", "MultiCurrencyPrice"));
    Assert.Equal("10", Text("TICKETProduct1", "AmountSimple"));
    // Product 3 shows a plain price and no candy price; the next test buys it with real money.
    Assert.True(GameObject.Find("TICKETProduct3").transform.Find("Price").gameObject.activeSelf);
    Assert.False(GameObject.Find("TICKETProduct3").transform.Find("MultiCurrencyPrice").gameObject.activeSelf);
    Program.Click("CandyTab");
    // Switching to the candy tab hides the ticket product list.
    Assert.False(Shown("TICKETProducts"));
    Assert.Equal("60", Text("CANDYProduct2", "MultiCurrencyPrice"));
    Program.Click("TicketsTab");

    // The buy costs 15 of the 20 candies and leaves 5, and it gives 30 + 5 promo = 35 tickets; the
    // shop popup closes after a buy.
    Program.Click("TICKETProduct2");
    Assert.Equal(5, Services.playerData.candies);
    Assert.Equal(35, Services.playerData.tickets);
    Assert.False(Shown("ShopPopUp"));
    EngineLoop.Run(1f);

    // Another data folder starts with nothing local, so both balances must come back from the
    // server copy.
    Restart("other");
    Assert.Equal(35, Services.playerData.tickets);
    Assert.Equal(5, Services.playerData.candies);
  }

  [Fact]
  public void PurchaseIsRefusedWhenShortAndRealMoneyGivesOnlyWhatTheStorePays()
  {
    StartGame();
    // 14 candies is one short of product 2's price of 15.
    Services.playerData.candies = 14;

    Program.Click("ShopButton");
    Program.Click("TICKETProduct2");
    // A refused buy only shows the toast: neither candies nor tickets change.
    Assert.Equal("Not enough Candies", Text("ToastLabel"));
    Assert.Equal(14, Services.playerData.candies);
    Assert.Equal(0, Services.playerData.tickets);

    // The shop is opened again before each further purchase.
    Program.Click("ShopButton");
    Program.Click("TICKETProduct3");
    // Product 3 is paid in real money, and until the store is told to pay, the purchase grants
    // nothing.
    EngineLoop.Run(1f);
    Assert.Equal(0, Services.playerData.tickets);

    AppStore.testPaysPurchases = true;
    Program.Click("ShopButton");
    Program.Click("TICKETProduct3");
    EngineLoop.Run(1f);
    // With testPaysPurchases set, the store pays and grants 120 tickets, and the candies stay
    // untouched.
    Assert.Equal(120, Services.playerData.tickets);
    Assert.Equal(14, Services.playerData.candies);
  }

  [Fact]
  public void WorkshopCraftsFromABlueprintKeepsCraftingAcrossARestartAndSpeedsUpForTickets()
  {
    // This is the same subfolder that Restart() uses by default, so the restart below reopens this
    // device's own local data.
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, "data"));
    // One blueprint in the inventory is spent by crafting, which drops the label to 0.
    PlayerPrefs.SetInt(PlayerPrefsStrings.BlueprintsInventory, 1);
    StartGame();

    Program.Click("StartCraftingButton0");
    EngineLoop.Run(1f);
    Assert.Equal("0", Text("BlueprintsLabel"));
    // A prefix of 03:59: means just under four hours remain.
    Assert.StartsWith("03:59:", Text("CraftingCard0", "CraftingTime"));

    CultureInfo culture = CultureInfo.CurrentCulture;
    CultureInfo.CurrentCulture = new CultureInfo("th-TH");  // the phone's language changed meanwhile (another calendar)
    try
    {
      // The start time saved before restarting has to be read back under a culture with another
      // calendar and still give the same remaining time.
      Restart();
      Assert.True(Shown("SpeedUpButton0"));
      Assert.StartsWith("03:59:", Text("CraftingCard0", "CraftingTime"));
    }
    finally { CultureInfo.CurrentCulture = culture; }

    // One ticket short is refused, and the speed-up button stays.
    Services.playerData.tickets = Workshop.SpeedingUpPrice - 1;
    Program.Click("SpeedUpButton0");
    Assert.Equal("Not enough Tickets", Text("ToastLabel"));
    Assert.True(Shown("SpeedUpButton0"));

    // Exactly the price is accepted and leaves 0 tickets; the slot then shows COMPLETED with one
    // crafted item, and the inventory holds one item.
    Services.playerData.tickets = Workshop.SpeedingUpPrice;
    Program.Click("SpeedUpButton0");
    EngineLoop.Run(0.5f);
    Assert.Equal(0, Services.playerData.tickets);
    Assert.True(Shown("COMPLETEDState"));
    Assert.Equal(1, GameObject.Find("CraftingCard0").transform.Find("CraftedItem").childCount);
    Assert.Equal(1, CraftedItems());
    EngineLoop.Run(1f);

    // The crafted item survives the restart, and the slot is free for a new craft.
    Restart();
    Assert.Equal(1, CraftedItems());
    Assert.True(Shown("StartCraftingButton0"));
  }

  static int CraftedItems()
  {
    // This sums the amounts across all inventory entries; it does not count the entries.
    return Services.playerData.inventory.amounts.Sum(a => a.amount);
  }

  [Fact]
  public void CraftingStartedLongerAgoThanTheCraftingTimeCompletesOnceTheWorkshopRuns()
  {
    StartGame();
    DateTime now = DateTime.UtcNow;
    // Convert.ToString writes the times in the current culture's format. CARD_0 started one minute
    // short of the crafting time, so less than a minute remains. CARD_1 started one minute past
    // it, so it has to complete when the workshop loads.
    Services.playerData.craftingInformation = JsonUtility.ToJson(new LastCraftingInformation { craftingMoments = new List<CraftingPerSlotInformation> {
      new CraftingPerSlotInformation { id = "CARD_0", startingTime = Convert.ToString(now.AddMinutes(-Workshop.MinutesToCraftItem + 1)) },
      new CraftingPerSlotInformation { id = "CARD_1", startingTime = Convert.ToString(now.AddMinutes(-Workshop.MinutesToCraftItem - 1)) } } });
    // The push carries the edited crafting information across the restart, which uses the "data"
    // subfolder and not the folder this first start used.
    Services.infrastructure.PushPlayerData(Services.playerData);
    EngineLoop.Run(1f);

    Restart();
    // Slot 0 has under a minute left and can still be sped up. Slot 1 finished on load: it has no
    // speed-up button, shows one crafted item, and the inventory holds one.
    Assert.StartsWith("00:00:", Text("CraftingCard0", "CraftingTime"));
    Assert.True(Shown("SpeedUpButton0"));
    Assert.False(Shown("SpeedUpButton1"));
    Assert.Equal(1, GameObject.Find("CraftingCard1").transform.Find("CraftedItem").childCount);
    Assert.Equal(1, CraftedItems());
  }

  // A player on their own device, Google Play account linked, with trophies won in PvP circuses.
  void PlayLinkedAs(string name, int trophies)
  {
    // Each name gets its own data folder and GAME_PLAYER_NAME, so each call is a different player.
    // Trophies are posted one at a time, and a second of frames runs before the next player
    // starts.
    EngineLoop.Reset();
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", name);
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, name));
    PlayerPrefs.SetInt(PlayerPrefsStrings.SocialLinked, 0);
    PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, 1);
    StartGame();
    for (int i = 0; i < trophies; i++)
      Services.socialWrapper.PostTrophyObtainedInLeaderboard();
    EngineLoop.Run(1f);
  }

  static string[] Rows(string board)
  {
    // Gives one string per FriendDisplayer under "<board>Friends": the name label, which already
    // carries the rank prefix as in "1.    Ann", a space, then the score label.
    return GameObject.Find(board + "Friends").GetComponentsInChildren<FriendDisplayer>()
      .Select(f => f.name.text + " " + f.score.text).ToArray();
  }

  [Fact]
  public void LinkingSignsInWithGooglePlayLeaderboardsShowOwnRankSharingOpensUrlsAndUnlinkingGoesBack()
  {
    // Ann goes first, so the trophies board already has someone when Bob appears.
    PlayLinkedAs("Ann", 2);
    // Bob is started by hand, without the SocialLinked setting of PlayLinkedAs, so he plays before
    // linking.
    EngineLoop.Reset();
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Bob");
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, "Bob"));
    PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, 1);
    StartGame();
    // This is the id the device was given; linking must keep it and not replace it.
    string deviceUserId = Services.playerData.userId;
    // Bob plays before linking: he opens his first own circus, puts a balloon over the cannon aimed straight up and wins its play-test.
    Program.Click("LeftArrow");
    EngineLoop.Run(1f);
    Program.Tap(-6f, 2f);
    Program.Click("AcceptButton");
    EngineLoop.Run(1f);
    Program.Drag(-5f, -1.4f, -6f, 5f);
    DragIn("Balloon", -6f, -2f);
    Program.Click("PlayTestButton");
    Program.Tap(0f, 0f);
    EngineLoop.Run(1f);
    Program.Click("MapButton");
    EngineLoop.Run(2f);

    Program.Click("SocialLinkButton");
    Program.Click("AcceptButton");
    EngineLoop.Run(3f);
    // Accepting the link welcomes Bob by name and keeps his id, and one trophy is then posted for
    // him.
    Assert.Equal("Welcome, Bob!", Text("ToastLabel"));
    Assert.Equal(deviceUserId, Services.playerData.userId);
    Services.socialWrapper.PostTrophyObtainedInLeaderboard();
    EngineLoop.Run(1f);

    Program.Click("LeaderboardButton");
    EngineLoop.Run(1f);
    // Ann's 2 trophies rank her above Bob's 1, and Bob's own row shows his rank as "2. Bob" with
    // his score.
    Assert.Equal(new[] { "1.    Ann 2", "2.    Bob 1" }, Rows("Trophies"));
    Assert.Equal("2. Bob", Text("SelfNameTrophy"));
    Assert.Equal("1", Text("SelfTrophies"));
    Program.Click("NextLeaderboardButton");
    Assert.True(Shown("XpLevelLeaderboard"));
    Assert.False(Shown("TrophiesLeaderboard"));
    // Only Bob is listed on the XP board.
    Assert.Equal(new[] { "1.    Bob 1" }, Rows("XpLevel"));
    Assert.Equal("1", Text("SelfXP"));

    // Sharing is observed through console output: the console is swapped for a StringWriter and
    // restored in finally, even if a click throws.
    StringWriter output = new StringWriter();
    TextWriter console = Console.Out;
    Console.SetOut(output);
    try { Program.Click("ShareTwitterButton"); Program.Click("ShareFacebookButton"); }
    finally { Console.SetOut(console); }
    Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=Come+and+pop+balloons", output.ToString());
    Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?s=100&p[title]=Circus", output.ToString());

    Program.Click("ExitButton");
    EngineLoop.Run(1f);
    // Cancelling a second link prompt leaves SocialLinked at 1 and the user id unchanged.
    Program.Click("SocialLinkButton");
    Program.Click("CancelButton");
    EngineLoop.Run(3f);
    Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsStrings.SocialLinked));
    Assert.Equal(deviceUserId, Services.playerData.userId);
  }

  [Fact]
  public void TrophiesLeaderboardListsPlayersByTrophiesAndAPlayerWithoutTrophiesHasNoRank()
  {
    // Players post in an order that differs from their rank, yet the board sorts them by trophies:
    // Ann 3, Bob 2, Cid 1.
    PlayLinkedAs("Cid", 1);
    PlayLinkedAs("Ann", 3);
    PlayLinkedAs("Bob", 2);
    PlayLinkedAs("Dan", 0);

    Program.Click("LeaderboardButton");
    EngineLoop.Run(1f);
    Assert.Equal(new[] { "1.    Ann 3", "2.    Bob 2", "3.    Cid 1" }, Rows("Trophies"));
    // Dan started last and has no trophies, so he is not listed, and his own row has no rank
    // prefix and a score of 0.
    Assert.Equal("Dan", Text("SelfNameTrophy"));
    Assert.Equal("0", Text("SelfTrophies"));
  }
}
