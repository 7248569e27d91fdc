/*
 * Projectile variant that gives its view a random scale from 1.5 to 2.2 on spawn and emits a
 * bubble particle on spawn and again before despawn.
 */
using System;
using ObjectPool;
using UnityEngine;

public sealed class BeerBullet : ProjectileBase
{
    public Transform viewTr;
    protected override void OnProjectileSpawned()
    {
        viewTr.localScale = Vector3.one * UnityEngine.Random.Range(1.5f, 2.2f);
        ParticleUtility.Spawn("BeerBubbleParticle", transform.position);
    }
    protected override void OnProjectileBeforeDespawn()
    {
        ParticleUtility.Spawn("BeerBubbleParticle", transform.position);
    }
}
