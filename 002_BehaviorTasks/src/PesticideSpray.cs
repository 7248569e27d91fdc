/*
 * Fires a spray volley when ammo is loaded. It gives a barrel flash, camera shake and sound, then
 * emits ScaledShootCount PesticideSprayBullet pellets that slow sharply and vanish. Each shot
 * consumes one loaded bullet.
 */
using System;
using UnityEngine;
using BulletEngine;
using ActionEngine;

/// <summary>
/// 殺虫剤。
/// </summary>
public sealed class PesticideSpray : GunBase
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
        // An empty gun returns at once, with no effects and no ammo change.
        if (LoadedBullets <= 0) return;

        // Killing the running flash lets rapid fire restart the 0.05 s light pulse.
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
        soundPlayer.Play("DefaultGunShot");

        var bullets = new Task[ScaledShootCount];
        for (int i = 0; i < bullets.Length; ++i)
        {
            // Each pellet launches at 80% to 120% of ScaledBulletSpeed.
            var speedRatio = UnityEngine.Random.Range(0.8f, 1.2f);
            var speed = ScaledBulletSpeed * speedRatio;
            // The subtask eases each pellet toward 20% of its own launch speed, with QuartIn
            // easing and 0.25f as the second argument, and then vanishes it. This is a slower end
            // speed than OldShotgun's half speed; a pellet launched at 10 slows toward 2.
            bullets[i] = (CreateBullet()
                .SetBulletType("PesticideSprayBullet")
                .SetSpeed(speed)
                .SetSubTask(new SequenceTask(
                    new ChangeSpeedTask(speed * 0.2f, 0.25f, Easings.QuartIn),
                    new VanishTask()
                ))
            );
        }

        Shoot(
            emitterName,
            new SequenceTask(bullets)
        );

        // One loaded bullet is spent per volley, whatever the pellet count.
        ConsumeLoadedBullets(1f);
    }
}
