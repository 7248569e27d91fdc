/*
 * Serialized enemy table that, after deserialization, indexes enemies by name and rolls gold drops
 * from each enemy's two-element range, falling back to defaultGold for unknown names.
 */
using System.Collections.Generic;
using System;

[Serializable]
public sealed class EnemyGroupData : UnityEngine.ISerializationCallbackReceiver
{
  [Serializable]
  public sealed class EnemyData
  {
    public string name; //! 敵の名前
    public int[] gold; //! 落とすゴールドの下限値と上限値
  }
  
  [UnityEngine.SerializeField]
  int[] defaultGold;
  [UnityEngine.SerializeField]
  List<EnemyData> enemies; //!< 敵のデータのリスト
  readonly Dictionary<string, EnemyData> enemiesDict_ = new Dictionary<string, EnemyData>(17);


  /// <summary>
  /// ランダムな所持ゴールドを返す
  /// </summary>
  public int GetRandomGold(string enemyName)
  {
    var gold = defaultGold;

    EnemyData data = null;
    if (enemiesDict_.TryGetValue (enemyName, out data)) {
      gold = data.gold;
    }

    // The int overload of Random.Range excludes its maximum, so the +1 makes the upper bound
    // inclusive, e.g. [10,20] yields 10 to 20.
    return UnityEngine.Random.Range(gold[0], gold[1] + 1);
  }


  void UnityEngine.ISerializationCallbackReceiver.OnAfterDeserialize()
  {
    enemiesDict_.Clear ();
    
    foreach (var sp in enemies) {
      // Dictionary.Add throws on a repeated enemy name.
      enemiesDict_.Add (sp.name, sp);
    }
  }
  
  void UnityEngine.ISerializationCallbackReceiver.OnBeforeSerialize ()
  {
  }


}
