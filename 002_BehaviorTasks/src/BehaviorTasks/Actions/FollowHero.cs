/*
 * Chases the hero by path steering until the agent is close enough with a clear line of sight, or
 * until an optional time limit runs out. OnStart turns on the enemy vehicle and points the
 * steering at the hero's transform, and OnEnd turns both off again. OnUpdate then returns Running
 * each frame until one of the two stop conditions holds.
 */
using UnityEngine;
using FSG.Easing;
using Backpack;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare")]
	public sealed class FollowHero : Action {
		public SharedFloat movingSpeed = 4.0f;
		public SharedFloat closeDistance = 5.0f;
		public SharedBool checkSight = true;
		/// <summary>
		/// A negative value, such as the default -1, means there is no time limit.
		/// </summary>
		public SharedFloat duration = -1;
		/// <summary>
		/// Status to report when the time limit ends the chase, which lets a tree treat a timeout
		/// as either success or failure.
		/// </summary>
		public TaskStatus whenTimeOver = TaskStatus.Success;

		private Transform heroTr_ = null;
		private Enemy enemy_ = null;
		private Sight enemySight_ = null;
		private PathSteering pathSteering_ = null;
		private float endTime_ = -1;


		public override void OnAwake() {
			var hero = Locator.Resolve<Hero> ();
			heroTr_ = hero.transform;
			enemy_ = GetComponent<Enemy> ();
			enemySight_ = GetComponent<Sight> ();
			pathSteering_ = GetComponent<PathSteering> ();
		}

		public override void OnStart() {
			enemy_.SetVehicleEnable (true);

			pathSteering_.enabled = true;
			pathSteering_.target = heroTr_;
			pathSteering_.movingSpeed = movingSpeed.Value;

			// For example, with duration 3 and Time.time 10, the chase times out at 13. A negative
			// duration gives an end time that is never checked.
			endTime_ = Time.time + duration.Value;
		}

		/// <summary>
		/// Undoes what OnStart switched on, so the agent stops moving whether the task succeeded,
		/// timed out or was interrupted.
		/// </summary>
		public override void OnEnd() {
			pathSteering_.enabled = false;

			enemy_.SetVehicleEnable (false);
		}

		public override TaskStatus OnUpdate() {
			if (pathSteering_ == null) {
				return TaskStatus.Failure;
			}

			if (_IsTooClose ()) {
				return TaskStatus.Success;
			}

			// Only a zero or positive duration enables the timeout check.
			var checkTimeOver = duration.Value >= 0;
			if (checkTimeOver && Time.time >= endTime_) {
				return whenTimeOver;
			}

			return TaskStatus.Running;
		}

		/// <summary>
		/// Measures the distance on the horizontal plane only, so differences in height are
		/// ignored.
		/// </summary>
		private bool _IsTooClose() {
			var pos = transform.position;
			var diff = heroTr_.position - pos;
			diff.y = 0;

			var d = diff.magnitude;
			if (d > closeDistance.Value) {
				return false;
			}

			// Sight is checked only when checkSight is set and a Sight component exists. A box
			// cast that hits something between the agent and the hero counts as blocked, so the
			// agent keeps following.
			if (checkSight.Value && enemySight_ != null) {
				var dir = diff.normalized;
				var isHit = enemySight_.BoxCastNonAlloc (dir, d);
				if (isHit) {
					return false;
				}
			}

			return true;
		}
	}
}
