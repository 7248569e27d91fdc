using UnityEngine;

namespace BulletEngine
{
	/// <summary>
	/// What a collision reports: the kind of object hit (from its layer).
	/// </summary>
	public enum ObjectType
	{
		Hero,
		Enemy,
		Wall,
		Others,
	}

	public delegate void DeadCallback();
	public delegate void CollisionCallback(ObjectType objectType, Vector3 position3D, float dir, float reflectionDir);

	/// <summary>
	/// Anything tasks steer: spawned bullets, emitters and the stationary bullets of collision
	/// tasks. Positions are on the ground plane (2D y = 3D z); directions in degrees.
	/// </summary>
	public interface IBullet
	{
		IBullet Parent { get; set; }
		Vector2 Position { get; set; }
		Vector3 Position3D { get; }
		float Direction { get; set; }
		float Damage { get; set; }
		float Acceleration { get; set; }
		float Speed { get; set; }
		float Size { get; set; }
		int Bounce { get; set; }
		bool Invincible { get; set; }
		bool Visible { get; set; }
		float OrbitalAngle { get; set; }
		float OrbitalDistance { get; set; }
		float OrbitalSpeed { get; set; }
		Vector2 DeltaPosition { get; set; }

		void AddDeadCallbackOnce(DeadCallback callback);
		void AddCollisionCallback(CollisionCallback callback);
		void ApplyTransformImmediately();
	}
}
