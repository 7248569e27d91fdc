/*
 * Turns bullet spawning back on for the Hero or Enemy layer's spawner, which is looked up once
 * when the task wakes. This undoes DisableSpawn. The task fails when no spawner exists for the
 * chosen layer, and otherwise succeeds after a single call.
 */
using System;
using UnityEngine;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/BulletSpawner")]
	public sealed class EnableSpawn : BehaviorDesigner.Runtime.Tasks.Action {
		public enum LayerType {
			Hero,
			Enemy,
		}

		public LayerType layer;

		private BulletSpawner spawner_ = null;


		public override void OnAwake() {
			BulletSpawnerManager spawnerManager = Locator.Resolve<BulletSpawnerManager>();
			// Resolved once here, so the layer value at wake time decides which spawner this task
			// controls.
			spawner_ = spawnerManager.GetBulletSpawner (_GetLayer ());
		}

		public override TaskStatus OnUpdate() {
			if (spawner_ == null) {
				return TaskStatus.Failure;
			}

			// Takes no arguments, so spawning resumes no matter how long DisableSpawn asked to
			// pause it.
			spawner_.EnableSpawn ();
			
			return TaskStatus.Success;
		}

		/// <summary>
		/// Converts the enum to a layer number; any value outside the two named cases throws.
		/// </summary>
		private int _GetLayer() {
			switch (layer) {
			 case LayerType.Hero:
				return Layers.HeroLayer;
			 case LayerType.Enemy:
				return Layers.EnemyLayer;
			 default:
				throw new Exception ("unknown layer type");
			}
		}
	}
}
