/*
 * Drives CharacterMotor bodies through the engine loop against box colliders on numbered layers,
 * checking how walls, ground, a low ledge and another body stop or carry a motor, and which
 * OnCollision events each motor raises. Sight's box cast is checked against its layer mask and
 * range. The constructor resets the loop and calls Layers.Initialize, which the tests rely on for
 * which layers collide.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    /// <summary>
    /// Layer numbers used as GameObject layers and, for Sight, as bit positions in a mask.
    /// </summary>
    const int Hero = 8, Enemy = 9, Wall = 13, Ground = 14;

    public PhysicsTests()
    {
        EngineLoop.Reset();
        new GameObject("Layers").AddComponent<Layers>().Initialize();
    }

    static BoxCollider Box(int layer, Vector3 center, Vector3 size)
    {
        var box = new GameObject("Box").AddComponent<BoxCollider>();
        box.gameObject.layer = layer;
        box.transform.position = center;
        box.size = size;
        return box;
    }

    // A character as the game builds one: the motor on the root, its box collider on a child.
    static CharacterMotor Character(int layer, Vector3 position, List<Collision> collisions)
    {
        var go = new GameObject("Character");
        go.layer = layer;
        go.transform.position = position;
        var collider = new GameObject("Collider").AddComponent<BoxCollider>();
        collider.gameObject.layer = layer;
        collider.transform.SetParent(go.transform, false);
        collider.center = new Vector3(0f, 0.5f, 0f);
        collider.size = new Vector3(0.8f, 1f, 0.8f);
        var motor = go.AddComponent<CharacterMotor>();
        // Every Collision the motor reports is appended, so tests can assert the exact order and
        // count.
        motor.OnCollision += collisions.Add;
        return motor;
    }

    [Fact]
    public void MotorWalksOnTheGroundUntilAWallStopsIt()
    {
        var ground = Box(Ground, new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 20f));
        var wall = Box(Wall, new Vector3(3f, 1.5f, 0f), new Vector3(1f, 3f, 20f));
        // A box on the hero's own layer in the motor's path; the expected collisions leave it out.
        Box(Hero, new Vector3(1f, 1f, 0f), new Vector3(1f, 2f, 1f));
        var collisions = new List<Collision>();
        var motor = Character(Hero, Vector3.zero, collisions);
        motor.fixedVelocity = new Vector3(5f, 0f, 2f);

        EngineLoop.Step(50);

        // It slid along the wall: stopped in x at the wall's face, free in z, held up by the ground; the box on
        // its own layer was passed through.
        var position = motor.transform.position;
        // The wall spans x 2.5 to 3.5 and the collider is 0.8 wide, so the root stops at 2.5 - 0.4
        // = 2.1.
        Assert.Equal(2.5f - 0.4f, position.x, 2);
        Assert.Equal(2f, position.z, 1);
        Assert.Equal(0f, position.y, 2);
        Assert.Equal(0f, motor.GetComponent<Rigidbody>().velocity.x);
        // The ground is touched first and the wall next, each reported once.
        Assert.Equal(new Collider[] { ground, wall }, collisions.ConvertAll(c => c.collider));
    }

    [Fact]
    public void MotorStepsUpALowLedge()
    {
        Box(Ground, new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 20f));
        // A 0.2-high step spanning x 2 to 6; its top at y 0.2 is where the motor must end up.
        Box(Ground, new Vector3(4f, 0.1f, 0f), new Vector3(4f, 0.2f, 4f));
        var motor = Character(Hero, Vector3.zero, new List<Collision>());
        motor.fixedVelocity = new Vector3(5f, 0f, 0f);

        EngineLoop.Step(30);

        var position = motor.transform.position;
        Assert.InRange(position.x, 2.5f, 3.5f);
        Assert.Equal(0.2f, position.y, 2);
    }

    [Fact]
    public void BodiesThatBumpBothHearOfIt()
    {
        var heroCollisions = new List<Collision>();
        var enemyCollisions = new List<Collision>();
        var hero = Character(Hero, Vector3.zero, heroCollisions);
        var enemy = Character(Enemy, new Vector3(2f, 0f, 0f), enemyCollisions);
        hero.GetComponent<Rigidbody>().useGravity = false;
        enemy.GetComponent<Rigidbody>().useGravity = false;
        hero.fixedVelocity = new Vector3(5f, 0f, 0f);

        EngineLoop.Step(30);

        // With no gravity, the hero moves along x from 0 toward the enemy at 2; two 0.8-wide boxes
        // touch when the hero is at 2 - 0.8 = 1.2.
        Assert.Equal(1.2f, hero.transform.position.x, 2);
        // Each side gets exactly one collision naming the other's rigidbody.
        Assert.Same(enemy.GetComponent<Rigidbody>(), Assert.Single(heroCollisions).rigidbody);
        Assert.Same(hero.GetComponent<Rigidbody>(), Assert.Single(enemyCollisions).rigidbody);
    }

    [Fact]
    public void SightIsBlockedOnlyByItsLayersWithinTheDistance()
    {
        var sight = new GameObject("Enemy").AddComponent<Sight>();
        sight.origin = new Vector3(0f, 0.5f, 0f);
        sight.extents = new Vector3(0.5f, 0.5f, 0.5f);
        // Only bit 13 is set, so the enemy-layer box does not stop the cast.
        sight.mask = 1 << Wall;
        Box(Enemy, new Vector3(2f, 0.5f, 0f), Vector3.one);
        var wall = Box(Wall, new Vector3(5f, 1f, 0f), new Vector3(1f, 2f, 4f));

        Assert.True(sight.BoxCastNonAlloc(Vector3.right, 5f));
        // The enemy's box lies within 4 but is not on the sight's layers.
        Assert.False(sight.BoxCastNonAlloc(Vector3.right, 4f));
        Assert.False(sight.BoxCastNonAlloc(Vector3.left, 5f));
        wall.enabled = false;
        // A disabled collider no longer blocks, leaving nothing on the mask along the ray.
        Assert.False(sight.BoxCastNonAlloc(Vector3.right, 5f));
    }
}
