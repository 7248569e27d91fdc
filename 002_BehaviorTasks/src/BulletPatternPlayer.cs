/*
 * Plays the bullet pattern named after the assigned patternScript object. ShootBullet resolves
 * that name by reflection to a BulletPatternBase subclass and creates one instance of it. It then
 * hands a fresh task from that instance to the BulletSequencer on the same object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using UnityEngine;
using BulletEngine;


public sealed class BulletPatternPlayer : MonoBehaviour
{
    public UnityEngine.Object patternScript;

    private void Awake()
    {
        bulletSequencer_ = GetComponent<BulletSequencer>();
    }

    public void ShootBullet()
    {
        var bulletPattern = GetPatternInstance(patternScript.name);
        bulletSequencer_.Play(bulletPattern.CreateTask());
    }

    private BulletPatternBase GetPatternInstance(string name)
    {
        BulletPatternBase pattern = null;
        // The cache is static, so all players share one pattern instance per class name; only
        // CreateTask runs per shot.
        if (cachedPatterns_.TryGetValue(name, out pattern))
        {
            return pattern;
        }

        pattern = CreatePatternInstance(name);
        cachedPatterns_.Add(name, pattern);
        return pattern;
    }

    private BulletPatternBase CreatePatternInstance(string name)
    {
        var assembly = typeof(BulletPatternBase).Assembly;
        // The search covers only the assembly that defines BulletPatternBase, and the name must be
        // the full type name, namespace included.
        var type = assembly.GetType(name);
        if (!type.IsSubclassOf(typeof(BulletPatternBase)))
        {
            throw new Exception("The class isn't subclass of BulletPatternBase");
        }

        return (BulletPatternBase)Activator.CreateInstance(type);
    }

    private static Dictionary<string, BulletPatternBase> cachedPatterns_ = new Dictionary<string, BulletPatternBase>(17);
    private BulletSequencer bulletSequencer_ = null;
}
