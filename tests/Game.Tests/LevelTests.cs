using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class LevelTests
{
    public LevelTests()
    {
        EngineLoop.Reset();
        new GameObject("Layers").AddComponent<Layers>().Initialize();
    }

    // A character as the game builds one, without gravity (there is no ground here): motor on the root,
    // its box collider on a child.
    static CharacterMotor Character(Vector3 position)
    {
        var go = new GameObject("Character");
        go.transform.position = position;
        var collider = new GameObject("Collider").AddComponent<BoxCollider>();
        collider.transform.SetParent(go.transform, false);
        collider.center = new Vector3(0f, 0.5f, 0f);
        collider.size = new Vector3(0.8f, 1f, 0.8f);
        var motor = go.AddComponent<CharacterMotor>();
        go.GetComponent<Rigidbody>().useGravity = false;
        return motor;
    }

    static IntVector2 Tile(Vector3 v) { return IntVector2.FromVector3XZ(v); }

    [Fact]
    public void LoadedRoomWallsStopAMotorAndAnOpenedDoorLetsItThrough()
    {
        // The battle room: 20 x 16 tiles walled round, its right door slot on x 19, tiles y 6..9.
        var room = LevelContent.Level.battleRooms[0].CreateRoom(RoomType.BATTLE);
        room.ReplaceDummyDoorToRealDoor(null, 19, 6);
        room.RemoveAllDummyDoors(room.MakePlacableMapSet());
        var blocked = Character(new Vector3(10f, 0f, 3f));
        var throughDoor = Character(new Vector3(10f, 0f, 7.5f));
        blocked.fixedVelocity = throughDoor.fixedVelocity = new Vector3(5f, 0f, 0f);

        EngineLoop.Step(100);

        Assert.Equal(18.5f - 0.4f, blocked.transform.position.x, 2);
        Assert.True(throughDoor.transform.position.x > 20f);
        var door = Assert.Single(room.GetComponentsInChildren<Door>());
        Assert.False(door.isDummy);
        var tiles = room.MakePlacableMapSet().tileMap;
        Assert.Equal(MapTileInfo.Type.FLOOR, tiles.Get(19, 9).tileInfo.type);
        // The top slot stayed a dummy and was removed: a wall again.
        Assert.Equal(MapTileInfo.Type.WALL, tiles.Get(10, 15).tileInfo.type);
    }

    [Fact]
    public void DoorsFaceOutOfTheirSideAndRunAlongIt()
    {
        var room = LevelContent.Level.battleRooms[0].CreateRoom(RoomType.BATTLE);
        Rect range = room.ComputeBounds();
        var rotations = new List<int>();
        foreach (var door in room.GetComponentsInChildren<Door>())
        {
            int rotation = RoomEdit.GetPlacableRotation(door.transform);
            rotations.Add(rotation);
            IntVector2 outDir = RoomEdit.GetRotatedTilePos(0, -1, rotation);
            IntVector2 along = RoomEdit.GetRotatedTilePos(1, 0, rotation);
            // Each of the door's tiles is on the room's edge: one step out leaves the room.
            for (int i = 0; i < door.doorInfo.size; ++i)
            {
                IntVector2 outside = Tile(door.transform.position) + RoomEdit.GetRotatedTilePos(i, 0, rotation) + outDir;
                Assert.False(range.Contains(new Vector2(outside.x, outside.y)));
            }
            // The rotated child's x axis runs along the door (RoomEffect lights the door's middle by it).
            Assert.Equal(along.ToVector3XZ(), room.GetPlacableRotationParent(door.transform).right.normalized, new Vector3Comparer());
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, rotations.OrderBy(r => r));
        // Out directions: 0 bottom, 1 right, 2 top, 3 left; corridor gates come with negative rotations.
        var outs = new[] { 0, 1, 2, 3, -3, -2, -1 }.Select(r => RoomEdit.GetRotatedTilePos(0, -1, r).ToVector3XZ());
        Assert.Equal(new[] { Vector3.back, Vector3.right, Vector3.forward, Vector3.left, Vector3.right, Vector3.forward, Vector3.left }, outs);
    }

    [Fact]
    public void PathSteeringFindsAWayAroundAWallAndStopsNearTheTarget()
    {
        // A 10 x 10 area centred on the origin, a wall across the middle with a gap at its left end.
        var area = new GameObject("Room").AddComponent<PathArea>();
        area.width = area.height = 20;
        area.offsetX = area.offsetY = -10;
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(8f, 2f, 1f);
        wall.transform.position = new Vector3(1f, 1f, 0f);
        area.AddStaticBoxColliders(new List<BoxCollider> { wall });
        area.CreateGraph();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(0f, 0f, 3f);
        var motor = Character(new Vector3(0f, 0f, -3f));
        motor.gameObject.AddComponent<Vehicle>();
        var steering = motor.gameObject.AddComponent<PathSteering>();
        steering.target = target;
        steering.SetPathArea(area);

        EngineLoop.Step(250);

        // Past the wall, braked to a stop within closeDistance (2) of the target.
        Assert.InRange(Vector3.Distance(motor.transform.position, target.position), 1.5f, 2.1f);
        Assert.Equal(Vector3.zero, motor.GetComponent<Vehicle>().Velocity);
    }

    [Fact]
    public void GeneratedLevelJoinsEveryRoomByCorridorsWithTheBossBehindItsLobby()
    {
        // Inactive, so LevelEdit's Awake (which also places the hero) does not run.
        var levelObject = new GameObject("Level");
        levelObject.SetActive(false);
        var level = levelObject.AddComponent<LevelEdit>();
        Random.InitState(7);

        level.GenerateLevel(LevelContent.Level);

        var types = level.Rooms.Select(r => r.RoomEdit.type).OrderBy(t => t);
        Assert.Equal(new[] { RoomType.START, RoomType.BATTLE, RoomType.BATTLE, RoomType.BATTLE, RoomType.CHEST, RoomType.SHOP, RoomType.BOSS, RoomType.BOSS_LOBBY }, types);
        var boss = level.FindRoom(r => r.RoomEdit.type == RoomType.BOSS);
        var bossCorridor = Assert.Single(level.GetCorridorListByRoom(boss));
        Assert.Contains(level.Corridors, c => c == bossCorridor);
        Assert.Equal(RoomType.BOSS_LOBBY, level.Rooms.Single(r => r != boss && level.GetCorridorListByRoom(r).Contains(bossCorridor)).RoomEdit.type);

        // Tiles in level space: no two rooms share one, and walking the floors that no wall stands on
        // leads from the start room to every room.
        var owner = new Dictionary<(int, int), Room>();
        var floors = new HashSet<(int, int)>();
        var walls = new HashSet<(int, int)>();
        foreach (var room in level.Rooms.Concat(level.Corridors))
            foreach (PosValueDict<MapTile>.Iter t in room.RoomEdit.MakePlacableMapSet().tileMap)
            {
                var p = Tile(t.v.transform.position);
                var cell = (p.x, p.y);
                (t.v.tileInfo.type == MapTileInfo.Type.FLOOR ? floors : walls).Add(cell);
                if (room.RoomEdit.type == RoomType.CORRIDOR && t.v.tileInfo.type == MapTileInfo.Type.WALL)
                    continue;
                Room other;
                Assert.False(owner.TryGetValue(cell, out other) && other != room, room.name + " overlaps " + (other != null ? other.name : ""));
                owner[cell] = room;
            }
        var start = Tile(level.FindRoom(r => r.RoomEdit.type == RoomType.START).FindCenterFloorWorldPos());
        var reached = new HashSet<(int, int)> { (start.x, start.y) };
        var queue = new Queue<(int, int)>(reached);
        while (queue.Count > 0)
        {
            var (x, y) = queue.Dequeue();
            foreach (var next in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                if (floors.Contains(next) && !walls.Contains(next) && reached.Add(next))
                    queue.Enqueue(next);
        }
        foreach (var room in level.Rooms.Concat(level.Corridors))
            Assert.Contains(reached, c => owner.ContainsKey(c) && owner[c] == room);
    }

    sealed class Vector3Comparer : IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1e-4f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
