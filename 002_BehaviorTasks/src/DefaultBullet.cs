/*
 * Projectile variant that adds effects to the base hooks: a particle scaled by Size when killed, a
 * hit effect and one of two random sounds on a target, and dust on other objects only while
 * visible.
 */
using System;
using ObjectPool;
using UnityEngine;

public sealed class DefaultBullet : ProjectileBase
{
	protected override void OnProjectileKilled() {
		var particle = ParticleUtility.Spawn ("BulletGoneParticle", transform.position);
		particle.transform.localScale = Vector3.one * Size;
	}

    protected override void OnHitTarget(Collider other, CollisionHit hitInfo, IProjectileTarget target)
    {
        ParticleUtility.Spawn("BulletHitEffect", hitInfo.point);
        // The integer overload of Range excludes its upper bound, so this yields 0 or 1.
        switch (UnityEngine.Random.Range(0, 2)) {
            case 0:
                SoundPlayer.Play3D(hitInfo.point, "Hit_0");
                break;
            case 1:
                SoundPlayer.Play3D(hitInfo.point, "Hit_1");
                break;
        }
    }

    protected override void OnHitObject(Collider other, CollisionHit hitInfo)
    {
        if (Visible) {
            ParticleUtility.Spawn("BulletDustEffect", hitInfo.point);
        }
    }

}
