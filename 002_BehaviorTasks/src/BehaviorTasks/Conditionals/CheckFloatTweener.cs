/*
 * Behavior tree condition that looks up a FloatTweener by name when the task awakes. On each
 * update it succeeds only when the chosen member (current value, target value or duration) exactly
 * equals checkValue, and fails otherwise or when no tweener was found.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Conditionals
{
    [global::BehaviorDesigner.Runtime.Tasks.TaskCategory("Nightmare/ValueTweener")]
    public sealed class CheckFloatTweener : Conditional
    {
        /// <summary>
        /// チェックする FloatTweener の名前
        /// </summary>
        public SharedString                         name;
        
        /// <summary>
        /// チェックする変数の種類
        /// </summary>
        public MemberType                         type;
        
        /// <summary>
        /// チェックする値
        /// </summary>
        public SharedFloat                         checkValue;

        public enum MemberType
        {
            VALUE,
            DST_VALUE,
            DURATION,
        }

        FloatTweener                              tweener_ = null;
        
        public override void OnAwake()
        {
            // Only components on this same game object are searched, not its children. The first
            // one whose name matches is kept, and if none matches, tweener_ stays null.
            foreach (var t in gameObject.GetComponents<FloatTweener>())
            {
                if (t.name == name.Value)
                {
                    tweener_ = t;
                    break;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (tweener_ == null)
                return TaskStatus.Failure;
            
            // Plain float equality: a current value of 0.4999 against a checkValue of 0.5 returns
            // Failure, so mid-tween values rarely match.
            return (checkValue.Value == _GetValue()) ? TaskStatus.Success : TaskStatus.Failure;
        }

        float _GetValue()
        {
            switch (type)
            {
            case MemberType.VALUE:
                return tweener_.value;
            case MemberType.DST_VALUE:
                return tweener_.dstValue;
            case MemberType.DURATION:
                return tweener_.duration;
            default:
                // Reached only if type holds a value outside the three named members.
                throw new Exception("unknown type");
            }
        }
    }
}
