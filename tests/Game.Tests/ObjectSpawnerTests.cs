/*
 * Tests ObjectSpawner against a pool entry registered under "Shot": a spawned object is placed,
 * deactivated when an optional lifetime runs out, and reused on the next spawn of that name. The
 * Shot component counts its Awake calls, so the tests can tell a reused object from a new one. The
 * constructor resets the engine loop and registers the prefab before each test.
 */
using ObjectPool;
using UnityEngine;
using Xunit;

public class ObjectSpawnerTests
{
    sealed class Shot : SpawnableBehaviour
    {
        public int Awakes { get; private set; }
        void Awake() { ++Awakes; }
    }

    readonly ObjectSpawner spawner_;

    public ObjectSpawnerTests()
    {
        EngineLoop.Reset();
        var prefab = new GameObject("Shot");
        prefab.AddComponent<Shot>();
        Pool.Register("Shot", prefab);
        spawner_ = new GameObject("Spawner").AddComponent<ObjectSpawner>();
    }

    [Fact]
    public void ShotIsDespawnedAfterItsLifetimeAndReusedByTheNextSpawn()
    {
        // A lifetime of 0.1 outlasts four steps but not six.
        var shot = (Shot)spawner_.Spawn("Shot", new Vector3(1f, 0f, 2f), Quaternion.identity, 0.1f);
        Assert.True(shot.gameObject.activeSelf);
        Assert.Equal(new Vector3(1f, 0f, 2f), shot.transform.position);
        EngineLoop.Step(4);
        Assert.True(shot.gameObject.activeSelf);
        EngineLoop.Step(2);
        Assert.False(shot.gameObject.activeSelf);

        // Handed out inactive, the reused object keeps the one Awake it had.
        Assert.Same(shot, spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity, makeActive: false));
        Assert.False(shot.gameObject.activeSelf);
        Assert.Equal(1, shot.Awakes);
    }

    [Fact]
    public void NewShotHandedOutInactiveHasAwoken()
    {
        var shot = (Shot)spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity, makeActive: false);
        Assert.False(shot.gameObject.activeSelf);
        Assert.Equal(1, shot.Awakes);
        // A name with no registered prefab gives null rather than an object.
        Assert.Null(spawner_.Spawn("Unknown", Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void EarlyDespawnStopsTheLifetimeTimer()
    {
        var shot = spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity, 0.1f);
        EngineLoop.Step(2);
        shot.Despawn();
        // The respawn passes no lifetime, so the object stays active through the next 10 steps
        // only if Despawn cancelled the first spawn's 0.1 timer.
        Assert.Same(shot, spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity));
        EngineLoop.Step(10);
        Assert.True(shot.gameObject.activeSelf);
    }

    [Fact]
    public void ShotDestroyedWithItsSceneIsNotHandedOutAgain()
    {
        var shot = spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity);
        shot.Despawn();
        Object.DestroyImmediate(shot.gameObject);
        var next = spawner_.Spawn("Shot", Vector3.zero, Quaternion.identity);
        Assert.True(next != null && next != shot);
    }
}
