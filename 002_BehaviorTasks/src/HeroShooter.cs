/*
 * Manages the hero's guns. Initialization instantiates a hidden copy of each item-manager gun
 * resource whose prefab carries GunBase, keyed by name, then acquires and equips the default gun.
 * Acquired guns form an ordered list that Equip and ChangeGun index into. Equipping moves the gun
 * under gunPivot, copies its shoot and reload durations into the shared cool timers, registers an
 * aim emitter named after it on the bullet sequencer and hands its renderers to the character
 * effects. Firing and reloading act only on the current gun, and gun and bullet changes are
 * forwarded through the events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class HeroShooter : HeroComponentBase, IAimPointShooter
{
    [SerializeField] GunResource defaultGun;
    [SerializeField] Transform gunPivot;

    // 발사 관련
    [Range(0f, 1f)]
    public float accuracy = 0.5f;
    public float magazineScaler = 1;
    public float damageScaler = 1;
    public float bulletSpeedScaler = 1;
    public float shootCountScaler = 1;

    /// <summary>
    /// Order is acquisition order; Acquire returns positions in this list.
    /// </summary>
    readonly List<GunBase> acquiredGuns_ = new List<GunBase>(10);
    /// <summary>
    /// One hidden instance per gun prefab, keyed by the instance name, which is set to the prefab
    /// name.
    /// </summary>
    readonly Dictionary<string, GunBase> availableGuns_ = new Dictionary<string, GunBase>(10);

    public CoolTimer ShootCoolTimer { get; private set; }
    public float ShootSpeed { get { return ShootCoolTimer.speed; } set { ShootCoolTimer.speed = value; } }

    public CoolTimer ReloadCoolTimer { get; private set; }
    public float ReloadSpeed { get { return ReloadCoolTimer.speed; } set { ReloadCoolTimer.speed = value; } }

    public event Action OnGunChanged = null;
    public event Action OnGunBulletsUpdate = null;
    public event Action OnGunReloadStart = null;
    public event Action OnGunReloadEnd = null;

    ItemManager itemManager_ = null;
    GunBase currentGun_;
    BulletSequencer bulletSequencer_ = null;
    CharacterEffects characterEffects_ = null;

    public bool IsReloading { get { return ReloadCoolTimer.IsCooltiming; } }

    public GunBase CurrentGun { get { return currentGun_; } }
    public Vector2 AimPoint { get { return hero_.GetComponent<InputSituation>().aimPoint.Value; } }
    public int AcquiredGunCount { get { return acquiredGuns_.Count; } }
    public float LoadedBullets { get { return (currentGun_ == null) ? 0 : currentGun_.LoadedBullets; } }
    public float ScaledMagazine { get { return (currentGun_ == null) ? 0 : currentGun_.ScaledMagazine; } }
    public float ReservedBullets { get { return (currentGun_ == null) ? 0 : currentGun_.ReservedBullets; } }
    public float MaxBullets { get { return (currentGun_ == null) ? 0 : currentGun_.ScaledMaxBullets; } }
    public BulletSequencer BulletSequencer { get { return bulletSequencer_; } }

    protected override void OnInitialize()
    {
        itemManager_ = Backpack.Locator.Resolve<ItemManager>();
        bulletSequencer_ = GetComponent<BulletSequencer>();
        characterEffects_ = hero_.GetComponent<CharacterEffects>();

        // gun의 coolTimer로 초기화
        var timers = GetComponents<CoolTimer>();
        foreach (var timer in timers)
        {
            if (timer.name == "Shoot")
                ShootCoolTimer = timer;
            else if (timer.name == "Reload")
                ReloadCoolTimer = timer;
        }
        
        LoadGunPrefabs();

        // Acquire looks the gun up by the resource's name, which must match a loaded prefab name;
        // on a fresh list it returns 0, and if it fails Equip(0) finds an empty list and does
        // nothing.
        if (defaultGun != null)
        {
            Acquire(defaultGun.name);
            Equip(0);
        }
    }

    void LoadGunPrefabs()
    {
        var guns = new List<GunResource>(50);
        itemManager_.GetAllResources(guns);

        foreach (var gun in guns)
        {
            var prefab = gun.gunPrefab;
            if (prefab == null)
                continue;

            var newObj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            // Renaming drops Unity's "(Clone)" suffix so the instance name matches the prefab name
            // used as dictionary key and emitter name.
            newObj.name = prefab.name;

            var gunComp = newObj.GetComponent<GunBase>();
            if (gunComp == null)
            {
                // A prefab without GunBase is destroyed at once and skipped.
                DestroyImmediate(newObj);
                continue;
            }

            availableGuns_.Add(newObj.name, gunComp);
            _HideGun(gunComp);
        }
    }

    public void SetActiveGun(bool value)
    {
        if (currentGun_ == null)
            return;

        currentGun_.gameObject.SetActive(value);
    }

    /// <summary>
    /// 사격
    /// </summary>
    public void Fire()
    {
        if (currentGun_ == null)
            return;

        // The emitter name is built from the gun name and matches the one registered in
        // _ActivateGun.
        string name = _GetAimEmitterName(currentGun_);
        currentGun_.Fire(name);
    }

    /// <summary>
    /// Set by StartFire and cleared by StopFire, so repeated StartFire calls do not restart the
    /// gun's continuous fire.
    /// </summary>
    bool isFiring_ = false;
    public void StartFire()
    {
        if (isFiring_ || currentGun_ == null)
            return;

        string name = _GetAimEmitterName(currentGun_);
        currentGun_.StartFire(name);
        isFiring_ = true;
    }

    public void StopFire()
    {
        if (!isFiring_)
            return;

        // isFiring_ is set only while a gun is equipped, and a gun swap stops firing first, so
        // currentGun_ is non-null here.
        currentGun_.StopFire();
        isFiring_ = false;
    }

    /// <summary>
    /// 총 획득
    /// </summary>
    /// <param name="gunName">총 이름</param>
    public int Acquire(string gunName)
    {
        GunBase gun = null;
        // Returns -1 for an unknown name or an already acquired gun; otherwise the gun's index in
        // acquisition order.
        if (!availableGuns_.TryGetValue(gunName, out gun))
            return -1;

        if (acquiredGuns_.Contains(gun))
            return -1;

        // Initialization happens once per gun, on first acquisition, binding it to this shooter
        // and the shared sequencer.
        gun.Initialize(this, bulletSequencer_);

        acquiredGuns_.Add(gun);
        int acquiredIndex = acquiredGuns_.Count - 1;
        return acquiredIndex;
    }

    /// <summary>
    /// 총 변경
    /// </summary>
    /// <param name="delta">변경 순서 + : 다음 총, - : 이전 총</param>
    public void ChangeGun(int delta)
    {
        if (acquiredGuns_.Count == 0)
            return;

        // With nothing equipped, index stays 0 and delta is ignored, so the first acquired gun is
        // equipped.
        int index = 0;
        if (currentGun_ != null)
        {
            index = acquiredGuns_.IndexOf(currentGun_);
            index += delta;
        }

        // Wraps the index in both directions. Adding 100 times the count keeps the dividend
        // non-negative when delta is negative, e.g. index -1 with 3 guns gives 299 % 3 = 2.
        index = (index + acquiredGuns_.Count * 100) % acquiredGuns_.Count;

        Equip(index);
    }

    /// <summary>
    /// 지정된 순서의 총으로 변경
    /// </summary>
    /// <param name="index"></param>
    public void Equip(int index)
    {
        // Out-of-range indexes are ignored.
        if (index < 0 || index >= acquiredGuns_.Count)
            return;

        // Equipping the gun that is already current still runs the full deactivate and activate
        // steps.
        SetCurrentGun(acquiredGuns_[index]);
    }

    void SetCurrentGun(GunBase gun)
    {
        // deactivate prev gun.
        if (currentGun_ != null)
        {
            // The old gun stops firing, and is deactivated and unsubscribed before the swap, so only
            // the equipped gun fires and raises bullet updates.
            StopFire();
            _DeactivateGun(currentGun_);
            currentGun_.OnBulletsUpdate -= NotifyGunBulletsUpdate;
        }

        // change current gun.
        currentGun_ = gun;

        // activate current gun.
        if (currentGun_ != null)
        {
            _ActivateGun(currentGun_);
            currentGun_.OnBulletsUpdate += NotifyGunBulletsUpdate;
        }

        if (OnGunChanged != null)
            OnGunChanged();
    }

    public void IncreaseMagazineScaler(float value)
    {
        magazineScaler += value;
        // The bullet-update event is raised even when no gun is equipped.
        NotifyGunBulletsUpdate();
    }

    void _ActivateGun(GunBase gun)
    {
        // The shared timers always carry the equipped gun's durations; the previous gun's values
        // are overwritten.
        ReloadCoolTimer.cooltime = gun.ReloadDuration;
        ShootCoolTimer.cooltime = gun.ShootDuration;
        gun.transform.SetParent(gunPivot, Vector3.zero, Vector3.one, Quaternion.identity);
        gun.gameObject.SetActive(true);

        string emitterName = _GetAimEmitterName(gun);
        // Emitters are registered once per gun name and are not removed on unequip, so
        // re-equipping reuses the same AimEmitter.
        if (!bulletSequencer_.HasEmitter(emitterName))
            bulletSequencer_.AddEmitter(emitterName, new AimEmitter(gun.barrelEnd, this));

        foreach (var renderer in gun.Renderers)
        {
            // Renderers are added on equip and removed in _DeactivateGun, so character effects
            // cover only the held gun.
            characterEffects_.AddRenderer(renderer);
        }
    }

    string _GetAimEmitterName(GunBase gun)
    {
        return "AIM_EMITTER_" + gun.name;
    }

    void _DeactivateGun(GunBase gun)
    {
        foreach(var renderer in gun.Renderers)
        {
            characterEffects_.RemoveRenderer(renderer);
        }
        _HideGun(gun);
    }

    void _HideGun(GunBase gun)
    {
        // Parks the gun inactive under this object; used both for freshly loaded prefabs and for
        // unequipped guns.
        gun.transform.SetParent(transform, Vector3.zero, Vector3.one, Quaternion.identity);
        gun.gameObject.SetActive(false);
    }

    public void NotifyGunBulletsUpdate()
    {
        if (OnGunBulletsUpdate != null)
            OnGunBulletsUpdate();
    }

    // 재장전
    public float ReloadingProgress
    {
        get
        {
            // Returns -1 when the reload timer's cooltime is zero or less, such as for a gun with
            // a zero reload duration.
            if (ReloadCoolTimer.cooltime <= 0)
                return -1;

            return ReloadCoolTimer.Progress;
        }
    }

    public void TryReload()
    {
        // A reload starts only with a gun equipped, no reload running, a magazine that is not full
        // and the gun reporting it can reload.
        if (currentGun_ == null || IsReloading)
            return;

        if (currentGun_.IsFullLoaded())
            return;

        if (!currentGun_.IsReloadable())
            return;

        if (OnGunReloadStart != null)
            OnGunReloadStart();

        // _OnReloadEnd runs as the timer's completion callback and reloads whichever gun is
        // current at that moment.
        ReloadCoolTimer.StartCoolTime(0.0f, _OnReloadEnd);
    }

    void _OnReloadEnd()
    {
        currentGun_.ReloadBullets();

        if (OnGunReloadEnd != null)
            OnGunReloadEnd();
    }
}
