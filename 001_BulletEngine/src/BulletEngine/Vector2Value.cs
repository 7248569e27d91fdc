using UnityEngine;

namespace BulletEngine
{
	/// <summary>
	/// A vector written in a script: a constant, or a variable name whose parts are read from the
	/// variables "name.x" and "name.y".
	/// </summary>
	public sealed class Vector2Value
	{
		readonly Vector2 value_;
		readonly string name_;

		Vector2Value(Vector2 value, string name)
		{
			value_ = value;
			name_ = name;
		}

		public Vector2 GetValue(TaskContext context)
		{
			return name_ == null ? value_ : new Vector2(context.GetVariable(name_ + ".x"), context.GetVariable(name_ + ".y"));
		}

		public static implicit operator Vector2Value(Vector2 value) => new Vector2Value(value, null);
		public static implicit operator Vector2Value(string name) => new Vector2Value(Vector2.zero, name);
	}
}
