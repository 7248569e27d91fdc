/*
 * Defines a tile component larger than one cell, a placement record holding a dx, dy cell offset
 * and a rotation, and a save form that keeps only the template name and the rotation.
 */
using UnityEngine;

public class BigTile : MonoBehaviour
{
  public BigTileInfo tileInfo;
}

[System.Serializable]
public class BigTile_serializable
{
  /// <summary>
  /// The dx and dy offsets are not copied, so the saved form alone does not say where the tile
  /// sits.
  /// </summary>
  public BigTile_serializable(BigTilePosInfo btPosInfo)
  {
    name = btPosInfo.tile.tileInfo.GetName();
    rotation = btPosInfo.rotation;
  }

  public string name;
  public int rotation = 0;
}

public class BigTilePosInfo
{
  public BigTilePosInfo(BigTile tile, int dx, int dy, int rotation)
  {
    this.tile = tile;
    this.dx = dx;
    this.dy = dy;
    this.rotation = rotation;
  }

  public BigTile tile;
  public int dx;
  public int dy;
  public int rotation = 0;
}

[System.Serializable]
public class BigTileInfo : IPlacableInfo
{
  /// <summary>
  /// Both sizes are stored as given, and nothing here checks them against the template.
  /// </summary>
  public BigTileInfo(GameObject template, int xSize, int ySize)
  {
    this.template = template;
    this.xSize = xSize;
    this.ySize = ySize;
  }

  public override string GetName()
  {
    return template.name;
  }

  public GameObject template;
  public int xSize;
  public int ySize;
}
