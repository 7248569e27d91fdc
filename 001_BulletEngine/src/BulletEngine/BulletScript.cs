namespace BulletEngine
{
	/// <summary>
	/// Code run once by ScriptTaskInstance on the task's context.
	/// </summary>
	public delegate void BulletScript(TaskContext context);
}
