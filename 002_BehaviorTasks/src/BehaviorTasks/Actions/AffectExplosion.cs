/*
 * Sets off an explosion through the shared enemy manager. The centre is the agent's position plus
 * an offset, and the radius and damage come from shared variables. It completes in a single
 * update.
 */
using System;
using UnityEngine;
using FSG.Easing;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Enemy")]
	public sealed class AffectExplosion : BehaviorDesigner.Runtime.Tasks.Action {
		/// <summary>
		/// Offset added to the agent's world position to get the blast centre. It is added as is,
		/// in world axes, so it does not turn with the agent.
		/// </summary>
		public SharedVector3 relativePosition;
		public SharedFloat radius = -1;
		public SharedFloat damage = 1;

		private EnemyManager enemyManager_ = null;


		public override void OnAwake() {
			// Resolved once, when the task wakes, and reused on every run of the task.
			enemyManager_ = Locator.Resolve<EnemyManager> ();
		}

		public override TaskStatus OnUpdate() {
			// Each call to OnUpdate causes one explosion and then reports Success.
			enemyManager_.MakeExplosion (transform.position + relativePosition.Value, radius.Value, damage.Value);

			return TaskStatus.Success;
		}
	}
}
