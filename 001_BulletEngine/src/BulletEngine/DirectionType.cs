namespace BulletEngine
{
	/// <summary>
	/// How TaskContext.ComputeDirection reads a direction. The upper-case names are the game's
	/// spellings of the same values.
	/// </summary>
	public enum DirectionType
	{
		Absolute,
		// added to the direction of the context's bullet (emitter)
		Relative,
		// added to the last direction fired in the context
		Sequence,
		// added to the direction toward the player
		Aim,

		RELATIVE = Relative,
		SEQUENCE = Sequence,
		PLAYER = Aim,
		// a gun's aim emitter faces the aim point, so its yaw is its direction
		BY_YAW = Relative,
	}
}
