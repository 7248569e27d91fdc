/*
 * Finds a CoolTimer by object name among this object's children once at awake, and succeeds when
 * its cooling state equals checkValue.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Cooltime")]
public sealed class CheckCooltime: Conditional {
    public SharedString name;
    public SharedBool checkValue = false;
    public SharedBool waiting = false;

    CoolTimer cooltime_ = null;


    public CheckCooltime() {}


    public override void OnAwake() {
        var timers = gameObject.GetComponentsInChildren<CoolTimer>();
        foreach (var timer in timers) {
            // The first timer with a matching name wins and later duplicates are ignored. With no
            // match, the task fails on every update.
            if (timer.name == name.Value) {
                cooltime_ = timer;
                break;
            }
        }
    }

    public override TaskStatus OnUpdate() {
        if (cooltime_ == null) return TaskStatus.Failure;
        if (cooltime_.IsCooltiming == checkValue.Value) {
            return TaskStatus.Success;
        }
        // On a mismatch, waiting makes the task return Running instead of Failure, so the tree
        // stays on this task until the state matches.
        return waiting.Value ? TaskStatus.Running : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
