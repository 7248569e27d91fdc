using UnityEngine;

namespace Pathfinding
{
  /// <summary>
  /// One force of those the Vehicle on the same object sums each fixed step, while enabled.
  /// </summary>
  public abstract class SteeringBase : MonoBehaviour
  {
    Vehicle ownerVehicle_ = null;

    public Vehicle OwnerVehicle
    {
      get
      {
        if (ownerVehicle_ == null)
          ownerVehicle_ = GetComponent<Vehicle>();
        return ownerVehicle_;
      }
    }

    void OnEnable()
    {
      OnSteeringEnable();
    }

    protected virtual void OnSteeringEnable()
    {
    }

    protected abstract Vector3 ComputeSteeringForce();

    internal Vector3 GetSteeringForce()
    {
      return ComputeSteeringForce();
    }
  }
}
