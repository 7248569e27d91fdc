/*
 * Basic gun whose Fire needs at least one loaded bullet. It flashes the barrel light and particles
 * for 0.05 s, shakes the camera and plays its AudioSource. It then sends one plain bullet from
 * GunBase.CreateBullet, with shooter-scaled speed and damage and random spread, to the named
 * emitter, and consumes one bullet.
 */
using UnityEngine;
using BulletEngine;
using ActionEngine;

public sealed class DefaultGun : GunBase {
    [SerializeField] ParticleSystem barrelParticle = null;
    [SerializeField] Light barrelLight = null;
    [SerializeField] AudioSource shotAudioSource = null;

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

        // AudioSource.Play restarts the clip, so a fast follow-up shot cuts off the previous
        // shot's sound.
        shotAudioSource.Play();

        Shoot(emitterName, CreateBullet());
        ConsumeLoadedBullets(1);
    }
}
