/*
 * Free-placed shop area whose only saved setting is its direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemArea : FreePlacableBase
{
  public enum Direction
  {
    HORIZONTAL,
    VERTICAL,
  }

  public Direction direction;

  public override void Load(Dictionary<string, string> data)
  {
    if (data == null) return;

    // Saved as the member name; a missing key loads as HORIZONTAL, the member with value 0.
    direction = CustomSerializeUtil.LoadEnum<Direction>(data, "direction");
  }

  public override Dictionary<string, string> Save()
  {
    var data = new Dictionary<string, string>();
    CustomSerializeUtil.SaveData<Direction>(data, "direction", direction);

    return data;
  }
}
