/*
 * On Fire, this crossbow plays a brief barrel flash, shakes the camera and plays the crossbow
 * sound. It then launches a volley built by GunBase.CreateDefaultShootTask with the
 * "CrossbowBullet" type and deducts one loaded bullet. With no bullets loaded the call does
 * nothing.
 */
using UnityEngine;
using BulletEngine;
using ActionEngine;

/// <summary>
/// 弩
/// </summary>
public sealed class Crossbow : GunBase {
    [SerializeField] ParticleSystem barrelParticle = null;
    [SerializeField] Light barrelLight = null;
    [SerializeField] SoundPlayer soundPlayer = null;

    ActionCamera actionCam_ = null;
    ObjectSpawner objectSpawner_ = null;
    readonly ActionInstance fireActionInstance_ = new ActionInstance();

    void Awake() {
        actionCam_ = Backpack.Locator.Resolve<ActionCamera>();
        objectSpawner_ = Backpack.Locator.Resolve<ObjectSpawner>();
    }

    public override void Fire(string emitterName) {
        if (LoadedBullets <= 0) {
            return;
        }

        fireActionInstance_.Kill();
        AE.Play(AE.Sequence(
                   AE.Script(() => {
                       barrelLight.enabled = true;
                       barrelParticle.Stop();
                       barrelParticle.Play();
                   }),
                   AE.Delay(0.05f),
                   AE.Script(() => barrelLight.enabled = false)
               ), fireActionInstance_);
        actionCam_.AddShake(ActionCameraShakeLevel.Normal);

        soundPlayer.PlayOneShot("ShootCrossbow", 1f);
        // The whole volley of ScaledShootCount bullets costs a single loaded bullet.
        Shoot(emitterName, CreateDefaultShootTask("CrossbowBullet"));
        ConsumeLoadedBullets(1);
    }
}
