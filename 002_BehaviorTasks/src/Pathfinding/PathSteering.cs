using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
  /// <summary>
  /// Steers toward the target along an A* path over the path area's grid, searched again every
  /// REPATH_INTERVAL seconds; without a path area it heads straight for the target. Within
  /// closeDistance of the target it brakes to a stop, as FollowSteering does.
  /// </summary>
  public sealed class PathSteering : SteeringBase
  {
    public Transform target;
    public float movingSpeed = 4.0f;
    public float closeDistance = 2.0f;

    const float REPATH_INTERVAL = 0.3f;
    const int MAX_ITERATION = 2000;
    // Clearance in nodes the agent needs: a ring of ground around its node.
    const short AGENT_SIZE = 3;

    PathArea pathArea_ = null;
    readonly List<NodeCoord> path_ = new List<NodeCoord>();
    int pathIdx_ = 0;
    bool pathReachesEnd_ = false;
    float nextRepathTime_ = 0.0f;

    public void SetPathArea(PathArea pathArea)
    {
      pathArea_ = pathArea;
      nextRepathTime_ = 0.0f;
    }

    // The room's path area is on an ancestor; found even while this object is inactive.
    public void SetPathAreaFromParent()
    {
      SetPathArea(GetComponentInParent<PathArea>(true));
    }

    protected override void OnSteeringEnable()
    {
      nextRepathTime_ = 0.0f;
    }

    protected override Vector3 ComputeSteeringForce()
    {
      if (target == null)
        return Vector3.zero;

      Vector3 position = OwnerVehicle.Position;
      Vector3 goal = target.position;
      Vector3 toTarget = goal - position;
      toTarget.y = 0.0f;
      if (toTarget.magnitude <= closeDistance)
        return -OwnerVehicle.Velocity;
      if (pathArea_ != null && pathArea_.Graph != null)
        goal = NextWaypoint(position, goal);

      Vector3 toGoal = goal - position;
      toGoal.y = 0.0f;
      Vector3 desiredVelocity = toGoal.sqrMagnitude > 1e-4f ? toGoal.normalized * movingSpeed : Vector3.zero;
      return desiredVelocity - OwnerVehicle.Velocity;
    }

    Vector3 NextWaypoint(Vector3 position, Vector3 targetPosition)
    {
      if (Time.time >= nextRepathTime_) {
        nextRepathTime_ = Time.time + REPATH_INTERVAL;
        GridGraph graph = pathArea_.Graph;
        NodeCoord start, end;
        graph.FindNearestEmptyNodePosition(pathArea_.PosToNode(position), AGENT_SIZE, out start);
        graph.FindNearestEmptyNodePosition(pathArea_.PosToNode(targetPosition), AGENT_SIZE, out end);
        pathReachesEnd_ = graph.FindPath(start, end, AGENT_SIZE, MAX_ITERATION, path_);
        pathIdx_ = 0;
      }

      // Nodes within half a node are passed; after the last one the target itself is the goal, unless
      // the path stopped short of it.
      float reached = pathArea_.nodeSize * 0.5f;
      while (pathIdx_ < path_.Count) {
        Vector3 toNode = pathArea_.NodeToPos(path_[pathIdx_]) - position;
        toNode.y = 0.0f;
        if (toNode.magnitude > reached)
          return pathArea_.NodeToPos(path_[pathIdx_]);
        ++pathIdx_;
      }
      return pathReachesEnd_ || path_.Count == 0 ? targetPosition : pathArea_.NodeToPos(path_[path_.Count - 1]);
    }
  }
}
