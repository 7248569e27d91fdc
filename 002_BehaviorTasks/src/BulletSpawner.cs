/*
 * Wraps an ObjectSpawner for projectiles, tracks which spawned projectiles are still alive, and
 * can pause spawning. Spawn returns null while spawning is paused. Otherwise it spawns with a
 * 60-second lifetime, records the projectile, and hooks its one-shot despawn event so the
 * projectile leaves the alive set. Update must be called each frame with the frame time to count
 * down a timed pause. A pause with a duration of zero or less lasts until EnableSpawn is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class BulletSpawner {
  ///////////////////////////////////////////////////////////
  private ObjectSpawner spawner_ = null;
  private readonly HashSet<ProjectileBase> aliveProjectiles_ = new HashSet<ProjectileBase>();
  public bool isSpawnable_ = true;
  private float disableSpawnElapsed_ = 0f;
  private float disableSpawnDuration_ = 0f;
  private readonly List<ProjectileBase> tempProjectiles_ = new List<ProjectileBase>(50);

  ///-------------------------------------------------------------
  public BulletSpawner(ObjectSpawner spawner)
  {
    spawner_ = spawner;
  }

  ///-------------------------------------------------------------
  public Boolean IsSpawnable { get { return isSpawnable_; } }

  ///-------------------------------------------------------------
  public void ClearBullets() {
    if (aliveProjectiles_.Count <= 0) return;

    // Killing from a copy keeps the loop off the set, which _OnDespawn edits whenever a killed
    // projectile despawns.
    tempProjectiles_.Clear();
    tempProjectiles_.AddRange(aliveProjectiles_);
    aliveProjectiles_.Clear();
    foreach (var b in tempProjectiles_) {
      b.Kill();
    }
  }

  ///-------------------------------------------------------------
  public ProjectileBase Spawn(
      String bulletName,
      Vector3 position) {
    // A paused spawner returns null, so callers must handle a missing projectile.
    if (!IsSpawnable) return null;

    var bullet = (ProjectileBase)spawner_.Spawn(bulletName, position, Quaternion.identity, 60f);
    aliveProjectiles_.Add(bullet);
    bullet.OnDespawnOnce += _OnDespawn;
    return bullet;
  }

  ///-------------------------------------------------------------
  public void EnableSpawn() {
    isSpawnable_ = true;
    disableSpawnElapsed_ = 0f;
    disableSpawnDuration_ = 0f;
  }

  ///-------------------------------------------------------------
  public void DisableSpawn(float disableSpawnDuration = 0f) {
    isSpawnable_ = false;
    disableSpawnElapsed_ = 0f;
    disableSpawnDuration_ = disableSpawnDuration;
  }

  ///-------------------------------------------------------------
  private void _OnDespawn(SpawnableBehaviour spawnable) {
    var projectile = spawnable as ProjectileBase;
    if (aliveProjectiles_.Contains(projectile)) {
      aliveProjectiles_.Remove(projectile);
    }
  }

  ///-------------------------------------------------------------
  public void Update(float deltaTime) {
    _UpdateForDespawn(deltaTime);
  }

  ///-------------------------------------------------------------
  private void _UpdateForDespawn(float deltaTime) {
    if (disableSpawnDuration_ <= 0f) return;

    disableSpawnElapsed_ += deltaTime;
    // With a duration of 2 s and 0.5 s frames, the elapsed time reaches 2 on the fourth update,
    // and spawning is enabled again.
    if (disableSpawnElapsed_ >= disableSpawnDuration_) {
      EnableSpawn();
    }
  }
}
