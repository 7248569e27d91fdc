/*
 * Measures the straight-line distance between the Hero resolved from the locator and the Friend on
 * this object, then compares it with checkValue using the chosen operator.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Friend")]
public sealed class CheckDistanceFromMaster: Conditional {
    public ComparisonOpUtil.OpType op;
    public SharedFloat checkValue;

    Hero hero_ = null;
    Friend friend_ = null;


    public CheckDistanceFromMaster() {}


    public override void OnAwake() {
        hero_ = Backpack.Locator.Resolve<Hero>();
        friend_ = GetComponent<Friend>();
    }

    public override TaskStatus OnUpdate() {
        // Height counts toward the distance: a hero at (3,0,4) and a friend at the origin are 5
        // apart. The distance is the left operand of the comparison.
        float distance = (hero_.transform.position - friend_.transform.position).magnitude;
        bool success = ComparisonOpUtil.Compare(op, distance, checkValue.Value);
        return success ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
