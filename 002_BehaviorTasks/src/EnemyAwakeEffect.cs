using ActionEngine;
using UnityEngine;

/// <summary>
/// Pooled effect of an enemy waking in its phase: runs AwakeEnemyAEX (the birth particle at once, the
/// enemy appearing after its delay, growing in with its overlay fading) and goes back to the pool.
/// </summary>
public sealed class EnemyAwakeEffect : MonoBehaviour
{
  public ParticleSystem birthParticle;

  public void Play(Enemy enemy, float delay)
  {
    // Hidden until the script shows it.
    enemy.gameObject.SetActive(false);
    var ctx = new AEScriptContext()
      .Set("$enemy_go", enemy.gameObject)
      .Set("$birth_par", birthParticle)
      .Set("$enemy_delay", delay);
    AE.Play(AE.Sequence(AwakeEnemyAEX.Create(ctx), AE.Script(() => ObjectPool.Pool.Despawn(gameObject))));
  }
}
