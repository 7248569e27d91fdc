namespace BulletEngine
{
	/// <summary>
	/// A number written in a script: a constant (from float or int), or a variable name (from
	/// string, e.g. "r.index" or "self.Speed") read from the context each time it is evaluated.
	/// </summary>
	public sealed class NumericValue
	{
		readonly float value_;
		readonly string name_;

		NumericValue(float value, string name)
		{
			value_ = value;
			name_ = name;
		}

		public float GetValue(TaskContext context)
		{
			return name_ == null ? value_ : context.GetVariable(name_);
		}

		public static implicit operator NumericValue(float value) => new NumericValue(value, null);
		public static implicit operator NumericValue(string name) => new NumericValue(0, name);
	}
}
