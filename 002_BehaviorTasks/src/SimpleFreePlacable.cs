/*
 * Free-placed object whose only saved setting is whether it is active when the scene starts, which
 * defaults to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleFreePlacable : FreePlacableBase {
  public bool activeOnStart = true;
  
  /// <summary>
  /// The setting is applied only here, so a Load after Start changes the field but not the active
  /// state.
  /// </summary>
  void Start()
  {
    gameObject.SetActive(activeOnStart);
  }

  public override void Load(Dictionary<string, string> data)
  {
    if (data == null) return;

    activeOnStart = CustomSerializeUtil.LoadBool(data, "activeOnStart", true);
  }

  public override Dictionary<string, string> Save()
  {
    var data = new Dictionary<string, string>();
    CustomSerializeUtil.SaveData<bool>(data, "activeOnStart", activeOnStart);

    return data;
  }

}
