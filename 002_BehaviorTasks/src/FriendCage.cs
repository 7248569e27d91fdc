/*
 * A breakable cage that spawns a named friend from the pool at its own position and holds it
 * deactivated. When projectile or sword damage brings the cage's health to zero, it frees the
 * friend. Breaking the cage activates the friend, spawns an explosion effect and disables the cage
 * object.
 */
using ObjectPool;
using UnityEngine;

public sealed class FriendCage : MonoBehaviour, IProjectileTarget, ISwordTarget
{
    [SerializeField] CharacterEffects effects;
    public string friendName;
    public float initialHealth = 5f;
    public float currentHealth = 0f;
    Friend captiveFriend_ = null;
    void Start()
    {
        // A null or empty name leaves the cage empty. It can still be hit down to zero health, but
        // then it is neither disabled nor exploded.
        if (friendName != null && friendName.Length > 0)
        {
            CaptivateFriend(friendName);
        }
    }
    public void CaptivateFriend(string friendName)
    {
        ResetHealth();
        var friendObj = Pool.Spawn(friendName, false);

        if (friendObj == null)
            return;

        var friend = friendObj.GetComponent<Friend>();
        if (friend == null)
            return;

        var friendTr = friend.transform;
        friendTr.position = transform.position;
        // Moving the friend to the cage's parent, keeping its world position, means that disabling
        // the cage later does not also deactivate the friend.
        friendTr.SetParent(transform.parent, true);
        // The friend is placed and deactivated before SetActive(true), so it appears already in
        // its dormant state.
        friend.Deactivate();
        friendObj.SetActive(true);

        captiveFriend_ = friend;
    }
    public void ResetHealth()
    {
        currentHealth = initialHealth;
    }
    void IProjectileTarget.OnAttackedByProjectile(ProjectileBase projectile)
    {
        MakeDamage(projectile.GetDamage(this));
    }
    void ISwordTarget.OnAttackedBySword(HeroSword sword)
    {
        MakeDamage(sword.GetDamage(this));
    }
    bool IProjectileTarget.CanBeAttacked(ProjectileBase projectile)
    {
        return currentHealth > 0f;
    }
    void MakeDamage(float damage)
    {
        // A cage at zero health ignores further hits, and CanBeAttacked reports false for it.
        if (currentHealth <= 0)
            return;

        effects.PlayHitEffect();

        currentHealth -= damage;
        // Health never goes below zero. For example, 5 health taking 7 damage becomes 0, not -2.
        currentHealth = Mathf.Max(currentHealth, 0f);

        if (currentHealth <= 0f && captiveFriend_ != null)
        {
            captiveFriend_.Activate();
            captiveFriend_ = null;
            ParticleUtility.Spawn("CageExplosionEffect", transform.position, null, null);
            gameObject.SetActive(false);
        }
    }
}
