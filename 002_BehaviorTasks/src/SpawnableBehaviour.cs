/*
 * Base for objects created through an ObjectSpawner. It gives lifecycle hooks and a despawn event
 * whose handlers are cleared after it fires, so a handler has to be added again for each spawn.
 * Despawn returns the object to its spawner, or only deactivates it when no spawner was set.
 */
using UnityEngine;

public abstract class SpawnableBehaviour : MonoBehaviour {
  public delegate void DespawnEvent(SpawnableBehaviour spawnable);

  /// /////////////////////////////////////////////////////
  private ObjectSpawner parentSpawner_ = null;
  public event DespawnEvent OnDespawnOnce = null;

  ///----------------------------------------
  public virtual void OnSpawned() { }
  public virtual void OnBeforeDespawn() { }
  public virtual void OnDespawned() { }

  ///----------------------------------------
  public void __SetSpawner(ObjectSpawner spawner) {
    parentSpawner_ = spawner;
  }

  ///----------------------------------------
  public void __EmitDespawnOnce() {
    if (OnDespawnOnce == null) return;

    OnDespawnOnce?.Invoke(this);
    OnDespawnOnce = null;
  }

  ///----------------------------------------
  public void Despawn() {
    if (parentSpawner_ == null) {
      gameObject.SetActive(false);
    } else {
      parentSpawner_.Despawn(this);
      parentSpawner_ = null;
    }
  }
}
