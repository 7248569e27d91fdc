/*
 * Fires one pistol shot when ammo is loaded. It gives a brief barrel flash, camera shake and
 * sound, then the DefaultBullet shoot task from GunBase, consuming one loaded bullet.
 */
using UnityEngine;
using BulletEngine;
using ActionEngine;

/// <summary>
/// ふるい回転式拳銃。
/// </summary>
public sealed class OldRevolver : GunBase 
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
        // An empty gun returns at once, with no flash, sound or ammo change.
        if (LoadedBullets <= 0) return;

        // Killing the running flash first lets rapid shots restart the 0.05 s light pulse.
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
        soundPlayer.Play("ShootPistol");

        // Unlike the shotguns, the bullet pattern comes from CreateDefaultShootTask rather than a
        // pellet array built here.
        Shoot(
            emitterName,
            CreateDefaultShootTask("DefaultBullet")
        );

        ConsumeLoadedBullets(1f);
    }
}
