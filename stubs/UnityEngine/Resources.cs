// Stand-in for UnityEngine.Resources and TextAsset: text files shipped under <program folder>/Resources, and the
// object registry for FindObjectsOfTypeAll.
using System;
using System.IO;

namespace UnityEngine
{
  public class TextAsset : Object
  {
    readonly string content;
    public TextAsset() : this("") { }
    public TextAsset(string text) { content = text; }
    public string text { get { return content; } }
    public override string ToString() { return content; }
  }

  public static class Resources
  {
    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    public static Object Load(string path, Type systemTypeInstance)
    {
      // Unlike Unity, which loads any asset type from Resources, this stub only ever returns a
      // TextAsset, and it returns null whenever the requested type cannot hold one.
      if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
      string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
      string dir = Path.GetDirectoryName(full);
      if (!Directory.Exists(dir)) return null;
      foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
        if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full))
          return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(full) };
      return null;
    }

    public static Object[] FindObjectsOfTypeAll(Type type) { return (Object[])EngineLoop.ToArray(EngineLoop.LiveObjects(type, true), type); }
    public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }
  }
}
