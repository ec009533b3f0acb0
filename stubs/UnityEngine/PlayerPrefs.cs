// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
  public static class PlayerPrefs
  {
    sealed class Store
    {
      public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
      public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
      public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
    }

    static Store store;
    static string storePath;

    static Store Current()
    {
      string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
      if (store == null || path != storePath)
      {
        storePath = path;
        store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
      }
      return store;
    }

    internal static void Drop() { store = null; storePath = null; }

    static void Write() { File.WriteAllText(storePath, JsonSerializer.Serialize(store)); }

    public static int GetInt(string key, int defaultValue = 0) { return Current().ints.TryGetValue(key, out int v) ? v : defaultValue; }
    public static string GetString(string key, string defaultValue = "") { return Current().strings.TryGetValue(key, out string v) ? v : defaultValue; }

    /// <summary>
    /// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save or
    /// quit.
    /// </summary>
    public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Write(); }
    public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; Write(); }

    public static void Save() { Current(); Write(); }

    static void Remove(string key)
    {
      Store s = Current();
      s.ints.Remove(key);
      s.floats.Remove(key);
      s.strings.Remove(key);
    }
  }
}
