/*
 * Compares the float value of the gun change input, taken from the InputSituation on this object
 * or its children, with checkValue. The comparison uses op, which defaults to EQUAL.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Input")]
public sealed class CheckInputValue_float: Conditional {
    /// <summary>
    /// GUN_CHANGE is the only member, so the switch can only read gunChange. Any added member needs
    /// a matching case, or the task throws.
    /// </summary>
    public enum VariableType {
        GUN_CHANGE,
    }


    public VariableType variable;
    public SharedFloat checkValue;

    InputSituation input_;

    public ComparisonOpUtil.OpType op = ComparisonOpUtil.OpType.EQUAL;


    public CheckInputValue_float() {}


    public override void OnAwake() {
        input_ = gameObject.GetComponentInChildren<InputSituation>();
    }

    public override TaskStatus OnUpdate() {
        if (input_ == null) return TaskStatus.Failure;
        var value = 0f;
        switch (variable) {
        case VariableType.GUN_CHANGE: value = input_.gunChange.Value;         break;
        default: throw new System.Exception("not implemented variable type");
        }
        // The input value is the left operand and checkValue the right.
        bool result = ComparisonOpUtil.Compare(op, value, checkValue.Value);
        return result ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
