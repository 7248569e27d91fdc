using System.Runtime.CompilerServices;
using UnityEngine;

// What the level's Unity assets would hold, in their plainest form: the room config with its sets and
// blank placeholder prefabs, the room layouts (rectangles walled round, a door slot in the middle of each
// side the generator needs) and the level data listing them. Built once per player run: an engine reset
// destroys these objects as it does every other, and the next use builds them again.
public static class LevelContent
{
    const string DOOR = "Door";
    static LevelData level_;

    public static LevelData Level
    {
        get
        {
            if (level_ == null)
                level_ = BuildLevel();
            return level_;
        }
    }

    static LevelData BuildLevel()
    {
        var config = BuildConfig();
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.startRooms.Add(Layout("StartRoom", config, 12, 12, 0, 1, 2, 3));
        level.battleRooms.Add(Layout("BattleRoom", config, 20, 16, 0, 1, 2, 3));
        level.chestRooms.Add(Layout("ChestRoom", config, 12, 12, 0, 1, 2, 3));
        level.shopRooms.Add(Layout("ShopRoom", config, 16, 12, 0, 1, 2, 3));
        level.bossLobby = Layout("BossLobby", config, 12, 12, 0, 1, 2, 3);
        level.bossRooms.Add(Layout("BossRoom", config, 24, 20, 0));
        level.battleRoomCount = 3;
        level.chestRoomCount = 1;
        level.shopRoomCount = 1;
        level.bossRoomCount = 1;

        var start = level.startRooms[0].placableMapSet;
        start.freePlacables.Add(FreePlacable(config, "StartPos", new Vector3(5f, 0f, 5f), Vector3.one));
        var chest = New<FloorObject_serializable>();
        chest.name = config.dummyChest.name;
        level.chestRooms[0].placableMapSet.floorObjectMap.Set(5, 6, chest);
        // A row of shop items, eight tiles long.
        level.shopRooms[0].placableMapSet.freePlacables.Add(FreePlacable(config, "ShopItemArea", new Vector3(7.5f, 0f, 7f), new Vector3(8f, 1f, 1f)));

        ItemContent.Rewards(level);
        return level;
    }

    static RoomConfig BuildConfig()
    {
        var config = ScriptableObject.CreateInstance<RoomConfig>();
        config.dummyDoor = Prefab("DummyDoor");
        // Swapped for a reward by the room's RoomItemPlacer, which looks for the Chest.
        config.dummyChest = Prefab("DummyChest");
        config.dummyChest.AddComponent<Chest>();
        config.floorPatternSet = ScriptableObject.CreateInstance<FloorPatternSet>();
        config.floorPatternSet.floor_0 = Prefab("Floor");
        var door = Prefab(DOOR);
        // A wall tile in model units (16 a tile): one tile square, two high, so Room's stretch of the
        // collider toward the door side (its height less one tile) keeps it on its tile.
        var wall = Prefab("Wall");
        wall.layer = LayerMask.NameToLayer("Wall");
        var box = wall.AddComponent<BoxCollider>();
        box.size = new Vector3(16f, 32f, 16f);
        box.center = new Vector3(0f, 16f, 0f);
        config.wallPatternSet = ScriptableObject.CreateInstance<WallPatternSet>();
        config.wallPatternSet.wall_0 = config.wallPatternSet.wall_1 = wall;
        config.bigTileSet = ScriptableObject.CreateInstance<BigTileSet>();
        config.wallObjectSet = ScriptableObject.CreateInstance<WallObjectSet>();
        config.floorObjectSet = ScriptableObject.CreateInstance<MapObjectSet>();
        config.floorObjectSet.Add(new FloorObjectInfo { template = config.dummyChest });
        config.doorSet = ScriptableObject.CreateInstance<DoorSet>();
        config.doorSet.Add(new DoorInfo { template = door, size = DoorInfo.DOOR_WIDTH });
        // The room fog material the tiles and doors share, which each room's RoomEffect copies and lights.
        var fog = new Material(new Shader { name = "RoomFog" }) { name = "RoomFog" };
        foreach (var model in new[] { config.floorPatternSet.floor_0, wall, door })
            model.AddComponent<MeshRenderer>().sharedMaterial = fog;
        config.enemySet = ScriptableObject.CreateInstance<EnemySet>();
        config.freePlacableSet = ScriptableObject.CreateInstance<FreePlacableSet>();
        config.freePlacableSet.Add(new FreePlacableInfo(Prefab("StartPos").AddComponent<SimpleFreePlacable>()));
        var shopArea = Prefab("ShopItemArea");
        shopArea.AddComponent<MeshRenderer>();
        config.freePlacableSet.Add(new FreePlacableInfo(shopArea.AddComponent<ShopItemArea>()));
        return config;
    }

    // A width x height rectangle walled round, with a door slot in the middle of the side of each
    // rotation given (0 bottom, 1 right, 2 top, 3 left); a door's tiles run from its anchor along
    // RoomEdit.GetRotatedTilePos(1, 0, rotation).
    static RoomData Layout(string name, RoomConfig config, int width, int height, params int[] doorRotations)
    {
        var room = ScriptableObject.CreateInstance<RoomData>();
        room.name = name;
        room.config = config;
        var map = room.placableMapSet;
        for (int x = 0; x < width; ++x)
            for (int y = 0; y < height; ++y)
            {
                var tile = New<MapTile_serializable>();
                tile.type = x == 0 || y == 0 || x == width - 1 || y == height - 1 ? MapTileInfo.Type.WALL : MapTileInfo.Type.FLOOR;
                tile.variationIdx = -1;
                map.tileMap.Set(x, y, tile);
            }
        var anchors = new[] { new IntVector2(width / 2 - 2, 0), new IntVector2(width - 1, height / 2 - 2), new IntVector2(width / 2 + 1, height - 1), new IntVector2(0, height / 2 + 1) };
        foreach (int rotation in doorRotations)
        {
            var door = New<Door_serializable>();
            door.name = DOOR;
            door.rotation = rotation;
            map.doorMap.Set(anchors[rotation].x, anchors[rotation].y, door);
        }
        return room;
    }

    static FreePlacable_serializable FreePlacable(RoomConfig config, string name, Vector3 localPos, Vector3 localScale)
    {
        var placable = New<FreePlacable_serializable>();
        placable.name = name;
        placable.localPos = localPos;
        placable.localRot = Quaternion.identity;
        placable.localScale = localScale;
        placable.data = config.freePlacableSet.FindPlacableInfo(name).template.Save();
        return placable;
    }

    // A serialized object as an asset's loading makes it: bare, its fields then filled.
    public static T New<T>()
    {
        return (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
    }

    // Kept inactive and across scene loads, as Pool.Register keeps its prefabs, so it gets no Awake.
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Object.DontDestroyOnLoad(go);
        return go;
    }
}
