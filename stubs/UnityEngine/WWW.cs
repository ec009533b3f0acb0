// Stand-in for UnityEngine.WWW: a real HTTP GET (System.Net.Http), answered in the background; a coroutine
// waits on it until isDone. Every request goes to the scheme, host and port of the setting GAME_WWW_BASE
// (default http://127.0.0.1:8089, this machine), keeping the path and query.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
  public class WWW : CustomYieldInstruction
  {
    private static readonly HttpClient client = new HttpClient();

    private volatile bool done;
    private string failure;
    private byte[] data = new byte[0];

    public string url { get; private set; }
    public bool isDone { get { return done; } }
    public string error { get { return done ? failure : null; } }
    public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
    public override bool keepWaiting { get { return !done; } }

    public WWW(string url)
    {
      this.url = url;
      string address = Redirected(url);
      Task.Run(() => Get(address));
    }

    static string Redirected(string url)
    {
      string target = Environment.GetEnvironmentVariable("GAME_WWW_BASE");
      if (string.IsNullOrEmpty(target)) target = "http://127.0.0.1:8089";
      Uri to = new Uri(target);
      UriBuilder b = new UriBuilder(url) { Scheme = to.Scheme, Host = to.Host, Port = to.Port };
      return b.Uri.ToString();
    }

    async Task Get(string address)
    {
      try
      {
        using (HttpResponseMessage response = await client.GetAsync(address))
        {
          data = await response.Content.ReadAsByteArrayAsync();
          if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
        }
      }
      catch (Exception e)
      {
        while (e.InnerException != null) e = e.InnerException;
        failure = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
      }
      done = true;
    }

    public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
  }
}
