/*
 * Behavior tree condition that succeeds when the HealthPoint found under this object reports a
 * hit. If the Animator's current base-layer state matches one of the listed names, it fails
 * instead.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Conditionals
{
    [global::BehaviorDesigner.Runtime.Tasks.TaskCategory("Nightmare/StatPoint")]
    public sealed class IsHit : Conditional
    {
        /// <summary>
        /// ヒット判定を無視する Animator のステート名
        /// </summary>
        public List<SharedString>    ignoreAnimatorStates;
        
        HealthPoint                    hp_;
        Animator                    animator_ = null;

        public override void OnAwake()
        {
            hp_        = gameObject.GetComponentInChildren<HealthPoint>();
            animator_ = gameObject.GetComponentInChildren<Animator>();
            
            // The BehaviorAnimatorHelper is added only when absent, so several of these tasks
            // sharing one animator end up with just one helper.
            if (animator_.GetComponent<BehaviorAnimatorHelper>() == null)
                animator_.gameObject.AddComponent<BehaviorAnimatorHelper>();
        }

        public override TaskStatus OnUpdate()
        {
            if (CanBeIgnored()) return TaskStatus.Failure;

            return hp_.IsHit ? TaskStatus.Success : TaskStatus.Failure;
        }

        bool CanBeIgnored()
        {
            // Only layer 0 is consulted, so states on other layers never suppress a hit.
            var animatorState = animator_.GetCurrentAnimatorStateInfo(0);

            foreach (var state in ignoreAnimatorStates)
                if (animatorState.IsName(state.Value)) return true;

            return false;
        }
    }
}
