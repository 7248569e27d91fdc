/*
 * Finds the first CoolTimer on this object or its children whose name equals the shared name.
 * Succeeds when that timer's IsChanged flag equals checkValue, which defaults to true.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Cooltime")]
public sealed class CheckCooltimeChanged: Conditional {
    public SharedString name;
    public SharedBool checkValue = true;

    CoolTimer cooltime_ = null;


    public CheckCooltimeChanged() {}


    public override void OnAwake() {
        var timers = gameObject.GetComponentsInChildren<CoolTimer>();
        foreach (var timer in timers) {
            if (timer.name == name.Value) {
                cooltime_ = timer;
                break;
            }
        }
    }

    public override TaskStatus OnUpdate() {
        // No timer with that name was found at awake, so the task fails on every update.
        if (cooltime_ == null) return TaskStatus.Failure;
        return (cooltime_.IsChanged == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
