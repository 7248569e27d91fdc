/*
 * Behavior tree action that makes the HeroPicker among this object's children interact with its
 * last interactable, succeeding in one tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Picker")]
    public sealed class InteractWithPicker : Action {
        HeroPicker picker_ = null;

        public override void OnAwake() {
            picker_ = gameObject.GetComponentInChildren<HeroPicker>();
        }

        public override TaskStatus OnUpdate() {
            // Fails when no picker was found at awake.
            if (picker_ == null) {
                return TaskStatus.Failure;
            }
            picker_.InteractWithLastInteractable();
            return TaskStatus.Success;
        }
    }
}
