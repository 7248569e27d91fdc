/*
 * Beer gatling gun with two firing modes. Fire spends one loaded bullet on a single shot with a
 * muzzle flash, camera shake and sound. StartFire and StopFire switch a continuous stream on and
 * off, and FixedUpdate emits that stream. The stream caches the emitter name at StartFire and
 * sends weakened bullets (damage 0.1, speed 0.5) through GunBase.Shoot until StopFire clears
 * isFiring_.
 */
using UnityEngine;
using BulletEngine;
using ActionEngine;

/// <summary>
/// 啤酒加特林
/// </summary>
public sealed class BeerLauncherGun : GunBase {
    [SerializeField] ParticleSystem barrelParticle = null;
    [SerializeField] Light barrelLight = null;
    [SerializeField] SoundPlayer soundPlayer = null;

    ActionCamera actionCam_ = null;
    ObjectSpawner objectSpawner_ = null;
    readonly ActionInstance fireActionInstance_ = new ActionInstance();

    bool isFiring_ = false;
    string emitterName_ = null;
    IBullet emitter_ = null;
    float lastFireTime_ = 0;

    void Awake() {
        actionCam_ = Backpack.Locator.Resolve<ActionCamera>();
        objectSpawner_ = Backpack.Locator.Resolve<ObjectSpawner>();
    }

    public override void Fire(string emitterName) {
        if (LoadedBullets <= 0) {
            return;
        }

        // Killing the previous flash sequence first lets rapid shots restart the light and
        // particles instead of stacking them. The light switches off 0.05 s after the last shot.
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

        soundPlayer.PlayOneShot("DefaultGunShot", 1f);
        Shoot(emitterName, CreateBullet().SetBulletType("BeerBullet"));
        ConsumeLoadedBullets(1);
    }

    public override void StartFire(string emitterName) {
        isFiring_ = true;
        emitterName_ = emitterName;
        emitter_ = bulletSequencer_.GetEmitter(emitterName);
        // Resetting to 0 makes the first fixed update after StartFire shoot at once, since
        // Time.time minus 0 exceeds the 0.01 s interval.
        lastFireTime_ = 0;
    }

    public override void StopFire() {
        isFiring_ = false;
    }

    void FixedUpdate() {
        _UpdateFire();
    }

    void _UpdateFire() {
        if (!isFiring_) {
            return;
        }

        float fireInterval = 0.01f;

        float deltaTime = Time.time - lastFireTime_;
        // This is checked once per fixed step, so at most one bullet leaves per FixedUpdate.
        // Unlike Fire, this path neither checks nor consumes loaded bullets.
        if (deltaTime <= fireInterval) {
            return;
        }

        lastFireTime_ = Time.time;
        Shoot(emitterName_, CreateBullet().
            SetDamage(0.1f).
            SetSpeed(0.5f).
            SetBulletType("BeerBullet"));
    }
}
