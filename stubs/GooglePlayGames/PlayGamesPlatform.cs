// Stand-in for the Google Play Games plugin (GooglePlayGames): signs in the local player named by GAME_PLAYER_NAME
// (default "Player"); its server auth code is one the in-process GameSparks server accepts for that player.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
  public class PlayGamesPlatform
  {
    const string CODE_PREFIX = "gpg-auth:";
    static PlayGamesPlatform instance;

    public static PlayGamesPlatform Instance
    {
      get { return instance ?? (instance = new PlayGamesPlatform()); }
    }

    public static void InitializeInstance(PlayGamesClientConfiguration configuration)
    {
      instance = new PlayGamesPlatform();
    }

    public static PlayGamesPlatform Activate()
    {
      return Instance;
    }

    public string GetServerAuthCode()
    {
      string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
      return CODE_PREFIX + (string.IsNullOrEmpty(name) ? "Player" : name) + ":" + Guid.NewGuid().ToString("N");
    }

    // The Google player behind a code from GetServerAuthCode, or null for any other code.
    internal static string PlayerOfCode(string code)
    {
      if (code == null || !code.StartsWith(CODE_PREFIX) || code.LastIndexOf(':') < CODE_PREFIX.Length)
        return null;
      return code.Substring(CODE_PREFIX.Length, code.LastIndexOf(':') - CODE_PREFIX.Length);
    }
  }
}

namespace GooglePlayGames.BasicApi
{
  public struct PlayGamesClientConfiguration
  {
    public class Builder
    {
      public Builder RequestIdToken() { return this; }
      public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
      public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
    }
  }
}
