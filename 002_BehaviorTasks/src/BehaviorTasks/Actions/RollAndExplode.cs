/*
 * Launches the agent in a straight line toward the hero's last attacker, then explodes. OnStart
 * disables steering, sets a fixed motor velocity, listens for collisions, and moves the agent onto
 * the hero layer. OnUpdate keeps running until the agent hits something or maxDuration has passed.
 * OnEnd stops listening, deals the explosion and spawns its particle effect.
 */
using UnityEngine;
using FSG.Easing;
using Backpack;
using ObjectPool;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Friend")]
	public sealed class RollAndExplode : Action {
		public SharedFloat explosionRadius = 0.5f;
		public SharedFloat maxDuration = 1.0f;
		public SharedFloat speed = 15.0f;

		private Hero hero_ = null;
		private EnemyManager enemyManager_ = null;
		private Vehicle vehicle_ = null;
		private CharacterMotor motor_ = null;
		/// <summary>
		/// Set by the motor's collision event and cleared at each start, so a hit from an earlier
		/// run cannot end a new one.
		/// </summary>
		private bool collided_ = false;
		private float startTime_ = 0.0f;
		private float targetDuration_ = 0.0f;


		public override void OnAwake() {
			hero_ = Locator.Resolve<Hero> ();
			enemyManager_ = Locator.Resolve<EnemyManager> ();
			vehicle_ = GetComponent<Vehicle> ();
			motor_ = GetComponent<CharacterMotor> ();
		}

		public override void OnStart() {
			if (vehicle_ != null) {
				// Turned off so steering does not fight the fixed velocity set below.
				vehicle_.enabled = false;
			}

			var attacker = hero_.LastAttacker;
			var diff = new Vector3 (0, 0, 0);
			var distance = 0.0f;
			// When there is no last attacker, diff stays zero and the normalized velocity is zero,
			// so the agent stays put until the timeout.
			if (attacker != null) {
				diff = attacker.transform.position - transform.position;
				diff.y = 0;
				distance = diff.magnitude;
			}

			// Distance is dropped here. Only the direction is kept, scaled by speed; with the
			// default speed of 15, the agent moves 15 units per second toward the attacker.
			motor_.fixedVelocity = diff.normalized * speed.Value;
			// The handler is removed again in OnEnd; without that, it would pile up across runs of
			// the task.
			motor_.OnCollision += OnCollision;

			collided_ = false;
			startTime_ = Time.time;

			// Applied to the agent and all its children.
			gameObject.SetLayerRecursively (Layers.HeroLayer);
		}

		public override void OnEnd() {
			motor_.OnCollision -= OnCollision;
			
			// Always runs when the task ends, whether by a collision, by timeout or by
			// interruption. The blast is centred 1 unit above the agent and deals damage 1.
			enemyManager_.MakeExplosion (transform.position + new Vector3 (0, 1.0f, 0), explosionRadius.Value, 1.0f);

			ParticleUtility.Spawn ("FriendExplosionEffect", transform.position);
		}

		private void OnCollision(Collision collision) {
			collided_ = true;
		}

		public override TaskStatus OnUpdate() {
			// For example, a start at 5 with maxDuration 1 ends the task at Time.time 6 even if
			// nothing was hit.
			var endTime = startTime_ + maxDuration.Value;
			if (Time.time >= endTime) {
				return TaskStatus.Success;
			}

			return collided_ ? TaskStatus.Success : TaskStatus.Running;
		}
	}
}
