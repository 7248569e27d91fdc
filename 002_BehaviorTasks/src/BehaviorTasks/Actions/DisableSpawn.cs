/*
 * Pauses bullet spawning for one layer's spawner, chosen as Hero or Enemy. OnAwake looks up that
 * layer's spawner once through the spawner manager. Each update then calls DisableSpawn with the
 * configured duration and succeeds, or fails when no spawner was found.
 */
using System;
using UnityEngine;
using FSG.Easing;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/BulletSpawner")]
	public sealed class DisableSpawn : BehaviorDesigner.Runtime.Tasks.Action {
		public enum LayerType {
			Hero,
			Enemy,
		}

		public LayerType layer;
		/// <summary>
		/// Passed unchanged to the spawner's DisableSpawn call.
		/// </summary>
		public SharedFloat disableDuration = 0;

		private BulletSpawner spawner_ = null;


		public override void OnAwake() {
			BulletSpawnerManager spawnerManager = Locator.Resolve<BulletSpawnerManager>();
			// The layer is read at wake time, so changing the layer field afterwards does not
			// change which spawner is used.
			spawner_ = spawnerManager.GetBulletSpawner (_GetLayer ());
		}

		public override TaskStatus OnUpdate() {
			// The manager returned no spawner for this layer, so the task fails instead of
			// throwing.
			if (spawner_ == null) {
				return TaskStatus.Failure;
			}

			spawner_.DisableSpawn (disableDuration.Value);
			
			return TaskStatus.Success;
		}

		/// <summary>
		/// Maps the inspector enum to the project's layer numbers, which are the keys the spawner
		/// manager uses.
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
