/*
 * Starts a named cooldown timer found among the agent's CoolTimer components. The match is made by
 * GameObject name when the task wakes. Each update restarts that timer and succeeds, or fails when
 * no timer had the name.
 */
using UnityEngine;
using FSG.Easing;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Cooltime")]
	public sealed class StartCooltime : Action {
		public SharedString name;
		public SharedFloat startTime = 0;

		private CoolTimer cooltime_;


		public override void OnAwake() {
			// Includes the agent's own GameObject. The first timer whose GameObject name matches
			// wins, and later duplicates are ignored.
			foreach (var timer in gameObject.GetComponentsInChildren<CoolTimer>()) {
				// The name is read only here at wake time, so changing the shared name afterwards
				// does not change which timer is used.
				if (timer.name == name.Value) {
					cooltime_ = timer;
					break;
				}
			}
		}

		public override TaskStatus OnUpdate() {
			if (cooltime_ == null) {
				return TaskStatus.Failure;
			}

			// Passes startTime unchanged, with null as the second argument.
			cooltime_.StartCoolTime (startTime.Value, null);

			return TaskStatus.Success;
		}
	}
}
