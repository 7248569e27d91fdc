/*
 * Shared ammo and bullet-building logic for the guns. Subclasses implement Fire: they build
 * bullets with CreateBullet or CreateDefaultShootTask, pass them to Shoot, which forwards them to
 * the BulletSequencer, and then call ConsumeLoadedBullets. Initialize must run first, because
 * every Scaled property reads the HeroShooter's scalers and Shoot needs the sequencer. Ammo is
 * split into the magazine (loadedBullets) and a reserve, and every change raises OnBulletsUpdate.
 */
using UnityEngine;
using BulletEngine;
using System;

public abstract class GunBase : MonoBehaviour {
    public Transform barrelEnd;
    public event Action OnBulletsUpdate = null;
    [SerializeField] float reservedBullets = 0;
    [SerializeField] float loadedBullets = 0;

    public abstract void Fire(string emitterName);

    public GunSizeType gunSizeType = GunSizeType.PISTOL;
    public GunRecoilType gunRecoilType = GunRecoilType.LIGHT;
    public GunShootType gunShootType = GunShootType.IMMEDIATE;
    public float bulletSpeed = 1;
    public float damage = 1;
    [SerializeField] int maxBullets = 50;
    [SerializeField] int magazine = 10;
    [SerializeField] float reloadDuration = 1f;
    [SerializeField] float shootDuration = 0.3f;
    [SerializeField] int shootCount = 1;
    [SerializeField] float shotRange_degree = 0; // 顶角

    public float ScaledBulletSpeed => bulletSpeed * shooter_.bulletSpeedScaler;
    public float ScaledDamage => damage * shooter_.damageScaler;
    /// <summary>
    /// The int cast truncates: a magazine of 10 with a scaler of 1.25 gives 12, not 12.5.
    /// </summary>
    public int ScaledMaxBullets => (int)(maxBullets * shooter_.magazineScaler);
    public int ScaledMagazine => (int)(magazine * shooter_.magazineScaler);
    public int ScaledShootCount => (int)(shootCount * shooter_.shootCountScaler);
    public float LoadedBullets => loadedBullets;
    public float ReservedBullets => reservedBullets;
    public float ReloadDuration => reloadDuration;
    public float ShootDuration => shootDuration;
    public Renderer[] Renderers => renderers_;

    protected HeroShooter shooter_ = null;
    protected BulletSequencer bulletSequencer_ = null;
    protected Renderer[] renderers_ = null;

    public void Initialize(HeroShooter shooter, BulletSequencer bulletSequencer) {
        shooter_ = shooter;
        bulletSequencer_ = bulletSequencer;
        renderers_ = GetComponentsInChildren<Renderer>();
        FillBullets();
    }

    public void FillBullets() {
        reservedBullets = ScaledMaxBullets;
        ReloadBullets();
    }

    public void ReloadBullets() {
        // Example: with a magazine of 10, 3 loaded and 4 reserved, the reload of 7 is capped to 4,
        // the reserve drops to 0 and 7 end up loaded. A negative reserve skips the cap and fills
        // the magazine without drawing from it.
        float reloadBullets = ScaledMagazine - loadedBullets;
        bool hasReservedBullets = reservedBullets >= 0;
        if (hasReservedBullets) {
            reloadBullets = Mathf.Min(reloadBullets, reservedBullets);
            reservedBullets -= reloadBullets;
        }
        loadedBullets += reloadBullets;

        NotifyBulletsUpdate();
    }

    protected bool ConsumeLoadedBullets(float bullets) {
        // Asking for more bullets than are loaded changes nothing and returns false.
        if (bullets > loadedBullets) {
            return false;
        }

        loadedBullets -= bullets;
        loadedBullets = Mathf.Max(loadedBullets, 0);

        NotifyBulletsUpdate();
        return true;
    }

     void NotifyBulletsUpdate() {
        OnBulletsUpdate?.Invoke();
    }

    public virtual void StartFire(string emitterName) { }

    public virtual void StopFire() { }

    public virtual bool ShouldBeReloaded() {
        return loadedBullets <= 0;
    }

    public virtual bool IsFullLoaded() {
        return loadedBullets >= ScaledMagazine;
    }

    public virtual bool IsReloadable() {
        // A negative reserve also counts as reloadable.
        return reservedBullets != 0;
    }

    public void Shoot(string emitterName, Task bulletTask) {
        bulletSequencer_.Play(emitterName, bulletTask);
    }

    public BulletTask CreateBullet() {
        return new BulletTask(DirectionType.BY_YAW, ComputeShootingError()).
            SetSpeed(ScaledBulletSpeed).
            SetDamage(ScaledDamage);
    }

    public Task CreateDefaultShootTask(string bulletType, float speedRangeDelta = 0.0f) {
        var bulletTasks = new Task[ScaledShootCount];
        // Each bullet gets its own random spread from CreateBullet. With a speedRangeDelta of 0.2,
        // its speed is scaled by a random factor in [0.8, 1.2]. A ScaledShootCount of 0 yields an
        // empty sequence.
        for (int i = 0; i < bulletTasks.Length; ++i) {
            var task = CreateBullet().SetBulletType(bulletType);
            if (speedRangeDelta != 0) {
                float ratio = UnityEngine.Random.Range(1f - speedRangeDelta, 1f + speedRangeDelta);
                task = task.SetSpeed(ScaledBulletSpeed * ratio);
            }
            bulletTasks[i] = task;
        }

        return new SequenceTask(bulletTasks);
    }

    public float ComputeShootingError() {
        float shootingError;
        if (shotRange_degree <= 0) {
            shootingError = 0;
        } else {
            float halfTheta = shotRange_degree / 2f; // 顶角的一半
            // Lower accuracy widens the cone. A 30° range with accuracy 0.5 gives a half-angle of
            // 15 plus an error of 7.5, so the yaw offset falls in [-22.5, 22.5]. Accuracy 1 keeps
            // the offset within ±15, and the result is always clamped to 90.
            float error = (1f - shooter_.accuracy) * halfTheta;
            float finalTheta = halfTheta + error;
            float clampedTheta = Mathf.Clamp(finalTheta, 0, 90f);
            shootingError = UnityEngine.Random.Range(-clampedTheta, clampedTheta);
        }
        return shootingError;
    }

}
