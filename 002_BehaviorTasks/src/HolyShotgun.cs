/*
 * Fires a shotgun volley when ammo is loaded. It flashes the barrel light and particles, shakes
 * the camera, plays a sound, and emits ScaledShootCount pellets as one sequence task. Each shot
 * consumes a single loaded bullet.
 */
using System;
using UnityEngine;
using BulletEngine;
using ActionEngine;

/// <summary>
/// 聖なるショットガン。
/// </summary>
public sealed class HolyShotgun : GunBase
{
    [SerializeField] ParticleSystem barrelParticle = null;
    [SerializeField] Light barrelLight = null;
    [SerializeField] SoundPlayer soundPlayer = null;

    ActionCamera actionCam_ = null;
    ObjectSpawner objectSpawner_ = null;
    readonly ActionInstance fireActionInstance_ = new ActionInstance();

    void Awake()
    {
        actionCam_ = Backpack.Locator.Resolve<ActionCamera>();
        objectSpawner_ = Backpack.Locator.Resolve<ObjectSpawner>();
    }

    public override void Fire(string emitterName)
    {
        // With nothing loaded the shot is skipped entirely: no flash, no sound and no change to
        // ammo.
        if (LoadedBullets <= 0) return;

        // Killing the previous flash restarts it on rapid fire; a light left on by the killed
        // sequence is switched off by this new one after 0.05 s.
        fireActionInstance_.Kill();
        AE.Play(
            AE.Sequence(
                    AE.Script(() =>
                    {
                        barrelLight.enabled = true;
                        barrelParticle.Stop();
                        barrelParticle.Play();
                    }),
                    AE.Delay(0.05f),
                    AE.Script(() => { barrelLight.enabled = false; })
                ),
            fireActionInstance_
        );

        actionCam_.AddShake(ActionCameraShakeLevel.Normal);
        soundPlayer.PlayOneShot("ShootShotgun");

        var bullets = new Task[ScaledShootCount];
        for (int i = 0; i < bullets.Length; ++i)
        {
            // Each pellet gets its own speed, from 80% to 120% of ScaledBulletSpeed; at speed 10,
            // pellets fly between 8 and 12.
            var speedRatio = UnityEngine.Random.Range(0.8f, 1.2f);
            var speed = ScaledBulletSpeed * speedRatio;
            bullets[i] = (CreateBullet()
                .SetBulletType("DefaultBullet")
                .SetSpeed(speed));
        }

        Shoot(
            emitterName,
            new SequenceTask(bullets)
        );

        // One loaded bullet is spent per shot, however many pellets it fires.
        ConsumeLoadedBullets(1f);
    }
}
