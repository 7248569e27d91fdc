/*
 * Applies a trigonometric function to an evaluated value and stores the result in an existing
 * named variable, all during start. Forward functions take their input in degrees, and inverse
 * functions return degrees.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class TrigonometricTaskInstance : TaskInstance
	{
		TrigonometricTask task_ = null;
		public TrigonometricTaskInstance(TaskContext context, TrigonometricTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			float curValue = Context.GetVariable(task_.Name);
			// GetVariable returns NaN for a missing variable, which makes this throw.
			if (float.IsNaN(curValue))
			{
				throw new System.Exception(string.Format("BulletEngine/TrigonometricTask : {0} couldn't be found", task_.Name));
			}
			float dstValue = task_.Value.GetValue(Context);
			float computedValue = _ComputeOperator(task_.Type, dstValue);
			Context.SetVariable(task_.Name, computedValue);
		}

		float _ComputeOperator(TrigonometricTask.OperatorType type, float value)
		{
			// Example: a value of 30 becomes about 0.5236 radians, so SINE yields 0.5.
			float radian = value * UnityEngine.Mathf.Deg2Rad;
			switch(task_.Type)
			{
			case TrigonometricTask.OperatorType.SINE:
				return UnityEngine.Mathf.Sin(radian);
			case TrigonometricTask.OperatorType.COSINE:
				return UnityEngine.Mathf.Cos(radian);
			case TrigonometricTask.OperatorType.TANGENT:
				return UnityEngine.Mathf.Tan(radian);
			case TrigonometricTask.OperatorType.COSECANT:
				// Reciprocals follow float division, so COSECANT of 0 degrees gives infinity
				// rather than an exception.
				return 1 / UnityEngine.Mathf.Sin(radian);
			case TrigonometricTask.OperatorType.SECANT:
				return 1 / UnityEngine.Mathf.Cos(radian);
			case TrigonometricTask.OperatorType.COTANGENT:
				return 1 / UnityEngine.Mathf.Tan(radian);
			// Inverse functions use the raw value, not the radian conversion; Asin of 1 gives 90.
			case TrigonometricTask.OperatorType.ARCSINE:
				return UnityEngine.Mathf.Asin(value) * UnityEngine.Mathf.Rad2Deg;
			case TrigonometricTask.OperatorType.ARCCOSINE:
				return UnityEngine.Mathf.Acos(value) * UnityEngine.Mathf.Rad2Deg;
			case TrigonometricTask.OperatorType.ARCTANGENT:
				return UnityEngine.Mathf.Atan(value) * UnityEngine.Mathf.Rad2Deg;
			default:
				throw new System.Exception("unknown operator " + type);
			}
		}
	}
}
