using UnityEngine;

public class WallPatternSet : TilePatternSet
{
  /// <summary>
  /// Pattern 0 is a wall with no floor beside it (buried in the wall mass, left out of the minimap);
  /// pattern 1 faces a floor.
  /// </summary>
  public GameObject wall_0;
  public GameObject wall_1;

  protected override void _Init()
  {
    _setTemplate(0, wall_0);
    _setTemplate(1, wall_1);
  }

  public override bool IsSuitableType(MapTileInfo.Type type)
  {
    return type == MapTileInfo.Type.WALL;
  }

  protected override string _GetTileTypeName()
  {
    return "wall";
  }
}
