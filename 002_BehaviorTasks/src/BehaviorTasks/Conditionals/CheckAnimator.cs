/*
 * Behavior tree conditional that tests whether the animator among this object's children is in, or
 * moving into, given states on one layer. Each pair compares that in-state flag with an expected
 * bool, and the pair results are combined with OR or AND. At awake it also ensures the animator's
 * object has a BehaviorAnimatorHelper, which forwards animation-event strings to the parent
 * Behavior as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Conditionals {

    [TaskCategory("Nightmare/Animator")]
    public sealed class CheckAnimator : Conditional {

        public enum OpType {
            OR,
            AND,
        }

        [Serializable]
        public class ValuePair {
            public SharedString stateName;
            public SharedBool checkValue;
        }

        public List<ValuePair> checkPairs;
        public SharedInt layer = -1;
        public OpType opType = OpType.OR;
        Animator animator_ = null;
        IEnumerator checkCoroutine_ = null;
        bool isPlaying_ = true;

        public override void OnAwake() {
            animator_ = gameObject.GetComponentInChildren<Animator>();
            if (animator_.GetComponent<BehaviorAnimatorHelper>() == null) {
                animator_.gameObject.AddComponent<BehaviorAnimatorHelper>();
            }
        }

        public override void OnStart() {
        }

        public override void OnEnd() {
            if (checkCoroutine_ != null) {
                StopCoroutine(checkCoroutine_);
            }
        }

        public override TaskStatus OnUpdate() {
            // Starts from the operator's identity, false for OR and true for AND, so an empty list
            // gives Failure for OR and Success for AND.
            var result = _GetInitialResult();
            foreach (var pair in checkPairs) {
                // Every pair is evaluated; there is no early exit once the result is settled.
                result = _OpResult(_CheckPair(pair), result);
            }
            return result ? TaskStatus.Success : TaskStatus.Failure;
        }

        bool _GetInitialResult() {
            switch (opType) {
            case OpType.OR:
                return false;
            case OpType.AND:
                return true;
            default:
                throw new Exception("unknown OpType");
            }
        }

        bool _OpResult(bool r0, bool r1) {
            switch (opType) {
            case OpType.OR:
                return r0 || r1;
            case OpType.AND:
                return r0 && r1;
            default:
                throw new Exception("unknown OpType");
            }
        }

        bool _CheckPair(ValuePair pair) {
            const bool kCheckValue = true;
            var i = GetAnimatorLayerIndex();
            var info0 = animator_.GetCurrentAnimatorStateInfo(i);
            var info1 = animator_.GetNextAnimatorStateInfo(i);
            // Both the current and the next state are checked, so a state being blended into
            // during a transition already counts.
            var is0 = info0.IsName(pair.stateName.Value);
            var is1 = info1.IsName(pair.stateName.Value);
            var is01 = is0 || is1;
            var result = (is01 == kCheckValue);
            // For example, with stateName Run, checkValue false and the animator in Idle, is01 is
            // false, so result is false, which equals checkValue and the pair passes.
            return result == pair.checkValue.Value;
        }

        int GetAnimatorLayerIndex() {
            var attrLayer = layer.Value;
            // Negative values, including the default -1, fall back to layer 0.
            return attrLayer >= 0 ? attrLayer : 0;
        }
    }
}
