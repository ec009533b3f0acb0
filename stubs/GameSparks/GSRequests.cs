// Stand-in for the GameSparks SDK's request classes (GameSparks.Api.Requests): each setter fills the request's JSON,
// Send hands it to the in-process GameSparksServer; not the real service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
  public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
  {
    public LogEventRequest() : base(".LogEventRequest") { }
    public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
    public LogEventRequest SetEventAttribute(string key, string value) { return Set(key, value); }
    public LogEventRequest SetEventAttribute(string key, long value) { return Set(key, value); }
  }

  public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
  {
    public AccountDetailsRequest() : base(".AccountDetailsRequest") { }
  }

  public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
  {
    // The real SDK sends the device's unique id; here each local player name is its own device.
    public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
    {
      Set("deviceId", "device-" + GameSparksServer.LocalPlayerName());
    }
    public DeviceAuthenticationRequest SetDisplayName(string v) { return Set("displayName", v); }
  }

  public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
  {
    public GooglePlayConnectRequest() : base(".GooglePlayConnectRequest") { }
    public GooglePlayConnectRequest SetCode(string v) { return Set("code", v); }
    public GooglePlayConnectRequest SetDisplayName(string v) { return Set("displayName", v); }
    public GooglePlayConnectRequest SetRedirectUri(string v) { return Set("redirectUri", v); }
    public GooglePlayConnectRequest SetSyncDisplayName(bool v) { return Set("syncDisplayName", v); }
  }

  public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
  {
    public AuthenticationRequest() : base(".AuthenticationRequest") { }
    public AuthenticationRequest SetUserName(string v) { return Set("userName", v); }
    public AuthenticationRequest SetPassword(string v) { return Set("password", v); }
  }

  public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
  {
    public RegistrationRequest() : base(".RegistrationRequest") { }
    public RegistrationRequest SetUserName(string v) { return Set("userName", v); }
    public RegistrationRequest SetPassword(string v) { return Set("password", v); }
    public RegistrationRequest SetDisplayName(string v) { return Set("displayName", v); }
  }

  public class GetUploadUrlRequest : GSTypedRequest<GetUploadUrlRequest, GetUploadUrlResponse>
  {
    public GetUploadUrlRequest() : base(".GetUploadUrlRequest") { }
  }

  public class GetDownloadableRequest : GSTypedRequest<GetDownloadableRequest, GetDownloadableResponse>
  {
    public GetDownloadableRequest() : base(".GetDownloadableRequest") { }
    public GetDownloadableRequest SetShortCode(string v) { return Set("shortCode", v); }
  }

  public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
  {
    public LeaderboardDataRequest() : base(".LeaderboardDataRequest") { }
    public LeaderboardDataRequest SetLeaderboardShortCode(string v) { return Set("leaderboardShortCode", v); }
    public LeaderboardDataRequest SetEntryCount(long v) { return Set("entryCount", v); }
    public LeaderboardDataRequest SetOffset(long v) { return Set("offset", v); }
    public LeaderboardDataRequest SetSocial(bool v) { return Set("social", v); }
  }

  public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
  {
    public GetLeaderboardEntriesRequest() : base(".GetLeaderboardEntriesRequest") { }
    public GetLeaderboardEntriesRequest SetLeaderboards(List<string> v)
    {
      return Set("leaderboards", new JsonArray(v.Select(s => (JsonNode)s).ToArray()));
    }
    public GetLeaderboardEntriesRequest SetSocial(bool v) { return Set("social", v); }
  }
}
