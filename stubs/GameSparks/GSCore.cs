// Stand-in for the GameSparks SDK core (GameSparks.Core): GS availability, GSData over JSON, typed requests and
// responses. Requests go to the small in-process GameSparksServer, not to the real service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameSparks.Core
{
  public static class GS
  {
    static Action<bool> gameSparksAvailable;

    static GS() { EngineLoop.OnReset += () => gameSparksAvailable = null; }

    // Each handler the game assigns is called on a later frame with the server's availability.
    public static Action<bool> GameSparksAvailable
    {
      get { return gameSparksAvailable; }
      // The handler is called only once per assignment and is never called again when availability
      // changes, unlike the real SDK, which calls it each time its connection to the service comes
      // up or goes down.
      set
      {
        gameSparksAvailable = value;
        if (value != null)
          EngineLoop.Post(() => value(!GameSparksServer.Unavailable), GameSparksServer.ANSWER_DELAY);
      }
    }
  }

  public class GSData
  {
    protected readonly JsonObject data;

    public GSData(JsonObject data) { this.data = data ?? new JsonObject(); }

    public string JSON { get { return data.ToJsonString(); } }

    public string GetString(string name)
    {
      return data[name] is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : null;
    }

    public long? GetLong(string name)
    {
      return data[name] is JsonValue v && v.GetValueKind() == JsonValueKind.Number ? (long?)Convert.ToInt64(v.GetValue<double>()) : null;
    }

    public int? GetInt(string name)
    {
      long? value = GetLong(name);
      return value == null ? (int?)null : (int)value.Value;
    }

    public GSData GetGSData(string name)
    {
      return data[name] is JsonObject o ? new GSData(o) : null;
    }

    public List<GSData> GetGSDataList(string name)
    {
      return data[name] is JsonArray a ? a.OfType<JsonObject>().Select(o => new GSData(o)).ToList() : null;
    }
  }

  public class GSEnumerable<T> : IEnumerable<T>
  {
    readonly List<T> items;

    public GSEnumerable(IEnumerable<T> items) { this.items = items.ToList(); }

    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public abstract class GSTypedResponse
  {
    GSData response = new GSData(null);

    internal void Init(JsonObject json) { response = new GSData(json); }

    public GSData BaseData { get { return response; } }
    public GSData Errors { get { return response.GetGSData("error"); } }
    public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
    public bool HasErrors { get { return Errors != null; } }
    public string JSONString { get { return response.JSON; } }
  }

  public abstract class GSTypedRequest<TRequest, TResponse>
    where TRequest : GSTypedRequest<TRequest, TResponse>
    where TResponse : GSTypedResponse, new()
  {
    readonly JsonObject request = new JsonObject();

    protected GSTypedRequest(string requestClass) { request["@class"] = requestClass; }

    protected TRequest Set(string key, JsonNode value)
    {
      request[key] = value;
      return (TRequest)this;
    }

    /// <summary>
    /// The callback runs on a later engine frame, ANSWER_DELAY seconds on, and gets
    /// GameSparksServer's parsed answer, whereas the real SDK calls back once the service replies
    /// over its connection.
    /// </summary>
    public void Send(Action<TResponse> callback)
    {
      GameSparksServer.Send(request.ToJsonString(), json => {
        TResponse response = new TResponse();
        response.Init(json);
        if (callback != null)
          callback(response);
      });
    }
  }
}
