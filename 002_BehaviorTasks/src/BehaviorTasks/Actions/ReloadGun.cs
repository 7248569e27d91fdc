/*
 * Behavior tree action that asks the HeroShooter among this object's children to try a reload. It
 * succeeds once the call is made, whatever TryReload does, and fails only without a shooter.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare/Shooter")]
    public sealed class ReloadGun : Action {
        HeroShooter shooter_ = null;

        public override void OnAwake() {
            shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
        }

        public override TaskStatus OnUpdate() {
            if (shooter_ == null) {
                return TaskStatus.Failure;
            }
            shooter_.TryReload();
            return TaskStatus.Success;
        }
    }
}
