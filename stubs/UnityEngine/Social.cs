// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (no platform sign-in or leaderboard service
// here): Authenticate signs in a local player named by GAME_PLAYER_NAME (default "Player") with the id
// "local-<name>"; answers come on a later frame; LoadScores answers no scores.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
  /// <summary>
  /// 63: Declares no members in this stub, unlike Unity's IScore, which carries the leaderboard id,
  /// value, user id, date and rank.
  /// </summary>
  public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

  public interface IUserProfile
  {
    string userName { get; }
    string id { get; }
    bool isFriend { get; }
    UserState state { get; }
    Texture2D image { get; }
  }

  public interface ILocalUser : IUserProfile
  {
    void Authenticate(Action<bool> callback);
    void LoadFriends(Action<bool> callback);
    IUserProfile[] friends { get; }
    bool authenticated { get; }
  }

  public interface IScore { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
  public class LocalUser : ILocalUser
  {
    public string userName { get; private set; } = string.Empty;
    public string id { get; private set; } = string.Empty;
    public bool isFriend { get { return false; } }
    public UserState state { get; private set; } = UserState.Offline;
    public Texture2D image { get { return null; } }
    public IUserProfile[] friends { get; private set; } = new IUserProfile[0];
    public bool authenticated { get; private set; }

    public void Authenticate(Action<bool> callback)
    {
      string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
      if (string.IsNullOrEmpty(name)) name = "Player";
      EngineLoop.Post(() =>
      {
        userName = name;
        id = "local-" + name;
        state = UserState.Online;
        authenticated = true;
        if (callback != null) callback(true);
      });
    }

    public void LoadFriends(Action<bool> callback)
    {
      EngineLoop.Post(() => { if (callback != null) callback(authenticated); });
    }
  }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
  /// <summary>
  /// Empty and internal in this stub, unlike Unity's public GameCenterPlatform, which offers Game
  /// Center calls.
  /// </summary>
  internal static class GameCenterPlatform { }
}

namespace UnityEngine
{
  public static class Social
  {
    private static ILocalUser user;

    static Social() { EngineLoop.OnReset += () => user = null; }

    public static ILocalUser localUser { get { return user ?? (user = new SocialPlatforms.Impl.LocalUser()); } }

    public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
    {
      EngineLoop.Post(() => { if (callback != null) callback(new IScore[0]); });
    }
  }
}
