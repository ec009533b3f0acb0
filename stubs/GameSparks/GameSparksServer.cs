// Stand-in for the GameSparks backend (not the real service): a small in-process server behind the SDK stand-in.
// It keeps players, the GAME and PLAYER level pools, player data, visits, trophies and leaderboards in
// <GAME_SERVER_DIR>/server.json, serves the game parameters from GameSparks/parameters.json beside the program,
// and answers every request on a later frame from what it stored. GAME_SERVER_UNAVAILABLE=1 makes it unavailable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameSparks.Core
{
  internal static class GameSparksServer
  {
    internal const float ANSWER_DELAY = 0.1f;

    class Player
    {
      public string userId, deviceId, googleId, userName, password, displayName;
      public long currency1, currency2;
      public long? trophies, xpLevel;
      public Dictionary<string, string> playerData = new Dictionary<string, string>();
    }

    class Level
    {
      public string identifier, owner, json;
    }

    class Visit
    {
      public string creatorId, visitorId, levelIdentifier, time;
      public long paidPrice;
      public bool creatorReceivedCompensation;
    }

    class State
    {
      public Dictionary<string, Player> players = new Dictionary<string, Player>();
      public Dictionary<string, Dictionary<string, Level>> pools = new Dictionary<string, Dictionary<string, Level>>();
      public Dictionary<string, int> identifierCounters = new Dictionary<string, int>();
      public List<Visit> visits = new List<Visit>();
    }

    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    static readonly Dictionary<string, string> newPlayerData = new Dictionary<string, string> {
      { "progression", "{\"experiencePoints\":0,\"trophies\":0,\"unlockedInteractables\":[\"WEIGHT\"]}" },
      { "lastCollections", "" },
      { "levelResults", "{\"results\":[]}" },
      { "inventory", "{\"amounts\":[]}" },
      { "craftingInformation", "" },
    };

    static readonly Dictionary<string, string> leaderboardFields = new Dictionary<string, string> {
      { "LEADERBOARD_TROPHIES", "TROPHIES" },
      { "LEADERBOARD_XP_LEVEL", "XP_LEVEL" },
      { "LEADERBOARD_BEST_CIRCUS", "CIRCUS_POINTS" },
    };

    static State state;
    static string stateFolder;
    static string sessionUserId;

    static GameSparksServer()
    {
      EngineLoop.OnReset += () => { state = null; stateFolder = null; sessionUserId = null; };
    }

    /// <summary>
    /// The real SDK is unavailable when it has no connection to the service; here only this
    /// environment variable decides, and while it is set every request is answered with a timeout
    /// error.
    /// </summary>
    internal static bool Unavailable { get { return Environment.GetEnvironmentVariable("GAME_SERVER_UNAVAILABLE") == "1"; } }

    internal static string LocalPlayerName()
    {
      string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
      return string.IsNullOrEmpty(name) ? "Player" : name;
    }

    internal static void Send(string requestJson, Action<JsonObject> deliver)
    {
      EngineLoop.Post(() => {
        JsonObject answer = Answer(JsonNode.Parse(requestJson).AsObject());
        deliver(JsonNode.Parse(answer.ToJsonString()).AsObject());
      }, ANSWER_DELAY);
    }

    static JsonObject Answer(JsonObject request)
    {
      GSData req = new GSData(request);
      string type = req.GetString("@class");
      JsonObject response = new JsonObject { ["@class"] = type.Replace("Request", "Response") };
      if (Unavailable)
        return Error(response, "error", "timeout");
      Load();
      Player me;
      switch (type)
      {
        case ".DeviceAuthenticationRequest":
          string deviceId = req.GetString("deviceId");
          return SignIn(response, FindOrCreate(p => p.deviceId == deviceId, p => p.deviceId = deviceId), req.GetString("displayName"));
        case ".GooglePlayConnectRequest":
          // The real service redeems the code with Google; here PlayGamesPlatform.PlayerOfCode
          // maps the code straight to an account id, and a null result means the code is rejected.
          string googleId = GooglePlayGames.PlayGamesPlatform.PlayerOfCode(req.GetString("code"));
          if (googleId == null)
            return Error(response, "code", "NOTAUTHORIZED");
          // A Google account the server doesn't know, connected while a player is signed in, is linked to that player.
          if (state.players.TryGetValue(sessionUserId ?? "", out me) && !state.players.Values.Any(p => p.googleId == googleId))
            me.googleId = googleId;
          // With syncDisplayName set, the display name becomes the Google account id itself,
          // whereas the real service takes the name from the Google profile.
          return SignIn(response, FindOrCreate(p => p.googleId == googleId, p => p.googleId = googleId),
                        request["syncDisplayName"]?.GetValue<bool>() == true ? googleId : req.GetString("displayName"));
        case ".RegistrationRequest":
          string userName = req.GetString("userName");
          if (state.players.Values.Any(p => p.userName == userName))
            return Error(response, "USERNAME", "TAKEN");
          return SignIn(response, FindOrCreate(p => false, p => { p.userName = userName; p.password = req.GetString("password"); }), req.GetString("displayName"));
        case ".AuthenticationRequest":
          me = state.players.Values.FirstOrDefault(p => p.userName != null && p.userName == req.GetString("userName") && p.password == req.GetString("password"));
          return me == null ? Error(response, "DETAILS", "UNRECOGNISED") : SignIn(response, me, null);
      }

      if (sessionUserId == null || !state.players.TryGetValue(sessionUserId, out me))
        return Error(response, "authentication", "NOTAUTHORIZED");
      switch (type)
      {
        case ".LogEventRequest":
          return LogEvent(response, req, me);
        case ".AccountDetailsRequest":
          response["userId"] = me.userId;
          response["displayName"] = me.displayName;
          response["currency1"] = me.currency1;
          response["currency2"] = me.currency2;
          JsonObject scriptData = new JsonObject();
          foreach (var entry in newPlayerData)
            scriptData[entry.Key] = me.playerData.GetValueOrDefault(entry.Key) ?? entry.Value;
          response["scriptData"] = scriptData;
          return response;
        case ".GetUploadUrlRequest":
          // The real service answers with an HTTP address to post a file to; this is a made-up
          // gamesparks-upload address, and the server has no request that reads it back.
          response["url"] = "gamesparks-upload://" + me.userId + "/" + Guid.NewGuid().ToString("N");
          return response;
        case ".LeaderboardDataRequest":
          List<JsonObject> entries = Leaderboard(req.GetString("leaderboardShortCode"));
          if (entries == null)
            return Error(response, "leaderboardShortCode", "INVALID");
          int offset = (int)(req.GetLong("offset") ?? 0), count = (int)(req.GetLong("entryCount") ?? 10);
          response["data"] = new JsonArray(entries.Skip(offset).Take(count).ToArray());
          return response;
        case ".GetLeaderboardEntriesRequest":
          foreach (JsonNode board in request["leaderboards"]?.AsArray() ?? new JsonArray())
          {
            string shortCode = board.GetValue<string>();
            response[shortCode] = Leaderboard(shortCode)?.FirstOrDefault(e => e["userId"].GetValue<string>() == me.userId) ?? new JsonObject();
          }
          return response;
        case ".GetDownloadableRequest":
          return Error(response, "shortCode", "INVALID");  // the server holds no downloadable files
      }
      return Error(response, "@class", "INVALID");
    }

    static JsonObject LogEvent(JsonObject response, GSData req, Player me)
    {
      string key = req.GetString("eventKey") ?? "";
      string pool = key.StartsWith("GAME_") ? "GAME" : key.StartsWith("PLAYER_") ? "PLAYER" : null;
      string action = pool == null ? key : key.Substring(pool.Length + 1);
      Level level;
      JsonObject scriptData = new JsonObject();
      switch (action)
      {
        case "LEVELS_INFO" when pool != null:
          scriptData["RemoteLevelInfo"] = new JsonArray(Pool(pool).Values.Where(l => pool == "GAME" || l.owner == me.userId)
            .Select(l => (JsonNode)new JsonObject { ["identifier"] = l.identifier, ["modificationDate"] = Information(l)?.GetString("modificationDate") })
            .ToArray());
          break;
        case "LEVEL_DOWNLOAD" when pool != null:
          if (!Pool(pool).TryGetValue(req.GetString("ID") ?? "", out level))
            return Error(response, "ID", "NOT_FOUND");
          scriptData["Level"] = level.json;
          break;
        case "LEVELS_DOWNLOAD" when pool == "GAME":
          scriptData["RemoteLevels"] = Container(Pool(pool).Values);
          break;
        case "PvP_LEVELS_DOWNLOAD":
          scriptData["RemoteLevels"] = Container(PvPSelection(me));
          break;
        case "LEVEL_IDENTIFIER_CREATE" when pool != null:
          int number = state.identifierCounters.GetValueOrDefault(pool) + 1;
          state.identifierCounters[pool] = number;
          scriptData["RemoteIdentifier"] = pool + "_LEVEL_" + number.ToString("D10");
          break;
        case "LEVEL_UPLOAD" when pool != null:
          string json = req.GetString("LEVEL");
          string identifier = string.IsNullOrEmpty(json) ? null : new GSData(JsonNode.Parse(json).AsObject()).GetString("identifier");
          if (string.IsNullOrEmpty(identifier))
            return Error(response, "LEVEL", "INVALID");
          Pool(pool).TryGetValue(identifier, out level);
          Pool(pool)[identifier] = new Level { identifier = identifier, owner = level == null ? me.userId : level.owner, json = json };
          break;
        case "LEVEL_DELETE" when pool != null:
          if (!Pool(pool).TryGetValue(req.GetString("ID") ?? "", out level))
            return Error(response, "ID", "NOT_FOUND");
          if (level.owner != me.userId)
            return Error(response, "ID", "NOT_OWNER");
          Pool(pool).Remove(level.identifier);
          break;
        case "PUSH_PLAYERDATA":
          me.currency1 = req.GetLong("ticket") ?? me.currency1;
          me.currency2 = req.GetLong("candy") ?? me.currency2;
          foreach (string name in newPlayerData.Keys)
            me.playerData[name] = req.GetString(name);
          break;
        case "PUSH_LEVEL_STATISTICS":
          GSData visit = new GSData(JsonNode.Parse(req.GetString("LEVEL_STATISTIC") ?? "{}").AsObject()).GetGSData("container");
          if (visit == null)
            return Error(response, "LEVEL_STATISTIC", "INVALID");
          state.visits.Add(new Visit { creatorId = visit.GetString("creatorId"), visitorId = me.userId, levelIdentifier = visit.GetString("levelIdentifier"),
                                       paidPrice = visit.GetLong("paidPrice") ?? 0, time = DateTime.UtcNow.ToString("o") });
          break;
        case "REQUEST_CIRCUS_EARNINGS":
          List<Visit> unpaid = state.visits.Where(v => v.creatorId == me.userId && !v.creatorReceivedCompensation).ToList();
          unpaid.ForEach(v => v.creatorReceivedCompensation = true);
          scriptData["EARNINGS"] = unpaid.Count;
          break;
        case "SYDANO_PARAMETERS_DOWNLOAD":
          foreach (var parameter in Settings()["parameters"].AsObject())
            scriptData[parameter.Key] = parameter.Value is JsonObject ? parameter.Value.ToJsonString() : parameter.Value.DeepClone();
          break;
        case "TROPHY_INCREMENT_EVENT":
          me.trophies = (me.trophies ?? 0) + (req.GetLong("TROPHIES") ?? 0);
          break;
        case "XP_LEVEL_EVENT":
          me.xpLevel = req.GetLong("XP_LEVEL") ?? me.xpLevel;
          break;
        default:
          return Error(response, "eventKey", "INVALID");
      }
      Save();
      response["scriptData"] = scriptData;
      return response;
    }

    static JsonObject SignIn(JsonObject response, Player player, string displayName)
    {
      if (displayName != null)
        player.displayName = displayName;
      sessionUserId = player.userId;
      Save();
      response["userId"] = player.userId;
      response["displayName"] = player.displayName;
      // Each sign-in gets a new random token that no request checks. The server keeps a single
      // signed-in player for the whole process in sessionUserId, and each sign-in replaces it,
      // whereas the real service ties each session to its own token.
      response["authToken"] = Guid.NewGuid().ToString("N");
      return response;
    }

    static Player FindOrCreate(Func<Player, bool> match, Action<Player> create)
    {
      Player player = state.players.Values.FirstOrDefault(match);
      if (player != null)
        return player;
      player = new Player { userId = Guid.NewGuid().ToString("N").Substring(0, 24) };
      create(player);
      state.players[player.userId] = player;
      return player;
    }

    static JsonObject Error(JsonObject response, string key, string value)
    {
      response["error"] = new JsonObject { [key] = value };
      return response;
    }

    static Dictionary<string, Level> Pool(string pool)
    {
      if (!state.pools.ContainsKey(pool))
        state.pools[pool] = new Dictionary<string, Level>();
      return state.pools[pool];
    }

    static GSData Information(Level level)
    {
      return new GSData(JsonNode.Parse(level.json).AsObject()).GetGSData("informationData");
    }

    static string Container(IEnumerable<Level> levels)
    {
      return "{\"container\":[" + string.Join(",", levels.Select(l => l.json)) + "]}";
    }

    // Other players' circuses, the ones still promoted first, otherwise in a new random order each time.
    static IEnumerable<Level> PvPSelection(Player me)
    {
      int count = Settings()["pvpLevelsPerDownload"].GetValue<int>();
      return Pool("PLAYER").Values.Where(l => l.owner != me.userId)
        .OrderBy(l => System.Random.Shared.Next()).OrderByDescending(IsPromoted).Take(count).ToList();
    }

    static bool IsPromoted(Level level)
    {
      GSData visibility = Information(level)?.GetGSData("levelVisibilityData");
      DateTime since;
      return visibility != null && DateTime.TryParse(visibility.GetString("lastPromotionString"), System.Globalization.CultureInfo.InvariantCulture,
                                                    System.Globalization.DateTimeStyles.None, out since)
        && DateTime.UtcNow - since < TimeSpan.FromHours(visibility.GetLong("promotionDurationInHours") ?? 0);
    }

    static List<JsonObject> Leaderboard(string shortCode)
    {
      string field;
      if (shortCode == null || !leaderboardFields.TryGetValue(shortCode, out field))
        return null;
      return state.players.Values.Select(p => new { player = p, score = Score(p, field) }).Where(s => s.score != null)
        .OrderByDescending(s => s.score)
        .Select((s, i) => new JsonObject { ["userId"] = s.player.userId, ["userName"] = s.player.displayName, ["rank"] = i + 1, [field] = s.score })
        .ToList();
    }

    static long? Score(Player player, string field)
    {
      if (field == "TROPHIES")
        return player.trophies;
      if (field == "XP_LEVEL")
        return player.xpLevel;
      // Best circus: the visits to the player's most visited circus.
      var visitsPerCircus = state.visits.Where(v => v.creatorId == player.userId).GroupBy(v => v.levelIdentifier).Select(g => (long)g.Count()).ToList();
      return visitsPerCircus.Count == 0 ? (long?)null : visitsPerCircus.Max();
    }

    static JsonObject Settings()
    {
      return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "parameters.json"))).AsObject();
    }

    static void Load()
    {
      string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
      if (string.IsNullOrEmpty(folder))
        folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".circus-game", "server");
      if (state != null && folder == stateFolder)
        return;
      stateFolder = folder;
      string file = Path.Combine(folder, "server.json");
      state = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), jsonOptions) : new State();
    }

    static void Save()
    {
      Directory.CreateDirectory(stateFolder);
      File.WriteAllText(Path.Combine(stateFolder, "server.json"), JsonSerializer.Serialize(state, jsonOptions));
    }
  }
}
