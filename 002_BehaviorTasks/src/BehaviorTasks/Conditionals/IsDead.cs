/*
 * Succeeds while the Enemy component on this same object reports IsDead, and fails otherwise. The
 * component is fetched once at awake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare")]
public sealed class IsDead: Conditional {
    Enemy enemy_;


    public IsDead() {}


    public override void OnAwake() {
        enemy_ = GetComponent<Enemy>();
    }

    public override TaskStatus OnUpdate() {
        return enemy_.IsDead ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
