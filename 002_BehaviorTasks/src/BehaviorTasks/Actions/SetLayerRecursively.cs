using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {

    /// <summary>
    /// Applies a single layer to an object and all its children.
    /// </summary>
    [TaskCategory("Nightmare")]
    public sealed class SetLayerRecursively : Action {
        public SharedGameObject target;
        public SharedLayerMask layer;

        public override void OnStart() {
            var t = gameObject;
            if (target != null && target.Value != null) {
                t = GetDefaultGameObject(target.Value);
            }
            t.SetLayerRecursively(GetLayerNo());
        }

        int GetLayerNo() {
            // Converts a one-bit mask to its layer index, e.g. mask 256 gives layer 8; with
            // several bits set, the integer part of the log is used. An empty mask gives layer 0.
            return (layer.Value.value == 0) ? 0 : (int)Mathf.Log(layer.Value, 2);
        }

        public override TaskStatus OnUpdate() {
            return TaskStatus.Success;
        }
    }
}
