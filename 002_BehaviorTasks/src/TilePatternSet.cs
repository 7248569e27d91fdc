/*
 * Maps pattern numbers to tile templates for one tile type. Init clears the table and lets the
 * subclass fill it through _setTemplate. GetTemplate needs Init to have run first, because the
 * table is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tile templates of one tile type by pattern number.
/// </summary>
public abstract class TilePatternSet : ScriptableObject
{
  Dictionary<int, GameObject> templates_;

  public void Init()
  {
    templates_ = new Dictionary<int, GameObject>();
    _Init();
  }

  public GameObject GetTemplate(TilePatternInfo pattern)
  {
    GameObject template;
    // A missing or null template is logged as an error, and null is returned instead of throwing.
    if (!templates_.TryGetValue(pattern.no, out template) || template == null)
      Debug.LogError("no " + _GetTileTypeName() + " template for pattern " + pattern.no);
    return template;
  }

  protected void _setTemplate(int no, GameObject template)
  {
    templates_[no] = template;
  }

  protected abstract void _Init();
  public abstract bool IsSuitableType(MapTileInfo.Type type);
  protected abstract string _GetTileTypeName();
}
