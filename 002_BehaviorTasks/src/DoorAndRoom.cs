/// <summary>
/// A neighbouring room and the door between it and the room that lists it.
/// </summary>
public sealed class DoorAndRoom
{
  public Door door;
  public Room room;
}
