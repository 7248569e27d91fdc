/*
 * Plays a screen ripple at the agent's position plus an offset, using the ScreenRipple resolved
 * once when the task wakes. It fails when there is no ripple service and otherwise succeeds after
 * one call.
 */
using UnityEngine;
using FSG.Easing;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Effect")]
	public sealed class PlayRipple : Action {
		public SharedVector3 relativePosition;

		private ScreenRipple screenRipple_ = null;


		public override void OnAwake() {
			screenRipple_ = Locator.Resolve<ScreenRipple> ();
		}

		public override TaskStatus OnUpdate() {
			if (screenRipple_ == null) {
				return TaskStatus.Failure;
			}

			// The offset is added in world axes, and the fixed value 1 is passed as the call's
			// second argument.
			screenRipple_.PlayRipple (transform.position + relativePosition.Value, 1);

			return TaskStatus.Success;
		}
	}
}
