/*
 * Behavior tree action that tells the HeroShooter among this object's children to change gun,
 * succeeding after the call and failing when no shooter was found at awake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare/Shooter")]
    public sealed class ChangeGun : Action {
        public SharedFloat changeValue;
        HeroShooter shooter_ = null;

        public override void OnAwake() {
            shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
        }

        public override TaskStatus OnUpdate() {
            if (shooter_ == null) {
                return TaskStatus.Failure;
            }
            // The shared float is rounded to the nearest integer, e.g. 1.6 becomes 2.
            shooter_.ChangeGun(Mathf.RoundToInt(changeValue.Value));
            return TaskStatus.Success;
        }
    }
}
