using UnityEngine;

/// <summary>
/// The full map of the level, shown while the map button is held: its own minimap, every room
/// revealed and the panel fitted around them.
/// </summary>
public sealed class MapWindow : MonoBehaviour
{
  public Minimap minimap;

  public void Open()
  {
    // Active first, so the minimap has run Awake before it renders and fits.
    minimap.gameObject.SetActive(true);
    if (!minimap.HasRendered)
      minimap.Render(Backpack.Locator.Resolve<RoomManager>().Level);
    minimap.RevealAll();
    minimap.FitSizeToVisibleRooms();
  }
  public void Close()
  {
    minimap.gameObject.SetActive(false);
  }
}
