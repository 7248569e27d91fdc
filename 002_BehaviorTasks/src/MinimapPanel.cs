/*
 * Renders the minimap for the current level on start and reveals the active room, both then and on
 * every room change. It also keeps the minimap centered on the hero each frame, after movement.
 */
using UnityEngine;

public sealed class MinimapPanel : UIPanel
{
  public Minimap minimap;

  RoomManager roomManager_ = null;
  Transform heroTr_ = null;

  void Start()
  {
    // resolve required objects to render minimap.
    roomManager_ = Backpack.Locator.Resolve<RoomManager>();
    minimap.Render(roomManager_.Level);

    Hero hero = Backpack.Locator.Resolve<Hero>();
    heroTr_ = hero.transform;

    // Subscribe room change event.
    roomManager_.OnActiveRoomChanged += RevealActiveRoom;
    // Called once directly so the starting room shows without waiting for a change event.
    RevealActiveRoom();
  }
  protected override void OnPanelDestroy()
  {
    if (roomManager_ != null) roomManager_.OnActiveRoomChanged -= RevealActiveRoom;
  }
  void LateUpdate()
  {
    // minimap shows current level's local position.
    minimap.Focus(heroTr_.position);
  }

  void RevealActiveRoom()
  {
    Room currentRoom = roomManager_.GetActiveRoom();
    minimap.Reveal(currentRoom);
  }
}
