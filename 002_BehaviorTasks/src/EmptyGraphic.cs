/*
 * A UI Graphic that generates no geometry, so it draws nothing while still existing as a Graphic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public sealed class EmptyGraphic : UnityEngine.UI.Graphic
{
  protected override void UpdateGeometry()
  {
  }

  protected override void OnFillVBO(List<UIVertex> vbo)
  {
  }
}
