/*
 * Fills the tooltip text from an item's name using localized "powerup.<name>.name" and ".desc"
 * strings, with the colored name on the first line and the description below it.
 */
using TMPro;
using UnityEngine;

public sealed class PowerupStatusTooltip : MonoBehaviour
{
  [SerializeField] TextMeshProUGUI textObj;

  public void SetItem(ItemResource item)
  {
    if (item == null)
      return;

    string classBodyName = item.name;
    string key = string.Format("powerup.{0}.name", classBodyName);
    string descKey = string.Format("powerup.{0}.desc", classBodyName);

    string powerupName = LocalizedStrings.Get(key);
    string powerupDesc = LocalizedStrings.Get(descKey);

    textObj.text = _Format(powerupName, powerupDesc);
  }
  static string _Format(string name, string desc)
  {
    return string.Format("<color=#af0>{0}</color>\n{1}", name, desc);
  }
}
