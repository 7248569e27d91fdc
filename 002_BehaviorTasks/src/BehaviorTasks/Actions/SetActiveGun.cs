/*
 * Behavior tree action that passes the shared bool to the HeroShooter's SetActiveGun. It succeeds
 * right after the call and fails only when no shooter is found among the children.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Shooter")]
    public sealed class SetActiveGun : Action {
        public SharedBool value;
        HeroShooter shooter_ = null;

        public override void OnAwake() {
            shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
        }

        public override TaskStatus OnUpdate() {
            if (shooter_ == null) {
                return TaskStatus.Failure;
            }
            shooter_.SetActiveGun(value.Value);
            return TaskStatus.Success;
        }
    }
}
