/*
 * Succeeds when the weight of one layer on the first Animator found on this object or its children
 * equals a shared float, and fails if there is no Animator.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {
[TaskCategory("Nightmare/Animator")]
public sealed class CheckAnimatorLayerWeight: Conditional {
    public SharedFloat checkValue;
    public SharedInt layer = -1;

    Animator animator_ = null;


    public CheckAnimatorLayerWeight() {}


    public override void OnAwake() {
        animator_ = gameObject.GetComponentInChildren<Animator>();
        // Adds a BehaviorAnimatorHelper to the Animator's object only when it has none, so
        // repeated awakes do not stack helpers.
        if (animator_ != null && animator_.GetComponent<BehaviorAnimatorHelper>() == null) {
            animator_.gameObject.AddComponent<BehaviorAnimatorHelper>();
        }
    }

    public override TaskStatus OnUpdate() {
        if (animator_ == null) return TaskStatus.Failure;
        float value = animator_.GetLayerWeight(GetLayerIdx());
        // Exact float equality: a weight of 0.4999 does not match a checkValue of 0.5.
        return value == checkValue.Value ? TaskStatus.Success : TaskStatus.Failure;
    }


    private int GetLayerIdx() {
        // A negative layer, including the default -1, is clamped to layer 0.
        return Mathf.Max(0, layer.Value);
    }
}

}  // namespace BehaviorTasks.Conditionals
