/*
 * Behavior tree action that passes the shared bool to the HeroSword's SetActiveMelee. It succeeds
 * right after the call and fails only when no sword is found among the children.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Sword")]
    public sealed class SetActiveSword : Action {
        public SharedBool value;
        HeroSword sword_ = null;

        public override void OnAwake() {
            sword_ = gameObject.GetComponentInChildren<HeroSword>();
        }

        public override TaskStatus OnUpdate() {
            if (sword_ == null) {
                return TaskStatus.Failure;
            }
            sword_.SetActiveMelee(value.Value);
            return TaskStatus.Success;
        }
    }
}
