/*
 * Behavior tree condition that finds a named StatPoint on this object or its children at awake
 * time. On each update it reads one of that StatPoint's values and succeeds only when the value
 * equals checkValue. The variable field picks which reading is compared and defaults to the scaled
 * current point.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Conditionals
{
    [global::BehaviorDesigner.Runtime.Tasks.TaskCategory("Nightmare/StatPoint")]
    public sealed class CheckStatPoint : Conditional
    {
        /// <summary>
        /// チェックするStatPointの名前
        /// </summary>
        public SharedString          statName;
        
        /// <summary>
        /// チェックする変数
        /// </summary>
        public VariableType        variable = VariableType.SCALED_POINT;
        
        public enum VariableType
        {
            /// <summary>
            /// HPの現在値
            /// </summary>
            POINT,
            /// <summary>
            /// HPの最小値
            /// </summary>
            MIN_POINT,
            /// <summary>
            /// HPの最大値
            /// </summary>
            MAX_POINT,
            /// <summary>
            /// 正規化されたHPの現在値
            /// </summary>
            SCALED_POINT,
            /// <summary>
            /// 正規化されたHPの最大値
            /// </summary>
            SCALED_MAX_POINT,
        }

        /// <summary>
        /// チェックする値（float 同士の比較なので注意）
        /// </summary>
        public SharedFloat                checkValue;


        // チェックするポイント
        StatPoint                        statPoint_;
        

        public override void OnAwake()
        {
            // GetComponentsInChildren includes this game object itself. The first StatPoint whose
            // name matches statName is kept, so duplicate names resolve to whichever is found
            // earliest.
            foreach (var sp in gameObject.GetComponentsInChildren<StatPoint>())
            {
                if (sp.name == statName.Value)
                {
                    statPoint_ = sp;
                    break;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            // No matching StatPoint was found at awake, so the check fails on every update instead
            // of throwing.
            if (statPoint_ == null)
                return TaskStatus.Failure;

            var value = _GetValue();

            // Exact float equality: with SCALED_POINT and a checkValue of 1.0, a point read as
            // 0.9999 yields Failure.
            return (value == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
        }
        
        float _GetValue()
        {
            switch (variable)
            {
            case VariableType.POINT:            return statPoint_.Point;
            case VariableType.MIN_POINT:        return statPoint_.MinPoint;
            case VariableType.MAX_POINT:        return statPoint_.MaxPoint;
            case VariableType.SCALED_POINT:        return statPoint_.ScaledPoint;
            case VariableType.SCALED_MAX_POINT:    return statPoint_.ScaledMaxPoint;
            default:
                // Reached only if variable holds a value outside the five named members.
                throw new System.Exception("unknown variable type");
            }
        }
    }
}
