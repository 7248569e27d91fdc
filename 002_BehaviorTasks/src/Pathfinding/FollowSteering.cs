/*
 * Steering that drives its vehicle toward a target on the ground plane at a set speed and brakes
 * once it is within closeDistance.
 */
using UnityEngine;

namespace Pathfinding
{
  public sealed class FollowSteering : SteeringBase
  {
    public Transform target;
    public float speed = 3.0f;
    public float closeDistance = 2.0f;

    protected override Vector3 ComputeSteeringForce()
    {
      if (target == null)
        return Vector3.zero;

      Vector3 toTarget = target.position - transform.position;
      toTarget.y = 0.0f;
      float distance = toTarget.magnitude;

      // 가까우면 속도 감속.
      if (distance <= closeDistance) {
        // The negated velocity cancels the current motion, so the vehicle comes to rest near the
        // target.
        return -OwnerVehicle.Velocity;
      }

      Vector3 desiredVector = toTarget.normalized * speed;
      Vector3 steering = desiredVector - OwnerVehicle.Velocity;

      return steering;
    }
  }
}
