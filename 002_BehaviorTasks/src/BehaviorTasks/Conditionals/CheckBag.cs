/*
 * Compares one counter from the HeroBag found on this object or its children with a shared
 * integer, using a configurable comparison operator. The task succeeds when the comparison holds
 * and fails when there is no bag.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Bag")]
public sealed class CheckBag: Conditional {
    public enum VariableType {
        BOMB,
        KEY,
        BEAT_COIN,
        GOLD,
    }


    /// <summary>
    /// Selects which bag counter _GetValue reads.
    /// </summary>
    public VariableType variable;
    public ComparisonOpUtil.OpType op;
    public SharedInt checkValue;

    /// <summary>
    /// Cached in OnAwake; stays null when no HeroBag exists.
    /// </summary>
    HeroBag bag_;


    public CheckBag() {}


    public override void OnAwake() {
        bag_ = gameObject.GetComponentInChildren<HeroBag>();
    }

    public override TaskStatus OnUpdate() {
        if (bag_ == null) return TaskStatus.Failure;
        // The bag's count is passed as the left operand and checkValue as the right.
        bool result = ComparisonOpUtil.Compare(op, _GetValue(), checkValue.Value);
        return result ? TaskStatus.Success : TaskStatus.Failure;
    }


    /// <summary>
    /// A value outside the enum throws instead of returning a count.
    /// </summary>
    private int _GetValue() {
        switch (variable) {
        case VariableType.BOMB:       return bag_.bombs.Value;
        case VariableType.KEY:        return bag_.keys.Value;
        case VariableType.BEAT_COIN:  return bag_.beatCoins.Value;
        case VariableType.GOLD:       return bag_.golds.Value;
        }
        throw new Exception("unknown type");
    }
}

}  // namespace BehaviorTasks.Conditionals
