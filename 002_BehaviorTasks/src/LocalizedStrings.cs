/*
 * Loads a JSON object of localized strings in which each key maps to one string or an array of
 * variants. Lookups go through a static Get that uses whichever instance ran Initialize last. When
 * a key has several variants, each lookup picks one at random.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class LocalizedStrings : UnityEngine.MonoBehaviour
{
  // ===============================================================
  // Inspector
  // ===============================================================
  [UnityEngine.SerializeField]
  TextAsset jsonAsset;

  // ===============================================================
  // メンバ変数
  // ===============================================================
  private readonly Dictionary<string, List<string>> strings_ = new Dictionary<string, List<string>>(153);
  private static LocalizedStrings activeInstance_ = null;
  
  // ===============================================================
  // プロパティ
  // ===============================================================
  public string this[string key] {
    // Routes through the static active instance, not necessarily this one.
    get {
      return Get (key);
    }
  }

  // ===============================================================
  // 静的メソッド
  // ===============================================================
  public static string Get(string key)
  {
    // activeInstance_ is null until some instance's Initialize has run.
    return activeInstance_._Get (key);
  }

  // ===============================================================
  // パブリックメソッド
  // ===============================================================
  public void Initialize()
  {
    Dictionary <string,object> dictionary = MiniJSON.Json.Deserialize (jsonAsset.text) as Dictionary <string,object>;
    
    foreach (KeyValuePair <string,object> entry in dictionary) {
      var value = entry.Value;
      var strs = new List<string>(1);
      
      if (value is string) {
        strs.Add (value as string);
      } else if(value is List<object>) {
        var items = value as List<object>;
        foreach (var list_value in items) {
          // Non-string array elements become null entries because of the as cast.
          strs.Add (list_value as string);
        }
      } else {
        // Values that are neither a string nor an array, such as numbers or nested objects, are
        // skipped.
        continue;
      }
      
      // Calling Initialize a second time would re-add existing keys, and Dictionary.Add throws on
      // those.
      strings_.Add (entry.Key, strs);
    }
    activeInstance_ = this;
  }

  // ===============================================================
  // プライベートメソッド
  // ===============================================================
  string _Get(string key)
  {
    var contained = strings_.GetInstanceValue (key);
    if(contained == null) return "not-found";
    
    if (contained.Count == 1) {
      return contained[0];
    }

    // Random.Range with ints excludes the maximum, so three variants give an index of 0, 1 or 2.
    var randIndex = UnityEngine.Random.Range(0, contained.Count);
    return contained[randIndex];
  }

}
