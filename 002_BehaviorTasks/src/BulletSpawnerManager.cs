/*
 * Hands out one BulletSpawner per layer number, creating it on first request over the shared
 * ObjectSpawner; later requests for that layer get the same spawner. Each frame it advances every
 * spawner with Time.deltaTime so timed spawn pauses run out.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class BulletSpawnerManager : MonoBehaviour {
  [SerializeField]
  private ObjectSpawner objectSpawner;

  /// ///////////////////////////////////////////////////////
  private readonly Dictionary<int, BulletSpawner> bulletSpawners_ = new Dictionary<int, BulletSpawner>();

  ///-----------------------------------------------------------
  public BulletSpawner GetBulletSpawner(int layer) {
    BulletSpawner spawner = null;
    if (!bulletSpawners_.TryGetValue(layer, out spawner)) {
      spawner = new BulletSpawner(objectSpawner);
      bulletSpawners_.Add(layer, spawner);
    }
    return spawner;
  }

  ///-----------------------------------------------------------
  private void Update() {
    foreach (var s in bulletSpawners_) {
      s.Value.Update(Time.deltaTime);
    }
  }
}
