/*
 * Behavior Designer action that moves an Animator layer's weight linearly, once per frame, from
 * its value at start to weight over duration seconds. OnStart records the starting weight and
 * OnUpdate interpolates. OnEnd sets the exact target, so a zero duration or an aborted run still
 * ends at weight.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

[TaskCategory("Nightmare/Animator")]
public sealed class ChangeAnimatorLayerWeight: Action {
    public SharedInt layerIndex = -1;
    public SharedFloat weight = 1.0f;
    public SharedFloat duration = 0f;

    private Animator animator_ = null;
    private float elapsed_ = 0f;
    private float startWeight_ = 0f;

    public override void OnAwake() {
        animator_ = gameObject.GetComponentInChildren<Animator>();

        if(animator_ != null && animator_.GetComponent<BehaviorAnimatorHelper>() == null) {
            animator_.gameObject.AddComponent<BehaviorAnimatorHelper>();
        }
    }

    public override void OnStart() {
        if(animator_ == null) {
            return;
        }

        elapsed_ = 0f;
        startWeight_ = animator_.GetLayerWeight(_GetLayerIdx());
    }

    public override void OnEnd() {
        if(animator_ == null) {
            return;
        }
        animator_.SetLayerWeight(_GetLayerIdx(), weight.Value);
    }

    public override TaskStatus OnUpdate() {
        if(animator_ == null) {
            return TaskStatus.Failure;
        }

        bool interpolate = duration.Value > 0;
        // Example: start 0, target 1, duration 0.5. At 0.25 s elapsed, progress 0.5 sets 0.5. The
        // frame that reaches the duration returns Success without setting a weight, and OnEnd
        // writes 1.
        bool finished = !interpolate || elapsed_ >= duration.Value;
        if(finished) {
            return TaskStatus.Success;
        }

        var progress = elapsed_ / duration.Value;
        var toSet = (weight.Value - startWeight_)*progress + startWeight_;
        animator_.SetLayerWeight(_GetLayerIdx(), toSet);
        elapsed_ += Time.deltaTime;
        return TaskStatus.Running;
    }

    private int _GetLayerIdx() {
        // A negative index, including the default -1, falls back to layer 0.
        return Mathf.Max(0, layerIndex.Value);
    }
}

} // namespace BehaviorTasks.Actions
