// Stand-in for UnityEngine.JsonUtility, handed on to System.Text.Json with Unity's rules: public and [SerializeField]
// fields of serializable types (no properties, no dictionaries), nested [Serializable] classes, lists and arrays, enums as ints.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
  public static class JsonUtility
  {
    static readonly JsonSerializerOptions compact = Options(false), indented = Options(true);

    static JsonSerializerOptions Options(bool pretty)
    {
      var resolver = new DefaultJsonTypeInfoResolver();
      resolver.Modifiers.Add(UnityFields);
      return new JsonSerializerOptions
      {
        WriteIndented = pretty,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        TypeInfoResolver = resolver
      };
    }

    static void UnityFields(JsonTypeInfo info)
    {
      // Only object contracts are rewritten, so a list, array or dictionary passed straight to
      // ToJson is written here as a JSON array or object, whereas Unity's JsonUtility gives "{}"
      // for a top-level collection.
      if (info.Kind != JsonTypeInfoKind.Object) return;
      info.Properties.Clear();
      foreach (FieldInfo f in Cloner.SerializedFields(info.Type))
      {
        if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
        p.Get = f.GetValue;
        p.Set = f.SetValue;
        info.Properties.Add(p);
      }
      // Unity's serializer makes objects without a parameterless constructor without running one.
      Type t = info.Type;
      if (!t.IsValueType && !t.IsAbstract)
        info.CreateObject = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
          ? () => Activator.CreateInstance(t, true) : () => RuntimeHelpers.GetUninitializedObject(t);
    }

    public static string ToJson(object obj) { return ToJson(obj, false); }
    public static string ToJson(object obj, bool prettyPrint)
    {
      if (obj == null) return "";
      return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? indented : compact);
    }

    public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
    public static object FromJson(string json, Type type)
    {
      if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
      return JsonSerializer.Deserialize(json, type, compact);
    }

  }
}
