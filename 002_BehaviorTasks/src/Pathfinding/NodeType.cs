namespace Pathfinding
{
  /// <summary>
  /// What a grid node holds; a new grid is all ground.
  /// </summary>
  public enum NodeType
  {
    NodeType_Ground,
    NodeType_Wall,
  }
}
