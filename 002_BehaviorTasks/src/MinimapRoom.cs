using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One room's image on the minimap, hidden until the room is revealed; the alpha is set on the Image.
/// </summary>
public sealed class MinimapRoom : MonoBehaviour
{
  public Room room;
  public Image image;

  public bool IsRevealed { get; private set; }
  public RectTransform RectTransform { get { return (RectTransform)transform; } }

  public void Hide()
  {
    _SetAlpha(0f);
    IsRevealed = false;
  }
  public void Reveal()
  {
    _SetAlpha(1f);
    IsRevealed = true;
  }
  void _SetAlpha(float alpha)
  {
    Color color = image.color;
    color.a = alpha;
    image.color = color;
  }
}
