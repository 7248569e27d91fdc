/*
 * Melee part of the hero. Initialization finds the cool timer named "Melee", builds a mask of the
 * enemy, projectile and object layers, and instantiates the melee prefab hidden under meleePivot.
 * ThrowSword calls OnAttackedBySword on each ISwordTarget found through colliders overlapping a
 * sphere of attackRadius around the hero. GetDamage returns the flat damage for any target, and
 * GetHitDirection returns the hero's facing.
 */
using UnityEngine;

public sealed class HeroSword : HeroComponentBase
{
    [SerializeField] float attackRadius = 0.5f;
    public float attackInterval = 2f;
    public float damage = 5f;
    public bool showDebugSphere = true;

    public Transform meleePivot;
    public GameObject melee;

    /// <summary>
    /// Up to 100 overlaps are read per throw; any more are not seen.
    /// </summary>
    Collider[] hitColliders_ = new Collider[100];
    ActionCamera actionCamera_ = null;
    int targetLayerMask_ = 0;

    public Hero Owner { get; set; }
    public CoolTimer MeleeCoolTimer { get; private set; }

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void OnInitialize()
    {
        actionCamera_ = Backpack.Locator.Resolve<ActionCamera>();

        var timers = GetComponents<CoolTimer>();
        foreach (var timer in timers)
        {
            if (timer.name == "Melee")
                MeleeCoolTimer = timer;
        }

        targetLayerMask_ |= (1 << Layers.EnemyLayer);
        targetLayerMask_ |= (1 << Layers.ProjectileLayer);
        targetLayerMask_ |= (1 << Layers.ObjectLayer);

        // The prefab reference is replaced by its instance, so after initialization melee is the
        // scene copy that SetActiveMelee toggles.
        melee = Instantiate(melee);
        melee.transform.SetParent(meleePivot, Vector3.zero, Vector3.one, Quaternion.identity);
        melee.gameObject.SetActive(false);
    }

    public void SetActiveMelee(bool value)
    {
        melee.SetActive(value);
    }

    /// <summary>
    /// 검 던지기
    /// </summary>
    public void ThrowSword()
    {
        int count = Physics.OverlapSphereNonAlloc(transform.position, attackRadius, hitColliders_, targetLayerMask_, QueryTriggerInteraction.Collide);
        for (int i = 0; i < count; ++i)
        {
            var collider = hitColliders_[i];
            // A target with several colliders in range is hit once per collider.
            var target = collider.GetComponentInParent<ISwordTarget>();
            if (target == null)
                continue;

            target.OnAttackedBySword(this);
        }
    }

    public float GetDamage(ISwordTarget target)
    {
        return damage;
    }

    public Vector3 GetHitDirection()
    {
        return transform.forward;
    }
}
