/*
 * Behavior tree action that calls Fire on the HeroShooter among this object's children. It
 * succeeds right after the call and fails only when no shooter was found at awake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Shooter")]
    public sealed class ShootByShooter : Action {
        public SharedVector2 aimDirection;
        HeroShooter shooter_ = null;

        public override void OnAwake() {
            shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
        }

        public override TaskStatus OnUpdate() {
            if (shooter_ == null) {
                return TaskStatus.Failure;
            }
            shooter_.Fire();
            return TaskStatus.Success;
        }
    }
}
