/*
 * Takes GameObjects from the shared pool by name, places them, and tracks those that carry a
 * SpawnableBehaviour. Spawn sets the object's spawner and calls OnSpawned before activating it; a
 * positive lifetime starts a delayed Despawn. Despawn ignores objects it does not track. For a
 * tracked object it calls OnBeforeDespawn, fires the one-shot despawn event, pools the object,
 * calls OnDespawned, and stops any pending lifetime delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class ObjectSpawner : MonoBehaviour {
  ///////////////////////////////////////////////////////////
  private readonly HashSet<SpawnableBehaviour> spawnedObjects_ = new HashSet<SpawnableBehaviour>();
  private readonly Dictionary<SpawnableBehaviour, Coroutine> lifetimeCoroutines_
      = new Dictionary<SpawnableBehaviour, Coroutine>(10);

  ///-------------------------------------------------------------
  public SpawnableBehaviour Spawn(String name,
                                  Vector3 position,
                                  Quaternion rotation,
                                  float lifetime_sec = -1f,
                                  bool makeActive = true) {
    GameObject go = ObjectPool.Pool.Spawn(name, false);
    if (go == null) return null;

    SpawnableBehaviour spawnable = go.GetComponent<SpawnableBehaviour>();
    // An object without the component goes straight back to the pool, and the caller gets null.
    if (spawnable == null) {
      ObjectPool.Pool.Despawn(go);
      return null;
    }

    Transform tr = go.transform;
    tr.position = position;
    tr.rotation = rotation;

    spawnedObjects_.Add(spawnable);

    spawnable.__SetSpawner(this);
    spawnable.OnSpawned();

    if (makeActive) {
      go.SetActive(true);
    }

    if (lifetime_sec > 0f) {
      Coroutine coroutineInstance = Co.Delay(() => {
        spawnable.Despawn();
      }, lifetime_sec);
      lifetimeCoroutines_.Add(spawnable, coroutineInstance);
    }

    return spawnable;
  }

  ///-------------------------------------------------------------
  public void Despawn(SpawnableBehaviour spawnable) {
    if (!spawnedObjects_.Contains(spawnable)) return;

    spawnable.OnBeforeDespawn();
    spawnable.__EmitDespawnOnce();

    ObjectPool.Pool.Despawn(spawnable.gameObject);
    spawnedObjects_.Remove(spawnable);

    spawnable.OnDespawned();

    Coroutine coroutineInstance = null;
    if (lifetimeCoroutines_.TryGetValue(spawnable, out coroutineInstance)) {
      Co.Stop(coroutineInstance);
      lifetimeCoroutines_.Remove(spawnable);
    }
  }
}
