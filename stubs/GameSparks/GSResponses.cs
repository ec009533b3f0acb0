// Stand-in for the GameSparks SDK's response classes (GameSparks.Api.Responses): typed views of the JSON answered by
// the in-process GameSparksServer; not the real service.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
  public class LogEventResponse : GSTypedResponse { }

  public class RegistrationResponse : GSTypedResponse { }

  public class GetLeaderboardEntriesResponse : GSTypedResponse { }

  /// <summary>
  /// The real response also exposes the user id, the auth token and whether the player is new; this
  /// one reads only the display name, though the server's answer also carries userId and authToken.
  /// </summary>
  public class AuthenticationResponse : GSTypedResponse
  {
    public string DisplayName { get { return BaseData.GetString("displayName"); } }
  }

  public class AccountDetailsResponse : GSTypedResponse
  {
    public string UserId { get { return BaseData.GetString("userId"); } }
    public long? Currency1 { get { return BaseData.GetLong("currency1"); } }
    public long? Currency2 { get { return BaseData.GetLong("currency2"); } }
  }

  public class GetUploadUrlResponse : GSTypedResponse
  {
    public string Url { get { return BaseData.GetString("url"); } }
  }

  public class GetDownloadableResponse : GSTypedResponse
  {
    public string Url { get { return BaseData.GetString("url"); } }
    public string ShortCode { get { return BaseData.GetString("shortCode"); } }
    public long? Size { get { return BaseData.GetLong("size"); } }
    public DateTime? LastModified
    {
      get { DateTime date; return DateTime.TryParse(BaseData.GetString("lastModified"), out date) ? date : (DateTime?)null; }
    }
  }

  public class LeaderboardDataResponse : GSTypedResponse
  {
    public GSEnumerable<_LeaderboardData> Data
    {
      get
      {
        var entries = BaseData.GetGSDataList("data");
        return entries == null ? null : new GSEnumerable<_LeaderboardData>(entries.Select(e => new _LeaderboardData(JsonNode.Parse(e.JSON).AsObject())));
      }
    }

    public class _LeaderboardData : GSData
    {
      public _LeaderboardData(JsonObject data) : base(data) { }
      public string UserName { get { return GetString("userName"); } }
      public long? GetNumberValue(string name) { return GetLong(name); }
    }
  }
}
