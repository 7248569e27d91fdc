/*
 * Defines a floor object component with a footprint in tiles, a placement record holding a dx, dy
 * offset and a rotation, and a save form of name, rotation and height.
 */
using UnityEngine;

[System.Serializable]
public class FloorObject_serializable
{
  public FloorObject_serializable(FloorObjectPosInfo foInfo)
  {
    name = foInfo.obj.objectInfo.GetName();
    rotation = foInfo.rotation;
    // The height is read from the live transform when this is constructed, so the object must
    // already be placed for the saved value to match.
    localY = foInfo.obj.transform.localPosition.y;
  }

  public string name;
  public int rotation = 0;
  public float localY = 0;
}

public class FloorObjectPosInfo
{
  public FloorObjectPosInfo(FloorObject obj, int dx, int dy, int rotation)
  {
    this.obj = obj;
    this.dx = dx;
    this.dy = dy;
    this.rotation = rotation;
  }

  public FloorObject obj;
  public int dx;
  public int dy;
  public int rotation = 0;
}

public class FloorObject : MonoBehaviour
{
  public FloorObjectInfo objectInfo;
}

[System.Serializable]
public class FloorObjectInfo : IPlacableInfo
{
  public GameObject template;
  // The footprint in tiles.
  public int xSize = 1;
  public int ySize = 1;

  public override string GetName()
  {
    return template.name;
  }
}
