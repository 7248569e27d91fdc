/*
 * Behavior tree action that makes the HeroSword among this object's children throw the sword,
 * succeeding after the call and failing without a sword.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Sword")]
    public sealed class ThrowSword : Action {
        HeroSword sword_ = null;

        public override void OnAwake() {
            sword_ = gameObject.GetComponentInChildren<HeroSword>();
        }

        public override TaskStatus OnUpdate() {
            if (sword_ == null) {
                return TaskStatus.Failure;
            }
            sword_.ThrowSword();
            return TaskStatus.Success;
        }
    }
}
