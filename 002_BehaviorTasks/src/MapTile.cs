/*
 * Describes map tiles by type, pattern set and pattern, with two save forms: plain tiles keep the
 * type and the variation index, while floor decorations also keep their pattern set.
 */
using UnityEngine;

[System.Serializable]
public class MapTile_serializable
{
  public MapTile_serializable(MapTileInfo tileInfo)
  {
    type = tileInfo.type;
    variationIdx = tileInfo.pattern.variationIdx;
  }

  public MapTileInfo.Type type;
  public int variationIdx = -1;
}

[System.Serializable]
public class FloorDeco_serializable
{
  public FloorDeco_serializable(MapTileInfo tileInfo)
  {
    type = tileInfo.type;
    patternSet = tileInfo.patternSet;
    variationIdx = tileInfo.pattern.variationIdx;
  }

  public MapTileInfo.Type type;
  public TilePatternSet patternSet;
  public int variationIdx = -1;
}

[System.Serializable]
public class MapTileInfo
{
  /// <summary>
  /// Unity stores enum fields as their integer values, so reordering or inserting members changes
  /// what saved tiles load as.
  /// </summary>
  public enum Type
  {
    NONE,
    WALL,
    FLOOR,
    FLOOR_DECO,
  }

  public MapTileInfo(Type type, TilePatternSet patternSet, TilePatternInfo pattern)
  {
    this.type = type;
    this.patternSet = patternSet;
    this.pattern = pattern;
  }

  public Type type;
  public TilePatternSet patternSet;
  public TilePatternInfo pattern;
}

public class MapTile : MonoBehaviour
{
  public MapTileInfo tileInfo;
}
