using Backpack;
using UnityEngine;

// What Unity's project settings hold for the game: the layer names, the collision matrix and the script
// execution order. The same every time the player starts.
public static class ProjectSetup
{
    public static void Apply()
    {
        new[] { "Hero", "Enemy", "EnemyCorrection", "Projectile", "Object", "Wall", "Ground", "Invisible" }.CopyTo(ProjectSettings.layerNames, 8);
        int hero = LayerMask.NameToLayer("Hero"), enemy = LayerMask.NameToLayer("Enemy");
        // Each side's bullets fly on its own layer: the hero's pass the hero, an enemy's pass the enemies and
        // their correction colliders (a bullet hitting those would find the enemy's body as its target).
        Physics.IgnoreLayerCollision(hero, hero);
        Physics.IgnoreLayerCollision(enemy, enemy);
        Physics.IgnoreLayerCollision(enemy, LayerMask.NameToLayer("EnemyCorrection"));

        // The contexts inject their services before anything resolves them (DialogueSystem and the rest, at 0,
        // after them); the game pad is read and the camera placed before the rest (GameInput's Update before the
        // behaviour trees tick); GameContext sets up the items and the hero before the UI reads them, and its
        // Start (rooms, states) runs before other Starts.
        var order = ProjectSettings.executionOrder;
        order[typeof(ApplicationScopedContext)] = -1000;
        order[typeof(SceneScopedContext)] = -900;
        order[typeof(MonoServiceInjector)] = -800;
        order[typeof(GameInput)] = -700;
        order[typeof(ActionCamera)] = -700;
        order[typeof(GameContext)] = -600;
    }
}
