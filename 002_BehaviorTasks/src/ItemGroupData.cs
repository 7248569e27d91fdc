/*
 * Serialized item pricing table: named items are indexed into a dictionary after deserialization
 * for lookup by name, and each item class takes its price from its own field.
 */
using System.Collections.Generic;
using System;

[Serializable]
public sealed class ItemGroupData : UnityEngine.ISerializationCallbackReceiver
{
  [Serializable]
  public sealed class ItemData
  {
    public string name;
    public int price = 999;
  }
  
  [UnityEngine.SerializeField]
  List<ItemData> items;
  public int defaultPrice = 10; // 設定されていないアイテムのデフォルト値
  public float goldLife_sec = 1; // ゴールドの持続時間
  public int price_S = 99;
  public int price_A = 99;
  public int price_B = 99;
  public int price_C = 99;
  public int price_D = 99;
  readonly Dictionary<string, ItemData> itemsDict_ = new Dictionary<string, ItemData>(100);

  /// <summary>
  /// アイテムのクラスから価格を取得する
  /// </summary>
  public int GetPriceByClass(ItemClass itemClass)
  {
    // Classes S through D each map to their own field; any other class value gets defaultPrice.
    if(itemClass == ItemClass.S) return price_S;
    if(itemClass == ItemClass.A) return price_A;
    if(itemClass == ItemClass.B) return price_B;
    if(itemClass == ItemClass.C) return price_C;
    if(itemClass == ItemClass.D) return price_D;
    
    return defaultPrice;
  }

  /// <summary>
  /// 指定名のアイテムデータを取得する
  /// </summary>
  public ItemData GetItemData(string name)
  {
    // Reads the dictionary filled in OnAfterDeserialize, so lookups only see items present at the
    // last deserialization.
    return itemsDict_.GetInstanceValue (name);
  }

  void UnityEngine.ISerializationCallbackReceiver.OnAfterDeserialize()
  {
    itemsDict_.Clear ();
    
    foreach (var item in items) {
      // A repeated item name makes Dictionary.Add throw.
      itemsDict_.Add (item.name, item);
    }
  }
  
  void UnityEngine.ISerializationCallbackReceiver.OnBeforeSerialize ()
  {
  }

}
