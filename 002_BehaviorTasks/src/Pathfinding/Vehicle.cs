using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
  /// <summary>
  /// Moves the character by its steerings: each fixed step the forces of the enabled ones change the
  /// velocity, which drives the CharacterMotor. Disabling it stops the character.
  /// </summary>
  public sealed class Vehicle : MonoBehaviour
  {
    public float maxSpeed = 8.0f;

    CharacterMotor motor_ = null;
    readonly List<SteeringBase> steerings_ = new List<SteeringBase>();

    public Vector3 Position { get { return transform.position; } }
    public Vector3 Velocity { get; private set; }

    void Awake()
    {
      motor_ = GetComponent<CharacterMotor>();
    }

    void OnDisable()
    {
      Velocity = Vector3.zero;
      motor_.fixedVelocity = Vector3.zero;
    }

    void FixedUpdate()
    {
      // A force is the change of velocity it asks for in this step, as "desired - current" steerings give.
      Vector3 force = Vector3.zero;
      GetComponents(steerings_);
      foreach (var steering in steerings_) {
        if (steering.enabled)
          force += steering.GetSteeringForce();
      }
      force.y = 0.0f;
      Velocity = Vector3.ClampMagnitude(Velocity + force, maxSpeed);
      motor_.fixedVelocity = Velocity;
    }
  }
}
