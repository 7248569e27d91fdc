/*
 * InjectServices registers nine inspector-assigned scene objects with the ServiceRegistry passed
 * to it. Several of these types, such as RoomManager, ObjectSpawner and PlayInputController, are
 * the ones other classes fetch with Backpack.Locator.Resolve.
 */
using UnityEngine;
using Backpack;

public sealed class GameSceneServiceInjector : ServiceInjectorBase {
    public GameContext gameContext;
    public ObjectSpawner objectSpawner;
    public BulletSpawnerManager bulletSpawnerManager;
    public GameInput gameInput;
    public EnemyManager enemyManager;
    public RoomManager roomManager;
    public FriendManager friendManager;
    public ItemManager itemResourceManager;
    public PlayInputController playInputController;

    public GameSceneServiceInjector() {
    }

    public override void InjectServices(ServiceRegistry registry) {
        registry.Add(gameContext);
        registry.Add(objectSpawner);
        registry.Add(bulletSpawnerManager);
        registry.Add(enemyManager);
        registry.Add(gameInput);
        registry.Add(roomManager);
        registry.Add(friendManager);
        registry.Add(itemResourceManager);
        registry.Add(playInputController);
    }
}
