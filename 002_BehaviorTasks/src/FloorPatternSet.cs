/*
 * Floor tile pattern set that registers six template fields under fixed pattern numbers in _Init
 * and accepts only FLOOR map tiles.
 */
using UnityEngine;

public class FloorPatternSet : TilePatternSet
{
  public GameObject floor_0;
  public GameObject floor_9;
  public GameObject floor_32;
  public GameObject floor_46;
  public GameObject floor_48;
  public GameObject floor_50;

  protected override void _Init()
  {
    _setTemplate(0, floor_0);
    _setTemplate(9, floor_9);
    _setTemplate(32, floor_32);
    _setTemplate(46, floor_46);
    _setTemplate(48, floor_48);
    _setTemplate(50, floor_50);
  }

  public override bool IsSuitableType(MapTileInfo.Type type)
  {
    return type == MapTileInfo.Type.FLOOR;
  }

  protected override string _GetTileTypeName()
  {
    return "floor";
  }

  public void SetTemplate(int no, GameObject template)
  {
    // Uses the same numbers as _Init, and any other number is ignored. Adding a pattern needs a
    // new field, an _Init line and a case here.
    switch (no) {
      case 0: floor_0 = template; break;
      case 9: floor_9 = template; break;
      case 32: floor_32 = template; break;
      case 46: floor_46 = template; break;
      case 48: floor_48 = template; break;
      case 50: floor_50 = template; break;
    }
  }
}
