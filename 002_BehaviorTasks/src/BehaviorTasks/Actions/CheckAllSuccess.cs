/*
 * Combines several conditional tasks into one that succeeds only when all of them report Success
 * on the same update. Each child gets this task's owner, game object and transform before its own
 * OnAwake, and start, end and update calls are forwarded to the children in array order.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Actions {
[TaskCategory("Nightmare")]
public sealed class CheckAllSuccess: Conditional {
    public Conditional[] conditionals = new Conditional[]{};


    public CheckAllSuccess() {}


    public override void OnAwake() {
        for (int i = 0; i < conditionals.Length; ++i) {
            AwakeConditional(conditionals[i]);
        }
    }

    public override void OnStart() {
        for (int i = 0; i < conditionals.Length; ++i) {
            conditionals[i].OnStart();
        }
    }

    public override void OnEnd() {
        for (int i = 0; i < conditionals.Length; ++i) {
            conditionals[i].OnEnd();
        }
    }

    public override TaskStatus OnUpdate() {
        bool success = true;
        for (int i = 0; i < conditionals.Length; ++i) {
            var status = conditionals[i].OnUpdate();
            // Stops at the first child that does not report Success, so later children are not
            // updated that tick and a Running child counts as failure. An empty array yields
            // Success.
            if (status != TaskStatus.Success) {
                success = false;
                break;
            }
        }
        return success ? TaskStatus.Success : TaskStatus.Failure;
    }


    /// <summary>
    /// Copies the owner, game object and transform before OnAwake so a child's awake logic finds
    /// the same components as this task.
    /// </summary>
    private void AwakeConditional(Conditional task) {
        task.Owner = Owner;
        task.GameObject = gameObject;
        task.Transform = transform;
        task.OnAwake();
    }
}

}  // namespace BehaviorTasks.Actions
