/*
 * Calls Unregister on the agent's Friend component once each time the task starts, then succeeds
 * on the first update.
 */
using UnityEngine;
using FSG.Easing;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Friend")]
	public sealed class UnregisterFriend : Action {
		private Friend friend_ = null;


		public override void OnAwake() {
			friend_ = GetComponent<Friend> ();
		}

		public override void OnStart() {
			// Placed in OnStart so it runs once per run of the task, not once per update.
			friend_.Unregister ();
		}

		public override TaskStatus OnUpdate() {
			return TaskStatus.Success;
		}
	}
}
