/*
 * Plays two accounts against one shared server. Start resets the engine and the game's statics,
 * points the player name and data folder at one player, loads the circus scene and runs it, so
 * switching players in mid-test is a restart. SaveCircuses saves own circuses through the editor,
 * PayAndPlay pays for and plays visited ones, and ToMap reaches a map section by its arrow. Tests
 * read wallets, toasts, modes and map buttons through the presentation and service layers, and
 * read the server's JSON file as text to check what was uploaded or paid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using MODE = GameModeSelector.MODE;

// Jobs 10 and 11: own circuses (unlock, promote, visitors' tickets) and visiting other players' circuses (PvP), with
// two players of one server: each has his own data folder; the device identity is the player's name.
public class CircusJobTests : TestWorld
{
  /// <summary>
  /// GetField finds the private static list by name. If it is renamed or made an instance field,
  /// GetField returns null, SetValue throws NullReferenceException, and every test in the class
  /// fails in its constructor.
  /// </summary>
  public CircusJobTests()
  {
    // The circuses paid for are a static list of the session; each test is a new session.
    typeof(PvpLevelSelectionView).GetField("PvpPlayedLevelsList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<string>());
  }

  static PresentationLayer Game { get { return MainReferences.PresentationLayer; } }
  static ServiceLayer Services { get { return Game.services; } }
  static MODE Mode { get { return MainReferences.GameModeSelector.currentMode; } }
  static int Tickets { get { return Services.wallet.GetByName(Currency.NAME.TICKET).value; } }
  static int Candies { get { return Services.wallet.GetByName(Currency.NAME.CANDY).value; } }
  static string Toast { get { return Game.toast.label.text; } }
  static List<MapButtons> Own { get { return ((OwnCircusLevelSelectionView)Game.playerLevelSelection).buttons; } }
  static List<MapButtons> Pvp { get { return ((PvpLevelSelectionView)Game.pvpLevelSelection).buttons; } }
  /// <summary>
  /// The whole file is read afresh on each use, so assertions see everything written so far.
  /// </summary>
  string Server { get { return File.ReadAllText(Path.Combine(serverFolder, "server.json")); } }

  // Starts the circus as the player; openOwnCircusOnStart is the scene's inspector setting, set before the first frame.
  void Start(string player, bool openOwnCircusOnStart = false)
  {
    EngineLoop.Reset();
    MapScroller.TransitionTakingPlace = false;  // the game's statics, as a new process has them
    MapScroller.ActiveMap = null;
    // The name sets the signed-in identity, and the per-player folder under dataFolder keeps each
    // player's saves apart, so Alice and Bob share only the server.
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", player);
    Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataFolder, player));
    // TutorialCompleted 1 keeps the first-use tutorial dialog from covering the map.
    PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, 1);
    // Later scene loads go through this handler. The first load is called directly, so the flag
    // below is set before any frame runs.
    EngineLoop.LoadSceneHandler = SceneBuilder.Load;
    SceneBuilder.Load(SceneBuilder.Circus);
    UnityEngine.Object.FindObjectOfType<PresentationLayer>().openOwnCircusOnStart = openOwnCircusOnStart;
    EngineLoop.Run(3f);
  }

  // Back on the map, settled, then to the section beside the campaign (a tap that stays on the map slides it back there).
  static void ToMap(string arrow)
  {
    // MapButton is clicked only outside map mode; the 1.5 seconds let the map settle before the
    // arrow.
    if (Mode != MODE.MAP_LEVEL_SELECTION) Program.Click("MapButton");
    EngineLoop.Run(1.5f);
    Program.Click(arrow);
    EngineLoop.Run(1f);
  }

  // A circus the cannon wins with its first shot: a balloon straight above it.
  static LevelData Circus()
  {
    LevelData level = new LevelData();
    level.identifier = "PLAYER_LEVEL_XXXXXXXXXX";
    level.informationData.isUserMade = true;
    // The creator is read from the live player data, so Circus must be called after Start has
    // built the services.
    level.informationData.creatorIdentifier = Services.playerData.userId;
    level.cannonData.positionData = new PositionData(new Vector3(-6f, -3f, 0f));
    level.cannonData.shotForceData = new ShotForceData { X = 0f, Y = 45f };
    level.kickerData.positionData = new PositionData(new Vector3(5f, -3f, 0f));
    level.balloonsData.Add(new BalloonData { identifier = "B", positionData = new PositionData(new Vector3(-6f, -1f, 0f)) });
    return level;
  }

  // Saves and uploads the player's own circuses through the editor's save.
  static List<string> SaveCircuses(int count)
  {
    for (int i = 0; i < count; i++)
    {
      Game.editor.SaveAndUploadLevelWithData(Circus());
      EngineLoop.Run(1f);
    }
    // Returns the identifiers of all the player's levels read back from playerLevelInterface, not
    // only the ones saved by this call.
    return Enumerable.Range(0, Services.playerLevelInterface.NumberOfLevels()).Select(i => Services.playerLevelInterface.LevelData(i).identifier).ToList();
  }

  // Taps the circus, asks to play it and pays in the purchase pop-up.
  static void PayAndPlay(float x, float y)
  {
    // When the game is outside map mode, as after NextCircusButton leaves it in play, the circus
    // tap is skipped and only the tap to play and the purchase happen.
    if (Mode == MODE.MAP_LEVEL_SELECTION) Program.Tap(x, y);
    Program.Tap(0f, 0f);
    Program.Click("PurchaseButton");
  }

  [Fact]
  public void OwnCircusMapUnlocksLocationsByExperienceAndPriceAndShowsTheTicketMachines()
  {
    Start("Alice");
    ToMap("LeftArrow");
    // The name prefixes change as slots open: once the first circus is made, slot 0 drops its "?"
    // and slot 1 gains it.
    Assert.Equal(new[] { "? 0", "- 1", "- 2", "- 3", "- 4", "- 5" }, Own.Select(b => b.name));
    Program.Tap(-6f, 2f);
    Program.Click("AcceptButton");
    EngineLoop.Run(1f);
    Assert.Equal(MODE.EDIT, Mode);
    string id = Services.playerLevelInterface.LevelData(0).identifier;
    Assert.Contains(id, Server);
    Assert.True(Services.playerLevelInterface.LevelData(0).informationData.isOnline);
    // A new circus is uploaded, marked online and priced at the initial circus price.
    Assert.Equal(Code91Parameters.INITIAL_CIRCUS_PRICE, Services.playerLevelInterface.LevelData(0).informationData.accessPrice);

    ToMap("LeftArrow");  // a tap that stays on the map slides it back to the campaign: the slots are clicked by name
    Assert.Equal(new[] { " 0", "? 1", "- 2" }, Own.Take(3).Select(b => b.name));
    // Slot 1 asks for experience level 2, which shows on its label and in the refusal toast; no
    // pop-up opens.
    Assert.Equal("2", Own[1].GetComponent<OwnCircusController>().experienceLabel.text);
    Program.Click("? 1");
    Assert.Equal(LabelLocalizationManager.GetLabelWithInsertion("error_not_minimum_experience", "2"), Toast);
    Assert.False(MainReferences.PopUpManager.hasPopUpActive);

    // POINTS_PER_LEVEL points meet the level 2 requirement. Then 4 candies fail the price and
    // leave the wallet untouched, while 5 succeed and leave 0, so this slot costs 5 candies.
    Services.playerData.progression.experiencePoints = Experience.POINTS_PER_LEVEL;
    Services.wallet.IncreaseBy(Currency.NAME.CANDY, 4);
    ToMap("LeftArrow");
    Program.Click("? 1");
    Program.Click("AcceptButton");
    Assert.Equal("Not enough CANDY", Toast);
    Assert.Equal(4, Candies);
    Services.wallet.IncreaseBy(Currency.NAME.CANDY, 1);
    Program.Click("? 1");
    Program.Click("AcceptButton");
    EngineLoop.Run(1f);
    Assert.Equal(0, Candies);
    Assert.Equal(2, Services.playerLevelInterface.NumberOfLevels());

    // After a restart, the count of 7 stored under this key shows on the second slot's
    // CurrencyGenerator only.
    PlayerPrefs.SetInt("PFO_CG_C1", 7);
    Start("Alice");
    Assert.Equal(new[] { 0, 7, 0 }, Own.Take(3).Select(b => b.GetComponent<CurrencyGenerator>().stored));
  }

  [Fact]
  public void PromotingAnOwnCircusPaysSetsItsVisibilityAndReuploadsIt()
  {
    Start("Alice");
    PlayerPrefs.SetInt("PFO_CG_C0", 3);
    SaveCircuses(1);
    ToMap("LeftArrow");
    Program.Tap(-6f, 2f);
    OwnCircusMenu menu = UnityEngine.Object.FindObjectOfType<OwnCircusMenu>();
    // The value stored under the first slot's key shows as 3 accumulated tickets, and the saved,
    // uploaded circus reads Online.
    Assert.Equal(new[] { "Online", "3 / 50" }, new[] { menu.indicatorLabel.text, menu.ticketsAccumulatedLabel.text });
    Assert.True(menu.collectButton.activeInHierarchy && menu.promotePanel.activeInHierarchy);
    Program.Click("OpenCircusButton");
    Assert.Equal(MODE.TEST_OWN, Mode);
    // One candy short of BOOSTING_VISIBILITY_PRICE: the purchase is refused with a toast, nothing
    // is taken and the level stays unpromoted.
    Services.wallet.IncreaseBy(Currency.NAME.CANDY, Code91Parameters.BOOSTING_VISIBILITY_PRICE - 1);
    Program.Click("PromoteButton");
    Program.Click("PurchaseButton");
    Assert.Equal("Not enough Candies", Toast);
    Assert.Equal(Code91Parameters.BOOSTING_VISIBILITY_PRICE - 1, Candies);
    Assert.False(Game.player.levelData.informationData.levelVisibilityData.isLevelBeingPromoted);

    Services.wallet.IncreaseBy(Currency.NAME.CANDY, 1);
    Program.Click("PromoteButton");
    Program.Click("PurchaseButton");
    EngineLoop.Run(1f);
    Assert.Equal(0, Candies);
    VisibilityData visibility = Game.player.levelData.informationData.levelVisibilityData;
    Assert.True(visibility.isLevelBeingPromoted);
    Assert.Contains("lastPromotionString\\u0022:\\u0022" + visibility.lastPromotionString, Server);
    // Once the circus is promoted, its promote button is gone.
    Assert.Null(GameObject.Find("PromoteButton"));

    CultureInfo culture = CultureInfo.CurrentCulture;
    CultureInfo.CurrentCulture = new CultureInfo("th-TH");  // the same player, his phone now set to Thai (another calendar)
    // The culture is restored in finally, even when an assertion fails, so later tests run with
    // the machine's culture.
    try
    {
      Start("Alice");
      ToMap("LeftArrow");
      // The stored promotion must still read as active after a restart under the Thai culture.
      Assert.True(Own[0].GetComponent<OwnCircusController>().isLevelPromoted);
    }
    finally { CultureInfo.CurrentCulture = culture; }
  }

  [Fact]
  public void MyCircusesOpensTheFirstOwnCircusOnStartAndAnOfflineOneCannotBePromoted()
  {
    Start("Alice", true);
    Assert.Equal(MODE.TEST_OWN, Mode);
    // With no own circus yet, the first-own-circus start falls back to the demo level.
    Assert.Equal(MyCircuses.DEMO_LEVEL, Game.player.levelData.identifier);
    Program.Click("PromoteButton");
    // The demo level is not online, so promoting it only raises a toast.
    Assert.Equal(LabelLocalizationManager.GetLabel("error_level_is_not_online"), Toast);
    Assert.False(MainReferences.PopUpManager.hasPopUpActive);

    SaveCircuses(2);
    Start("Alice", true);
    Assert.Equal(MODE.TEST_OWN, Mode);
    // With two saved circuses, the start opens the first, the same level as the first own map
    // button.
    Assert.Equal(Services.playerLevelInterface.LevelData(0).identifier, Game.player.levelData.identifier);
    Assert.Equal(Own[0].levelToLoad, Game.player.levelData.identifier);
  }

  [Fact]
  public void VisitorPaysAccessOnceWinsATrophySpinsTheRouletteAndTheOwnerEarnsTheVisit()
  {
    Start("Alice");
    string circus = SaveCircuses(1)[0];
    Start("Bob");
    ToMap("RightArrow");
    // Bob's PvP section holds exactly Alice's one circus.
    Assert.Equal(circus, Assert.Single(Pvp).levelToLoad);
    PayAndPlay(-6f, 2f);
    // Without enough tickets the try is refused with a toast, the level is not started and no paid
    // price reaches the server.
    Assert.Equal(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", "tickets"), Toast);
    Assert.False(Game.player.initialized);
    Assert.DoesNotContain("paidPrice", Server);

    // One balloon, so the price is the initial circus price plus one balloon's increment.
    int price = Code91Parameters.INITIAL_CIRCUS_PRICE + Code91Parameters.PRICE_INCREMENT_PER_BALLOON_IN_CIRCUS;
    // The price plus CostOfExtraSpin - 2 leaves CostOfExtraSpin - 2 after paying, before the
    // popped balloon's reward.
    Services.wallet.IncreaseBy(Currency.NAME.TICKET, price + Roulette.CostOfExtraSpin - 2);
    PayAndPlay(-6f, 2f);
    Assert.True(Game.player.initialized);
    // The paid price is written to the server as a plain number field.
    Assert.Contains("\"paidPrice\": " + price, Server);
    Assert.True(RunUntil(() => GameObject.Find("SpinButton") != null));
    // The win gives one trophy, which is uploaded as well.
    Assert.Equal(1, Services.playerData.progression.trophies);
    Assert.Contains("\"trophies\": 1", Server);
    int tickets = Tickets;
    Assert.Equal(Roulette.CostOfExtraSpin - 2 + Code91Parameters.CURRENCY_GIVEN_PER_BALLOON_POPPED, tickets);  // the access paid, a ticket a popped balloon
    Program.Click("ExitButton");
    Program.Click("SpinButton");
    EngineLoop.Run(3f);
    // The first spin is free, so the ticket count is unchanged after it.
    Assert.Equal(tickets, Tickets);
    // Taking tickets - CostOfExtraSpin + 1 leaves CostOfExtraSpin - 1, one short of an extra spin;
    // adding one makes it exact, and the spin leaves 0.
    Services.wallet.DecreaseBy(Currency.NAME.TICKET, tickets - Roulette.CostOfExtraSpin + 1);
    Program.Click("ExtraSpinButton");
    Assert.Equal("Not enough Tickets", Toast);
    Services.wallet.IncreaseBy(Currency.NAME.TICKET, 1);
    Program.Click("ExtraSpinButton");
    Assert.Equal(0, Tickets);

    ToMap("RightArrow");
    Services.wallet.IncreaseBy(Currency.NAME.TICKET, price);
    // The circus was already paid for in this session, so the tap stays on the map and takes no
    // tickets.
    Program.Tap(-6f, 2f);
    Assert.Equal(MODE.MAP_LEVEL_SELECTION, Mode);
    Assert.Equal(price, Tickets);

    Start("Alice");
    ToMap("LeftArrow");
    // Alice's restart credits TICKETS_GIVEN_TO_OWNER_PER_VISITOR for Bob's one visit and shows +1;
    // the next restart adds nothing, so a visit is paid once.
    Assert.Equal(Code91Parameters.TICKETS_GIVEN_TO_OWNER_PER_VISITOR, Tickets);
    Assert.Equal("+1", GameObject.Find("RewardAmount").GetComponent<UILabel>().text);
    Start("Alice");
    ToMap("LeftArrow");
    Assert.Equal(Code91Parameters.TICKETS_GIVEN_TO_OWNER_PER_VISITOR, Tickets);
  }

  [Fact]
  public void ReloadDownloadsNewCircusesAndNextCircusMovesToTheOtherOne()
  {
    Start("Bob");
    ToMap("RightArrow");
    Assert.Empty(Pvp);
    // To upload as Alice mid-test, both the name variable and the device authorization are
    // switched to her, then back to Bob.
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Alice");
    new GameSparkAuthentication().AuthorizeDevice("Alice");
    EngineLoop.Run(0.5f);
    LevelUploadProtocol upload = new LevelUploadProtocol();
    upload.Init("PLAYER");
    for (int i = 0; i < 2; i++) { upload.UploadLevelData(Circus()); EngineLoop.Run(0.5f); }
    Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Bob");
    new GameSparkAuthentication().AuthorizeDevice("Bob");
    EngineLoop.Run(0.5f);

    Program.Click("ReloadPvpButton");
    EngineLoop.Run(1f);
    // Reload fetches the two new circuses without a restart.
    Assert.Equal(2, Pvp.Count);
    Services.wallet.IncreaseBy(Currency.NAME.TICKET, 12);
    PayAndPlay(-6f, 2f);
    Assert.True(RunUntil(() => GameObject.Find("SpinButton") != null));
    Program.Click("ExitButton");
    Program.Click("SpinButton");
    EngineLoop.Run(3f);
    Program.Click("NextCircusButton");
    // NextCircus loads the second circus in play mode, uninitialized until its tap to play.
    Assert.Equal(Pvp[1].levelToLoad, Game.player.levelData.identifier);
    Assert.Equal(MODE.PLAY, Mode);
    Assert.False(Game.player.initialized);

    PayAndPlay(0f, 0f);  // the last circus: from its second win the roulette is back on screen, and there is no next circus
    Assert.True(RunUntil(() => GameObject.Find("SpinButton") != null));
    EngineLoop.Run(0.5f);
    // Half a second after the spin button shows, the roulette stands at y -0.5.
    Assert.Equal(-0.5f, GameObject.Find("Roulette").transform.position.y);
    Program.Click("SpinButton");
    EngineLoop.Run(3f);
    // With no circus after the last one, Click returns false and the game stays on the result
    // screen.
    Assert.False(Program.Click("NextCircusButton"));
    Assert.Equal(MODE.RESULT, Mode);
  }
}
