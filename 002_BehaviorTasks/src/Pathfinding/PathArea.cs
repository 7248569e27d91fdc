using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
  /// <summary>
  /// A room's walkable grid: width x height nodes of nodeSize, node (0, 0) at the area's top-left
  /// (offsets in nodes from this object's position; grid x runs with world x, grid y against world z).
  /// The static colliders given to it are baked in as walls.
  /// </summary>
  public sealed class PathArea : MonoBehaviour
  {
    public float nodeSize = 0.5f;
    public int width;
    public int height;
    public int offsetX;
    public int offsetY;

    readonly List<BoxCollider> colliders_ = new List<BoxCollider>();

    public GridGraph Graph { get; private set; }

    public void AddStaticBoxColliders(List<BoxCollider> colliders)
    {
      colliders_.AddRange(colliders);
    }

    public void CreateGraph()
    {
      Graph = new GridGraph(width, height);
      const float inside = 1e-3f;
      foreach (var collider in colliders_) {
        // Triggers do not stop anyone.
        if (collider == null || collider.isTrigger)
          continue;
        Bounds b = collider.bounds;
        NodeCoord topLeft = PosToNode(new Vector3(b.min.x + inside, 0f, b.max.z - inside));
        NodeCoord bottomRight = PosToNode(new Vector3(b.max.x - inside, 0f, b.min.z + inside));
        for (int y = topLeft.y; y <= bottomRight.y; ++y) {
          for (int x = topLeft.x; x <= bottomRight.x; ++x)
            Graph[x, y] = NodeType.NodeType_Wall;
        }
      }
      Graph.Build();
    }

    public NodeCoord PosToNode(Vector3 position)
    {
      Vector3 origin = transform.position;
      return NodeCoord.Create(Mathf.FloorToInt((position.x - origin.x) / nodeSize) - offsetX,
                              Mathf.FloorToInt((origin.z - position.z) / nodeSize) - offsetY);
    }

    public Vector3 NodeToPos(NodeCoord node)
    {
      Vector3 origin = transform.position;
      return new Vector3(origin.x + (node.x + offsetX + 0.5f) * nodeSize, origin.y,
                         origin.z - (node.y + offsetY + 0.5f) * nodeSize);
    }
  }
}
