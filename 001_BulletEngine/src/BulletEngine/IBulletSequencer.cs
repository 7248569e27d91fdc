using BulletEngine.TaskInstances;
using UnityEngine;

namespace BulletEngine
{
	/// <summary>
	/// What a TaskContext asks of the scene: spawning and removing bullets, the player's position,
	/// and playing or stopping sub tasks.
	/// </summary>
	public interface IBulletSequencer
	{
		IBullet CreateBullet(string bulletType, Vector3 position3D, float direction);
		void RemoveBullet(IBullet bullet);
		Vector2 GetPlayerPosition();
		void Play(TaskInstance taskInstance);
		void Stop(TaskInstance taskInstance);
	}
}
