/*
 * Reads and writes values in a string-to-string dictionary under keys the caller chooses, so a
 * component can save its settings as text. When the key is absent, the Load methods return a
 * fallback: an empty string, zero, a default or null. Each Save method overwrites any earlier
 * value under its key.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomSerializeUtil
{
  public static string LoadString(Dictionary<string, string> data, string key)
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return "";

    return value;
  }

  public static bool LoadBool(Dictionary<string, string> data, string key, bool defaultValue)
  {
    string value = "";
    // bool.Parse ignores case, so the "True" or "False" text that SaveData writes reads back
    // correctly, and any other text throws.
    if (!data.TryGetValue(key, out value)) return defaultValue;

    return bool.Parse(value);
  }

  public static int LoadInt(Dictionary<string, string> data, string key)
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return 0;

    return int.Parse(value);
  }

  /// <summary>
  /// float.Parse and the ToString in SaveData both use the current culture, so text written under
  /// one culture can fail to parse, or be misread, under a culture that uses a comma as its decimal
  /// separator.
  /// </summary>
  public static float LoadFloat(Dictionary<string, string> data, string key)
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return 0f;

    return float.Parse(value);
  }

  public static double LoadDouble(Dictionary<string, string> data, string key)
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return 0;

    return double.Parse(value);
  }

  public static T LoadEnum<T>(Dictionary<string, string> data, string key)
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return default(T);

    return (T)System.Enum.Parse(typeof(T), value);
  }

  /// <summary>
  /// Expects text of the form name@TypeName, as SaveLinkableObject writes it. Text without '@'
  /// throws on the index, and a type name other than T's short name yields null.
  /// </summary>
  public static T LoadLinkableObject<T>(Dictionary<string, string> data, string key) where T : Object
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return null;

    var valueElements = value.Split('@');
    var elementValue = valueElements[0];
    var elementType = valueElements[1];
    if (typeof(T).Name != elementType) return null;

    return ObjectPoolForCustomSerialize.instance.GetObj<T>(elementValue);
  }

  public static T LoadByJson<T>(Dictionary<string, string> data, string key) where T : new()
  {
    string value = "";
    if (!data.TryGetValue(key, out value)) return default(T);

    return JsonUtility.FromJson<T>(value);
  }

  /// <summary>
  /// Enums, bools and numbers are stored as their ToString text, which the matching Load methods
  /// parse back. An enum is stored as its member name.
  /// </summary>
  public static void SaveData<T>(Dictionary<string, string> data, string key, T value)
  {
    data[key] = value.ToString();
  }

  public static void SaveEnum<T>(Dictionary<string, string> data, string key, T value)
  {
    SaveData(data, key, value);
  }

  public static void SaveLinkableObject<T>(Dictionary<string, string> data, string key, T value) where T : Object
  {
    // A null object writes nothing, so LoadLinkableObject later finds no key and returns null.
    if (value == null) return;

    // The object is registered in the pool under its name when the pool has nothing by that name
    // yet, so that loading can find it again by name.
    var registeredValue = ObjectPoolForCustomSerialize.instance.GetObj<T>(value.name);
    if (registeredValue == null) {
      ObjectPoolForCustomSerialize.instance.AddObj(value);
      ObjectPoolForCustomSerialize.instance.Apply();
    }
    data[key] = value.name + "@" + typeof(T).Name;
  }


  public static void SaveByJson<T>(Dictionary<string, string> data, string key, T value) where T : new()
  {
    data[key] = JsonUtility.ToJson(value);
  }
}
