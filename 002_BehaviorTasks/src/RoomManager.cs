/*
 * Finds the level and every Room in the scene, tracks which room the hero is in, and works out
 * which rooms connect through doors. Initialize must be called before use. It initializes every
 * room and subscribes to its hero-presence value, then runs AfterInitialize on all of them, so
 * that second step finds every room already initialized. The active room is the first room in the
 * list whose presence is true, or null, and OnActiveRoomChanged fires only when that result
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class RoomManager : MonoBehaviour {
  private LevelEdit level_;
  private readonly List<Room> rooms_ = new List<Room>(25);

  public LevelEdit Level { get { return level_; } }
  public List<Room> Rooms { get { return rooms_; } }

  public event Action OnActiveRoomChanged;

  /// ./////////////////////////////////////////////////////////////////////
  private Room activeRoom_ = null;

  ///------------------------------------------------------------
  public void Initialize() {
    InitializeLevel();
    InitializeRooms();
  }

  ///------------------------------------------------------------
  private void InitializeLevel() {
    level_ = FindObjectOfType<LevelEdit>();
  }

  ///------------------------------------------------------------
  private void InitializeRooms() {
    // ---------------------------------------------------------
    Room[] rooms = FindObjectsOfType<Room>();
    rooms_.Clear();
    rooms_.AddRange(rooms);
    // ---------------------------------------------------------
    foreach (Room room in rooms_) {
      room.Initialize(this);
      room.heroPresence.OnUpdate += UpdateActiveRoom;
    }

    foreach (Room room in rooms_) {
      room.AfterInitialize();
    }
    // ---------------------------------------------------------

    UpdateActiveRoom();
  }

  ///------------------------------------------------------------
  public Room FindRoom(string name) {
    for (int i = 0; i < rooms_.Count; ++i) {
      if (rooms_[i].name == name) {
        return rooms_[i];
      }
    }
    return null;
  }

  ///------------------------------------------------------------
  public void FindNeighborRooms(Room curRoom, List<DoorAndRoom> outRooms) {
    outRooms.Clear();
    Bounds currentBounds = curRoom.Bounds;
    foreach (Room room in rooms_) {
      if (room == curRoom) {
        continue;
      }
      Bounds b = room.Bounds;
      // Only rooms with overlapping bounds are candidates; they count as linked if some door lies
      // inside the other room's bounds.
      if (!currentBounds.Intersects(b)) {
        continue;
      }

      // 연결된 문을 먼저 찾는다
      Door hostDoor = FindLinkDoor(room, curRoom);
      Door guestDoor = FindLinkDoor(curRoom, room);

      // The neighbor's door into this room is preferred over this room's own door into the
      // neighbor.
      Door door = (hostDoor != null ? hostDoor : guestDoor);
      if (door == null) {
        continue;
      }
      outRooms.Add(new DoorAndRoom() { door = door, room = room });
    }
  }

  ///------------------------------------------------------------
  private static Door FindLinkDoor(Room host, Room guest) {
    Bounds guestBounds = guest.Bounds;

    foreach (Door door in host.Doors) {
      Vector3 curPos = door.transform.position;
      // Y is zeroed before the test, so a door matches only if the guest room's bounds span y = 0.
      curPos.y = 0f;
      if (guestBounds.Contains(curPos)) {
        return door;
      }
    }
    return null;
  }

  ///------------------------------------------------------------
  private void UpdateActiveRoom() {
    Room prevRoom = activeRoom_;

    activeRoom_ = FindActiveRoom();

    if (prevRoom != activeRoom_) {
      OnActiveRoomChanged?.Invoke();
    }
  }

  ///------------------------------------------------------------
  private Room FindActiveRoom() {
    for (int i = 0; i < rooms_.Count; ++i) {
      Room room = rooms_[i];
      if (room.heroPresence.Value) {
        return room;
      }
    }
    return null;
  }

  ///------------------------------------------------------------
  public Room GetActiveRoom() {
    return activeRoom_;
  }
}
