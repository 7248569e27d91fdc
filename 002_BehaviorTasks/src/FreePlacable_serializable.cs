/*
 * Captures a free-placed object's name, local transform and saved settings in a form Unity can
 * serialize. Unity's serializer skips Dictionary fields, so the settings are copied into parallel
 * key and value lists before serialization and rebuilt from them afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FreePlacable_serializable : ISerializationCallbackReceiver
{
  public FreePlacable_serializable(FreePlacableBase freePlacable)
  {
    name = freePlacable.name;
    localPos = freePlacable.transform.localPosition;
    localRot = freePlacable.transform.localRotation;
    localScale = freePlacable.transform.localScale;
    // Calls the object's Save, so any side effects of saving happen when this is constructed.
    data = freePlacable.Save();
  }

  public string name;
  public Vector3 localPos;
  public Quaternion localRot;
  public Vector3 localScale;
  public Dictionary<string, string> data;

  [SerializeField]
  private List<string> dataKeys;
  [SerializeField]
  private List<string> dataValues;

  void ISerializationCallbackReceiver.OnBeforeSerialize()
  {
    dataKeys = new List<string>();
    dataValues = new List<string>();
    if (data == null) return;
    foreach (var pair in data) {
      dataKeys.Add(pair.Key);
      dataValues.Add(pair.Value);
    }
  }
  /// <summary>
  /// Pairs the entries by index, so the two lists must have equal length.
  /// </summary>
  void ISerializationCallbackReceiver.OnAfterDeserialize()
  {
    data = new Dictionary<string, string>();
    for (var i = 0; i < dataKeys.Count; i++) {
      data[dataKeys[i]] = dataValues[i];
    }
  }
}
