/*
 * Steering that pushes its vehicle straight away from the hero on the ground plane while the hero
 * is closer than maxDistance, and returns no force otherwise.
 */
using UnityEngine;

namespace Pathfinding
{
  public sealed class FleeingSteering : SteeringBase
  {
    public float maxDistance = 15.0f;
    public float speed = 2.0f;

    Transform heroTr_ = null;

    protected override void OnSteeringEnable()
    {
      Hero hero = Backpack.Locator.Resolve<Hero>();
      heroTr_ = hero.transform;
    }
    protected override Vector3 ComputeSteeringForce()
    {
      if (heroTr_ == null)
        return Vector3.zero;
      
      Vector3 position = OwnerVehicle.Position;

      // 주인공 방향을 바라본다.
      Vector3 vToHero = (heroTr_.position - position);
      vToHero.y = 0.0f;
      float distToHero = vToHero.magnitude;

      // 특정 거리 이내에 있는 경우만 회피 조종.
      if (distToHero >= maxDistance) {
        return Vector3.zero;
      }

      // Standing exactly on the hero gives no away direction, so a random ground direction is used
      // instead.
      Vector3 desiredVelocity = (distToHero > 0.0f) ?
        -vToHero.normalized :
        new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f)).normalized;

      desiredVelocity *= speed;

      // E.g. with the hero 3 units ahead, speed 2 and the vehicle at rest, the force is 2 units
      // directly away.
      Vector3 steering = desiredVelocity - OwnerVehicle.Velocity;
      return steering;
    }
  }
}
