using UnityEngine;

namespace Pathfinding
{
  /// <summary>
  /// Bullet avoidance script using wander algorithm variant.
  /// </summary>
  public sealed class BulletAvoidanceSteering : SteeringBase
  {
    public float maxDistance = 15.0f;
    public float speed = 2.0f;
    public float actionDuration_min = 0.25f;
    public float actionDuration_max = 0.5f;

    Transform heroTr_ = null;
    float nextDecisionTime_ = 0.0f;
    int direction_ = -1;

    void Awake()
    {
      Hero hero = Backpack.Locator.Resolve<Hero>();
      heroTr_ = hero.transform;
    }
    protected override void OnSteeringEnable()
    {
      DecideDirection();
    }
    void DecideDirection()
    {
      // Picks 1 or -1 with equal chance.
      direction_ = UnityEngine.Random.value >= 0.5f ? 1 : -1;
    }
    protected override Vector3 ComputeSteeringForce()
    {
      Vector3 vToHero = heroTr_.position - OwnerVehicle.Position;
      // Returns zero when on top of the hero, as the tangent would otherwise be undefined.
      if (vToHero.sqrMagnitude <= 0.0f)
        return Vector3.zero;

      float time = Time.time;
      if (time >= nextDecisionTime_) {
        nextDecisionTime_ = time + UnityEngine.Random.Range(actionDuration_min, actionDuration_max);
        DecideDirection();
      }

      // Sideways to the hero on the ground plane, so the unit circles and does not close in;
      // direction_ picks the side.
      Vector3 tangent = Vector3.Cross(vToHero.normalized, Vector3.up).normalized;
      return tangent * speed * direction_;
    }

  }
}
