/*
 * Builds a canvas minimap by drawing each room and corridor of a level into its own UI image under
 * one shared parent, with every image hidden at first. Rooms are revealed as they are entered, and
 * the reveal spreads through connected rooms. The shared parent is shifted so a given world point
 * sits at the minimap's center, or so the panel fits the revealed area. Awake must run before
 * Render so that the parent exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 캔버스 UI기반의 Minimap (코어맵) 레이어.
/// 알파 설정은 CanvasRenderer 가 아니라 Image 에서 해야한다.
/// 씬의 topLeft 가 (0, 0) 인 캔버스 기반 시스템이 아니라, 중앙 pivot 밑 씬의 center 가 0 인 시스템으로 구성함에 따라 좌표계 변환을 일부 납치해야함.
/// </summary>
public sealed class Minimap : MonoBehaviour
{
  public const int MARGIN = 4;

  RectTransform rectTr_;
  RectTransform roomParent_;

  /// <summary>
  /// Both containers hold the same MinimapRoom objects: the list keeps render order for full scans,
  /// and the map finds one by its Room.
  /// </summary>
  readonly Dictionary<Room, MinimapRoom> miniRoomsMap_ = new Dictionary<Room, MinimapRoom>(17);
  readonly List<MinimapRoom> miniRooms_ = new List<MinimapRoom>(17);
  LevelEdit levelEdit_ = null;
  Transform levelTr_ = null;

  void Awake()
  {
    rectTr_ = GetComponent<RectTransform>();
    _GetRoomParent();
  }
  public bool HasRendered { get; private set; }
  public void Render(LevelEdit levelEdit)
  {
    levelEdit_ = levelEdit;
    levelTr_ = levelEdit.transform;

    // 모든 방에 대해 렌더링.
    foreach (Room room in levelEdit.Rooms) {
      RenderRoom(room);
    }
    foreach (Room room in levelEdit.Corridors) {
      RenderRoom(room);
    }

    HasRendered = true;
  }
  public void Focus(Vector3 worldPosition)
  {
    // Negating the level-local position moves the room layer the opposite way, so the focused
    // point lands on the minimap center; level-local x and z become canvas x and y.
    Vector3 localPosition = -levelTr_.InverseTransformPoint(worldPosition);
    roomParent_.anchoredPosition = new Vector2(localPosition.x, localPosition.z);
  }
  public void Reveal(Room room)
  {
    MinimapRoom miniRoom = miniRoomsMap_.GetInstanceValue(room, null);
    // Returning early on rooms that are already revealed ends the recursion below, so cycles
    // between neighboring rooms cannot loop forever.
    if (miniRoom == null || miniRoom.IsRevealed)
      return;

    miniRoom.Reveal();

    // if current room is corridor, ignore neighbors.
    if (room.RoomEdit.type != RoomType.CORRIDOR) {
      var doorAndRooms = room.NeighborRooms;
      foreach (var item in doorAndRooms) {
        Reveal(item.room);
      }
    }
  }
  public void RevealAll()
  {
    foreach (MinimapRoom miniRoom in miniRooms_) {
      miniRoom.Reveal();
    }
  }
  public void FitSizeToVisibleRooms()
  {
    Rect rect = ComputeVisibleRect();
    rectTr_.sizeDelta = rect.size;
    roomParent_.anchoredPosition = -rect.center;
  }
  public Rect ComputeVisibleRect()
  {
    // Starting at extreme float values lets the first revealed room set both bounds; if no room is
    // revealed, min stays at float.MaxValue and max at float.MinValue.
    Vector2 minPos = Vector2.one * float.MaxValue;
    Vector2 maxPos = Vector2.one * float.MinValue;

    foreach (MinimapRoom miniRoom in miniRooms_) {
      // 보이는 미니맵 룸 레이어의 크기만 계산.
      if (!miniRoom.IsRevealed)
        continue;

      RectTransform rectTr = miniRoom.RectTransform;
      Vector2 room_sizeDelta = rectTr.sizeDelta;
      Vector2 room_anchoredPosition = rectTr.anchoredPosition;

      // Room images use a bottom-left pivot, so the anchored position plus the size gives the
      // top-right corner.
      Vector2 room_maxAnchoredPosition = new Vector2(room_anchoredPosition.x + room_sizeDelta.x, room_anchoredPosition.y + room_sizeDelta.y);

      minPos.x = Mathf.Min(minPos.x, room_anchoredPosition.x);
      minPos.y = Mathf.Min(minPos.y, room_anchoredPosition.y);
      maxPos.x = Mathf.Max(maxPos.x, room_maxAnchoredPosition.x);
      maxPos.y = Mathf.Max(maxPos.y, room_maxAnchoredPosition.y);
    }

    return Rect.MinMaxRect(minPos.x, minPos.y, maxPos.x, maxPos.y);
  }

  void RenderRoom(Room room)
  {
    // create rendering helper.
    MinimapRoomRenderer minimapRoomRenderer = new MinimapRoomRenderer(levelEdit_, room);
    MinimapRoom miniRoom = minimapRoomRenderer.Render(room.name, _GetRoomParent());

    // initial state.
    miniRoom.Hide();

    // add to container.
    miniRooms_.Add(miniRoom);

    // 빠른 검색용 map.
    miniRoomsMap_[room] = miniRoom;
  }
  RectTransform _GetRoomParent()
  {
    if (roomParent_ == null) {
      GameObject go = new GameObject("rooms");
      RectTransform roomParent = go.AddComponent<RectTransform>();
      roomParent.SetParent(transform);
      roomParent.SetAsFirstSibling();
      roomParent.localScale = Vector3.one;
      roomParent.localRotation = Quaternion.identity;
      roomParent.anchoredPosition3D = Vector3.zero;
      this.roomParent_ = roomParent;
    }
    return roomParent_;
  }
}
