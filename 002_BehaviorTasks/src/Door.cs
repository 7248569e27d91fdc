/*
 * Defines a door component, a placement record holding a single dx offset and a rotation, and a
 * save form that keeps the template name and the rotation.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
  public static int WIDTH = 4;
  public DoorInfo doorInfo;
  public bool isDummy;
}

[System.Serializable]
public class Door_serializable
{
  public Door_serializable(DoorPosInfo dInfo)
  {
    name = dInfo.door.doorInfo.GetName();
    rotation = dInfo.rotation;
  }

  public string name;
  public int rotation = 0;
}

public class DoorPosInfo
{
  /// <summary>
  /// Only one offset is kept, unlike the two-axis records used for tiles and floor objects.
  /// </summary>
  public DoorPosInfo(Door door, int dx, int rotation)
  {
    this.door = door;
    this.dx = dx;
    this.rotation = rotation;
  }

  public Door door;
  public int dx;
  public int rotation = 0;
}

[System.Serializable]
public class DoorInfo : IPlacableInfo
{
  public static int DOOR_WIDTH = 4;

  public GameObject template;
  public int size;

  public override string GetName()
  {
    return template.name;
  }
}
