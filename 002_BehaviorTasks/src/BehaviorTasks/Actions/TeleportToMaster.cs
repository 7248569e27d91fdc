/*
 * Moves the agent instantly onto the hero's current world position, with the hero found through
 * the locator when the task wakes, and succeeds.
 */
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Friend")]
	public sealed class TeleportToMaster : Action {
		private Hero hero_ = null;


		public override void OnAwake() {
			hero_ = Locator.Resolve<Hero> ();
		}

		public override TaskStatus OnUpdate() {
			// Only the position is set; the agent's rotation is left unchanged.
			transform.position = hero_.transform.position;

			return TaskStatus.Success;
		}
	}
}
