/*
 * Builds a tile room as a Unity object tree from saved room data, and edits it afterwards.
 * RoomData.CreateRoom adds a RoomEdit and calls Load, which places tiles, dummy doors, floor
 * objects, free placables and phase enemy groups under named child groups. Load fills a working
 * map set and then drops it. Later edits take a PlacableMapSet, either passed in or rebuilt from
 * the children by MakePlacableMapSet, and keep its tile and door maps in step with each object
 * they create or destroy. PosValueDict stores values by integer (x, y) and flattens itself into
 * key and value lists so Unity can serialize it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TilePatternInfo {
    public int idx;
    public int no;
    public int rotation;
    public int flip;
    public int sourceIdx = -1;
    public int variationIdx = -1;

    public TilePatternInfo(TilePatternInfo info) {
        idx = info.idx;
        no = info.no;
        sourceIdx = info.sourceIdx;
        rotation = info.rotation;
        flip = info.flip;
        variationIdx = info.variationIdx;
    }
    public TilePatternInfo(int idx, int no, int sourceIdx, int rotation, int flip, int variation = -1) {
        this.idx = idx;
        this.no = no;
        this.sourceIdx = sourceIdx;
        this.rotation = rotation;
        this.flip = flip;
        this.variationIdx = variation;
    }
    /// <summary>
    /// Two infos are equal when idx, no, sourceIdx, rotation and flip match; variationIdx is not
    /// compared, so infos that differ only in variation count as equal.
    /// </summary>
    public override bool Equals(object obj) {
        // The cast throws on an object of another type; null is never equal.
        if (obj == null) return false;
        var target = (TilePatternInfo)obj; 
        return idx == target.idx && no == target.no && sourceIdx == target.sourceIdx && rotation == target.rotation && flip == target.flip;
    }
}

//スクリプタブルオブジェクト保存ではJSONとbyte[],intくらいしか保存できない＋デシリアライズで型保存できてないぽい
[System.Serializable]
public class PosValueDict<T> : IEnumerable, ISerializationCallbackReceiver
    //stringをキーにしてデシリアライズで型保存できない→キーPrefabでポインタにすればOKだが
{
    /// <summary>
    /// The outer key is x and the inner key is y; a missing row or cell reads as default(T). A cell
    /// set to null stays as an entry, so enumeration still yields it with a null value.
    /// </summary>
    private Dictionary<int, Dictionary<int, T>> map_ = new Dictionary<int, Dictionary<int, T>>(29);

    //シリアライズにList<object>で保存しようとしていたらダメだ
    //Rowにdictionaryするとforeachで線形になるので厳しい
    [SerializeField]List<int> keysForSerial_ = new List<int>();
    /// <summary>
    /// Parallel to the key list, which holds two ints (x then y) per value, so value i has its keys
    /// at 2i and 2i+1.
    /// </summary>
    [SerializeField]List<T> valuesForSerial_ = new List<T>();


    public T Get(int x, int y) {
        if(!map_.ContainsKey(x)) return default(T);
        if(!map_[x].ContainsKey(y)) return default(T);
        return map_[x][y];
    }
    /// <summary>
    /// Creates the row on first use; setting an existing cell overwrites it.
    /// </summary>
    public void Set(int x, int y, T tile) {
        if (!map_.ContainsKey(x)) map_[x] = new Dictionary<int, T>(29);
        map_[x][y] = tile;
    }

    /// <summary>
    /// Replays the flat lists through Set. Example: keys [3, 4, 3, 5] and values [a, b] rebuild
    /// (3,4)=a and (3,5)=b in one row. A key count other than twice the value count throws, since
    /// the pairs could not be matched.
    /// </summary>
    void ISerializationCallbackReceiver.OnAfterDeserialize() {
        map_ = new Dictionary<int, Dictionary<int, T>>(keysForSerial_.Count);
        if(keysForSerial_.Count != valuesForSerial_.Count*2) {
            throw new Exception(string.Format( "there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keysForSerial_.Count, valuesForSerial_.Count));
        }
        for (int i = 0; i < valuesForSerial_.Count; i++) {
            int x = keysForSerial_[i*2+0];
            int y = keysForSerial_[i*2+1];
            T tile = valuesForSerial_[i];
            Set(x, y, tile);
        }
    }
    /// <summary>
    /// Writes every entry, null-valued ones included, in enumeration order, so key pair i lines up
    /// with value i.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize() {
        keysForSerial_.Clear();
        valuesForSerial_.Clear();

        foreach(Iter pair in this) {
            keysForSerial_.Add(pair.x);
            keysForSerial_.Add(pair.y);
            valuesForSerial_.Add(pair.v);
        }
    }

    /// <summary>
    /// Only an explicit IEnumerable implementation, so a foreach over this type must declare its
    /// loop variable as Iter to get typed entries.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
        return new Enumerator(map_);
    }

    public class Iter {
        public int x;
        public int y;
        public T v;
        public Iter(int x, int y, T v) {
            this.x = x;
            this.y = y;
            this.v = v;
        }
    }
    /// <summary>
    /// Copies all entries into a list when it is created, so code may Set cells of the same map
    /// inside a foreach over it without the live dictionaries being enumerated; such changes are
    /// not seen by the running loop.
    /// </summary>
    private class Enumerator : IEnumerator {
        List<Iter> values_;
        int pos = -1;

        public Enumerator(Dictionary<int, Dictionary<int, T>> dict) {
            values_ = new List<Iter>();
            foreach(var pair in dict) {
                var r = pair.Key;
                foreach(var pair2 in pair.Value) {
                    var c = pair2.Key;
                    var v = pair2.Value;
                    values_.Add(new Iter(r, c, v));
                }
            }
        }
        object IEnumerator.Current
        {
            get{ return values_[pos]; }
        }
        /// <summary>
        /// pos starts at -1, so the first MoveNext moves to entry 0; it returns false once pos is
        /// on the last entry.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            if (pos < values_.Count - 1)
            {
                pos++;
                return true;
            }
            else {
                return false;
            }
        }
        void IEnumerator.Reset()
        {
            pos = -1;
        }
    }
    /// <summary>
    /// Bounding box of the keys, or of only those the filter accepts; max is the largest key
    /// itself. Example: cells at x 2 and 5, y 1 give xMin 2, xMax 5, width 3, height 0. With no
    /// matching cell, min stays at float.MaxValue and max at float.MinValue. Null-valued entries
    /// still count.
    /// </summary>
    public Rect ComputeRange(Func<int, int, T, bool> filter=null) {
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);
        foreach (Iter iter in this) {
            if (filter != null && !filter(iter.x, iter.y, iter.v)) continue;
            min.x = Math.Min(min.x, iter.x);
            min.y = Math.Min(min.y, iter.y);
            max.x = Math.Max(max.x, iter.x);
            max.y = Math.Max(max.y, iter.y);
        }

        return new Rect{min = min, max = max};
    }
}

public class PosValue<T> {
    public int x;
    public int y;
    public T v;
    public PosValue(int x, int y, T v) {
        this.x = x;
        this.y = y;
        this.v = v;
    }
}

/// <summary>
/// The object sets a room is built from; Init and Load use each of them without null checks.
/// </summary>
public class RoomConfig : ScriptableObject {
    public GameObject dummyDoor;
    public GameObject dummyChest;
    public FloorPatternSet floorPatternSet;
    public WallPatternSet wallPatternSet;
    public BigTileSet bigTileSet;
    public WallObjectSet wallObjectSet;
    public MapObjectSet floorObjectSet;
    public DoorSet doorSet;
    public EnemySet enemySet;
    public List<FloorPatternSet> floorDecoPatternsList;
    public FreePlacableSet freePlacableSet;

    /// <summary>
    /// Load calls this before each build; it initializes every set, including each deco set in the
    /// list.
    /// </summary>
    public void Init() {
        floorPatternSet.Init();
        wallPatternSet.Init();
        bigTileSet.Init();
        wallObjectSet.Init();
        floorObjectSet.Init();
        doorSet.Init();
        enemySet.Init();
        foreach(var decoPatterns in floorDecoPatternsList) decoPatterns.Init();
        freePlacableSet.Init();
    }
    /// <summary>
    /// Linear search by asset name; returns the first match or null.
    /// </summary>
    public FloorPatternSet FindFloorDecoPatterns(string name) {
        foreach(var patterns in floorDecoPatternsList) {
            if (patterns.name == name) {
                return patterns;
            }
        }
        return null;
    }
}

public class RoomData : ScriptableObject {
    public RoomConfig config;
    public RoomEdit.SerializablePlacableMapSet placableMapSet;

    /// <summary>
    /// Creates a new GameObject named after this asset and builds the room into it through Load.
    /// </summary>
    public RoomEdit CreateRoom(RoomType type) {
        var obj = new GameObject(this.name);
        var roomEdit = obj.AddComponent<RoomEdit>();
        roomEdit.Load(type, this);
        return roomEdit;
    }
    /// <summary>
    /// The range of the saved tile map's keys, taken from the serialized data rather than from any
    /// built room.
    /// </summary>
    public Rect ComputeRange() {
        return placableMapSet.ComputeRange();
    }
}

public enum RoomType {
    START,
    BATTLE,
    CHEST,
    SHOP,
    BOSS,
    BOSS_LOBBY,
    CORRIDOR,
}

/// <summary>
/// A room built from its RoomData. Tile (x, y) sits at local (x, 0, y), one unit per tile. A placed
/// tile, door or floor object is a root at its tile with one child turned by its rotation and scaled to
/// model units (16 per tile), holding the template's copy. Rotation r turns (x, y) by r quarter turns:
/// a door of rotation 0 faces down (-z), 1 right (+x), 2 up (+z), 3 left (-x), and its cells run from
/// its anchor along GetRotatedTilePos(1, 0, r).
/// </summary>
public class RoomEdit : MonoBehaviour {
    public RoomType type;
    public RoomData data;

    /// <summary>
    /// A model 16 units wide fills one tile.
    /// </summary>
    const float MODEL_SCALE = 1f / 16f;
    /// <summary>
    /// Used by ComputeNeededEnemyScore: 30 floor tiles make one point.
    /// </summary>
    const int FLOOR_TILES_PER_ENEMY = 30;
    // Tiles inside a door kept free of floor objects, and of enemies placed by CreateEnemiesByAuto.
    const int FRONT_OF_DOOR = 2;
    /// <summary>
    /// Enemies placed by CreateEnemiesByAuto stay at a Manhattan distance of at least 5 from every
    /// door cell.
    /// </summary>
    const int ENEMY_DOOR_DISTANCE = 5;
    /// <summary>
    /// Names of the child groups under the room; _GetChild finds or creates each one by name.
    /// </summary>
    const string TILES = "Tiles", DOORS = "Doors", FLOOR_OBJECTS = "FloorObjects", FREE_PLACABLES = "FreePlacables", ENEMIES = "Enemies";

    /// <summary>
    /// The placed objects by tile; a door or floor object is entered on every tile it covers.
    /// </summary>
    public class PlacableMapSet {
        /// <summary>
        /// A removed tile leaves a null entry rather than no entry.
        /// </summary>
        public PosValueDict<MapTile> tileMap = new PosValueDict<MapTile>();
        public PosValueDict<DoorPosInfo> doorMap = new PosValueDict<DoorPosInfo>();
        /// <summary>
        /// Starts with one map. MakePlacableMapSet and CreateEnemiesByAuto use only index 0, while
        /// RemoveFloorObjectsInFrontOfDoors checks every map in the list.
        /// </summary>
        public List<PosValueDict<FloorObjectPosInfo>> floorObjMapList = new List<PosValueDict<FloorObjectPosInfo>> { new PosValueDict<FloorObjectPosInfo>() };
    }

    [System.Serializable]
    public class SerializablePlacableMapSet {
        [System.Serializable]
        public class PosMap<T> : PosValueDict<T> {
            public IEnumerator<Iter> GetEnumerator() {
                foreach (Iter iter in (IEnumerable)this) yield return iter;
            }
        }
        /// <summary>
        /// Each map is a closed, non-generic subclass, so its field has a concrete type for Unity's
        /// serializer.
        /// </summary>
        [System.Serializable] public class TileMap : PosMap<MapTile_serializable> { }
        [System.Serializable] public class DoorMap : PosMap<Door_serializable> { }
        [System.Serializable] public class FloorObjectMap : PosMap<FloorObject_serializable> { }
        [System.Serializable] public class EnemyMap : PosMap<Enemy_forRoomEdit_serializable> { }

        public TileMap tileMap;
        /// <summary>
        /// Door slots by anchor tile; their tiles are walls until a real door opens them.
        /// </summary>
        public DoorMap doorMap;
        public FloorObjectMap floorObjectMap;
        /// <summary>
        /// The enemies of each phase.
        /// </summary>
        public List<EnemyMap> enemyMaps;
        public List<FreePlacable_serializable> freePlacables;

        public Rect ComputeRange() {
            return tileMap.ComputeRange();
        }
    }

    /// <summary>
    /// Builds tiles, doors (as dummies), floor objects, free placables and one enemy parent per phase.
    /// </summary>
    public void Load(RoomType type, RoomData data) {
        this.type = type;
        // Assigned before any placing, because _PlaceTile and _PlaceDoor read data.config.
        this.data = data;
        RoomConfig config = data.config;
        config.Init();
        SerializablePlacableMapSet mapSet = data.placableMapSet;
        // The _Place helpers need a set to record into, but this one is not kept; later edits
        // rebuild a set from the children.
        var set = new PlacableMapSet();
        foreach (var t in mapSet.tileMap) {
            // A wall with a floor beside it shows; one buried in the wall mass does not.
            int no = 0;
            // The 3x3 scan includes the tile itself; because that tile is a wall, only a floor
            // neighbour sets no. Example: a wall at (0,0) with a floor at (1,1) gets no 1, while a
            // wall surrounded only by walls and empty cells keeps 0.
            for (int dx = -1; dx <= 1; ++dx)
                for (int dy = -1; dy <= 1; ++dy) {
                    MapTile_serializable n = mapSet.tileMap.Get(t.x + dx, t.y + dy);
                    if (t.v.type == MapTileInfo.Type.WALL && n != null && n.type == MapTileInfo.Type.FLOOR) no = 1;
                }
            _PlaceTile(set, t.x, t.y, t.v.type, no, t.v.variationIdx);
        }
        // Every saved door is built as a dummy here; ReplaceDummyDoorToRealDoor swaps a dummy for
        // its real model.
        foreach (var d in mapSet.doorMap) {
            _PlaceDoor(set, d.x, d.y, d.v.rotation, config.doorSet.FindPlacableInfo(d.v.name), true);
        }
        foreach (var o in mapSet.floorObjectMap) {
            FloorObjectInfo info = config.floorObjectSet.FindPlacableInfo(o.v.name);
            // Floor objects are not recorded in set; MakePlacableMapSet later maps their full
            // footprint from the FloorObject component.
            Transform root = _CreatePlacable(FLOOR_OBJECTS, info.template, o.x, o.y, o.v.rotation);
            // The height offset goes on the root, after it has been placed at ground level on its
            // tile.
            root.localPosition += Vector3.up * o.v.localY;
            root.gameObject.AddComponent<FloorObject>().objectInfo = info;
        }
        foreach (var fp in mapSet.freePlacables) {
            // Free placables bypass the tile grid. Each is instantiated straight under its group,
            // its saved local transform is restored, and it receives its saved data before
            // activation.
            FreePlacableBase placable = Instantiate(config.freePlacableSet.FindPlacableInfo(fp.name).template, GetFreePlacableParent(), false);
            placable.name = fp.name;
            placable.transform.localPosition = fp.localPos;
            placable.transform.localRotation = fp.localRot;
            placable.transform.localScale = fp.localScale;
            placable.Load(fp.data);
            placable.gameObject.SetActive(true);
        }
        // One phase parent per saved enemy map, in list order, so phase i becomes the i-th child
        // of an Enemies group that started empty.
        foreach (var enemyMap in mapSet.enemyMaps) {
            Transform parent = _AddEnemyParent();
            foreach (var e in enemyMap) {
                _PlaceEnemy(parent, config.enemySet.FindPlacableInfo(e.v.name).template, e.x, e.y);
            }
        }
    }

    /// <summary>
    /// Rebuilt from the children each call, so it also works on a corridor, whose data is empty.
    /// </summary>
    public PlacableMapSet MakePlacableMapSet() {
        var set = new PlacableMapSet();
        // true includes inactive objects. Each position comes from the root's local position,
        // since _CreatePlacable puts the component on the root.
        foreach (var tile in GetComponentsInChildren<MapTile>(true)) {
            IntVector2 p = _GetTilePos(tile.transform);
            set.tileMap.Set(p.x, p.y, tile);
        }
        foreach (var door in GetComponentsInChildren<Door>(true)) {
            IntVector2 p = _GetTilePos(door.transform);
            // Records the door on each of its size cells along its rotated x axis.
            _MapDoor(set, door, p.x, p.y, GetPlacableRotation(door.transform));
        }
        foreach (var obj in GetComponentsInChildren<FloorObject>(true)) {
            IntVector2 p = _GetTilePos(obj.transform);
            int rotation = GetPlacableRotation(obj.transform);
            // A floor object covers xSize by ySize cells turned by its rotation. Example: xSize 2,
            // ySize 1 at (3,3) with rotation 1 covers (3,3) and (3,4), since (1,0) turns to (0,1).
            for (int dx = 0; dx < obj.objectInfo.xSize; ++dx)
                for (int dy = 0; dy < obj.objectInfo.ySize; ++dy) {
                    IntVector2 c = p + GetRotatedTilePos(dx, dy, rotation);
                    set.floorObjMapList[0].Set(c.x, c.y, new FloorObjectPosInfo(obj, dx, dy, rotation));
                }
        }
        return set;
    }

    /// <summary>
    /// The tile range, max inclusive.
    /// </summary>
    public Rect ComputeBounds() {
        return ComputeBounds(MakePlacableMapSet());
    }
    public Rect ComputeBounds(PlacableMapSet set) {
        return set.tileMap.ComputeRange();
    }

    /// <summary>
    /// A tile position to world space.
    /// </summary>
    public Vector3 TilePosToPos(Vector3 tilePos) {
        return transform.TransformPoint(tilePos);
    }

    /// <summary>
    /// Each step turns (x, y) a quarter turn to (-y, x), matching the -90° per step about y that
    /// _CreatePlacable applies. Rotation is taken mod 4 first, so -1 acts as 3. Example: (1, 0)
    /// gives (0, 1) for rotation 1, (-1, 0) for 2 and (0, -1) for 3.
    /// </summary>
    public static IntVector2 GetRotatedTilePos(int x, int y, int rotation) {
        for (int r = (rotation % 4 + 4) % 4; r > 0; --r) {
            int t = x;
            x = -y;
            y = t;
        }
        return new IntVector2(x, y);
    }

    /// <summary>
    /// 0..3, read from the way the placable's rotation child turns its x axis.
    /// </summary>
    public static int GetPlacableRotation(Transform placable) {
        // Child 0 must be the rotation parent made by _CreatePlacable. Example: rotation 3 turns
        // the x axis to (0, 0, -1); Atan2 gives -90°, so r is -1, which normalizes to 3.
        Vector3 axis = placable.GetChild(0).localRotation * Vector3.right;
        int r = Mathf.RoundToInt(Mathf.Atan2(axis.z, axis.x) * Mathf.Rad2Deg / 90f);
        return (r % 4 + 4) % 4;
    }

    /// <summary>
    /// Relies on the same child-0 layout as GetPlacableRotation.
    /// </summary>
    public Transform GetPlacableRotationParent(Transform placable) {
        return placable.GetChild(0);
    }

    /// <summary>
    /// Created on first request if it is absent.
    /// </summary>
    public Transform GetFreePlacableParent() {
        return _GetChild(FREE_PLACABLES);
    }

    /// <summary>
    /// One parent per phase, in order. They stay active so that Room finds the enemies under them.
    /// </summary>
    public List<Transform> FindAllEnemyParents() {
        var parents = new List<Transform>();
        // Sibling order is creation order, which is phase order; an absent group is created and
        // yields an empty list.
        foreach (Transform parent in _GetChild(ENEMIES)) {
            parents.Add(parent);
        }
        return parents;
    }

    /// <summary>
    /// One enemy per FLOOR_TILES_PER_ENEMY floor tiles.
    /// </summary>
    public float ComputeNeededEnemyScore() {
        // Counts floors in the saved data, not in the built room, so tiles later opened by real
        // doors do not count. Example: 75 floor tiles give 2.5.
        int floorCount = 0;
        foreach (var t in data.placableMapSet.tileMap) {
            if (t.v.type == MapTileInfo.Type.FLOOR) ++floorCount;
        }
        return floorCount / (float)FLOOR_TILES_PER_ENEMY;
    }

    /// <summary>
    /// Spreads enough enemies for the score (one point each) over phaseCount new phases, on random free
    /// floor tiles away from the doors. Nothing is made when the enemy set is empty.
    /// </summary>
    public void CreateEnemiesByAuto(float neededScore, int phaseCount) {
        List<EnemyInfo_forRoomEdit> infos = data.config.enemySet.allPlacableInfos;
        if (infos.Count == 0) return;
        // Built fresh from the children, so the tile map has no null entries to skip.
        PlacableMapSet set = MakePlacableMapSet();
        var freeTiles = new List<IntVector2>();
        foreach (PosValueDict<MapTile>.Iter t in set.tileMap) {
            // A tile is free when it is a floor, no floor object covers it, and no door cell is
            // closer than ENEMY_DOOR_DISTANCE.
            if (t.v.tileInfo.type == MapTileInfo.Type.FLOOR && set.floorObjMapList[0].Get(t.x, t.y) == null && !_IsNearDoor(set, t.x, t.y))
                freeTiles.Add(new IntVector2(t.x, t.y));
        }
        // Rounded up, and at least one per phase. Example: score 2.5 over 2 phases gives
        // ceil(1.25) = 2 per phase, 4 enemies in all.
        int enemyCountPerPhase = Mathf.Max(1, Mathf.CeilToInt(neededScore / phaseCount));
        for (int phase = 0; phase < phaseCount; ++phase) {
            Transform parent = _AddEnemyParent();
            // Stops once the free tile list is empty; any remaining phases still get an empty
            // parent.
            for (int i = 0; i < enemyCountPerPhase && freeTiles.Count > 0; ++i) {
                IntVector2 p = RandomUtil.PickAndRemove(ref freeTiles);
                _PlaceEnemy(parent, RandomUtil.Pick(infos).template, p.x, p.y);
            }
        }
    }

    /// <summary>
    /// Swaps the dummy door covering (x, y) for its real door and opens its tiles to floor. A null set
    /// is made from the children.
    /// </summary>
    public void ReplaceDummyDoorToRealDoor(PlacableMapSet set, int x, int y) {
        if (set == null) set = MakePlacableMapSet();
        DoorPosInfo posInfo = set.doorMap.Get(x, y);
        if (posInfo == null || !posInfo.door.isDummy) return;
        DoorInfo info = posInfo.door.doorInfo;
        // Any cell of the door can be passed, because dx is that cell's step from the anchor.
        // Example: rotation 1, dx 2, cell (5, 7): (2, 0) turns to (0, 2), so the anchor is (5, 5).
        IntVector2 anchor = new IntVector2(x, y) - GetRotatedTilePos(posInfo.dx, 0, posInfo.rotation);
        // DestroyImmediate rather than Destroy, so a later GetComponentsInChildren in the same
        // frame no longer finds the dummy.
        DestroyImmediate(posInfo.door.gameObject);
        // The real door rewrites the doorMap entries on all its cells, replacing the dummy's.
        _PlaceDoor(set, anchor.x, anchor.y, posInfo.rotation, info, false);
        for (int i = 0; i < info.size; ++i) {
            IntVector2 c = anchor + GetRotatedTilePos(i, 0, posInfo.rotation);
            // floorOnly keeps walls from being added around the opened cells.
            PlaceFloor_single(set, c.x, c.y, true, -1);
        }
    }

    /// <summary>
    /// Door slots that stayed dummies are gone at once; their tiles remain closed walls.
    /// </summary>
    public void RemoveAllDummyDoors(PlacableMapSet set) {
        // Iterates a snapshot, so setting cells to null inside the loop is fine. A door is entered
        // once per cell; after its first cell destroys it, Unity's null check skips the destroy on
        // its other cells.
        foreach (PosValueDict<DoorPosInfo>.Iter d in set.doorMap) {
            if (d.v == null || !d.v.door.isDummy) continue;
            set.doorMap.Set(d.x, d.y, null);
            if (d.v.door != null) DestroyImmediate(d.v.door.gameObject);
        }
    }

    /// <summary>
    /// Clears floor objects from the FRONT_OF_DOOR cells inward of every door cell, inward being
    /// the door's rotated +y. Example: a rotation 0 door cell at (4, 0) clears (4, 1) and (4, 2).
    /// Only the hit cell's entry is cleared; the object's other cells keep entries whose destroyed
    /// object then reads as null.
    /// </summary>
    public void RemoveFloorObjectsInFrontOfDoors(PlacableMapSet set) {
        foreach (PosValueDict<DoorPosInfo>.Iter d in set.doorMap) {
            if (d.v == null) continue;
            IntVector2 inward = GetRotatedTilePos(0, 1, d.v.rotation);
            for (int step = 1; step <= FRONT_OF_DOOR; ++step) {
                int x = d.x + inward.x * step, y = d.y + inward.y * step;
                foreach (var map in set.floorObjMapList) {
                    FloorObjectPosInfo o = map.Get(x, y);
                    if (o == null) continue;
                    map.Set(x, y, null);
                    if (o.obj != null) DestroyImmediate(o.obj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Lays a floor tile (variation variationIdx) over whatever tile is there; unless floorOnly, walls
    /// close the empty tiles around it.
    /// </summary>
    public void PlaceFloor_single(PlacableMapSet set, int x, int y, bool floorOnly, int variationIdx) {
        MapTile tile = set.tileMap.Get(x, y);
        // An existing floor is kept as it is, variation included; any other tile is replaced.
        if (tile == null || tile.tileInfo.type != MapTileInfo.Type.FLOOR)
            _PlaceTile(set, x, y, MapTileInfo.Type.FLOOR, 0, variationIdx);
        if (floorOnly) return;
        // The 3x3 scan fills only cells whose entry is missing or null; existing floors and walls
        // stay, and each new wall uses pattern no 1.
        for (int dx = -1; dx <= 1; ++dx)
            for (int dy = -1; dy <= 1; ++dy) {
                if (set.tileMap.Get(x + dx, y + dy) == null)
                    _PlaceTile(set, x + dx, y + dy, MapTileInfo.Type.WALL, 1, -1);
            }
    }

    /// <summary>
    /// A corridor's end at a room's door: the corridor's walls over the door's tiles are taken away, so
    /// the room's door is the way in.
    /// </summary>
    public void PlaceFakeDoorForCorridor(PlacableMapSet set, int x, int y, int rotation) {
        // Uses the fixed DOOR_WIDTH cells along the rotated x axis, not a door's own size. Only
        // walls are removed, floors are kept, and each cleared cell is left without a tile.
        for (int i = 0; i < DoorInfo.DOOR_WIDTH; ++i) {
            IntVector2 c = new IntVector2(x, y) + GetRotatedTilePos(i, 0, rotation);
            MapTile tile = set.tileMap.Get(c.x, c.y);
            if (tile != null && tile.tileInfo.type == MapTileInfo.Type.WALL) _RemoveTile(set, c.x, c.y);
        }
    }

    /// <summary>
    /// Replaces any tile at (x, y). It uses the floor pattern set if that set accepts the type,
    /// else the wall set; idx, rotation and flip are always 0, and only no and variationIdx vary.
    /// </summary>
    void _PlaceTile(PlacableMapSet set, int x, int y, MapTileInfo.Type type, int no, int variationIdx) {
        _RemoveTile(set, x, y);
        RoomConfig config = data.config;
        TilePatternSet patternSet = config.floorPatternSet.IsSuitableType(type) ? (TilePatternSet)config.floorPatternSet : config.wallPatternSet;
        var pattern = new TilePatternInfo(0, no, -1, 0, 0, variationIdx);
        MapTile tile = _CreatePlacable(TILES, patternSet.GetTemplate(pattern), x, y, 0).gameObject.AddComponent<MapTile>();
        tile.tileInfo = new MapTileInfo(type, patternSet, pattern);
        set.tileMap.Set(x, y, tile);
    }

    /// <summary>
    /// Leaves a null entry, which Get reads the same as an empty cell.
    /// </summary>
    void _RemoveTile(PlacableMapSet set, int x, int y) {
        MapTile tile = set.tileMap.Get(x, y);
        if (tile != null) DestroyImmediate(tile.gameObject);
        set.tileMap.Set(x, y, null);
    }

    /// <summary>
    /// A dummy shows the config's dummy model but keeps the real DoorInfo, so its size and the
    /// template for the later swap are known.
    /// </summary>
    Door _PlaceDoor(PlacableMapSet set, int x, int y, int rotation, DoorInfo info, bool isDummy) {
        Door door = _CreatePlacable(DOORS, isDummy ? data.config.dummyDoor : info.template, x, y, rotation).gameObject.AddComponent<Door>();
        door.doorInfo = info;
        door.isDummy = isDummy;
        _MapDoor(set, door, x, y, rotation);
        return door;
    }

    /// <summary>
    /// Enters the door on size cells from the anchor along its rotated x axis, each with its step
    /// i. Example: size 2, rotation 2 at (6, 3) maps (6, 3) as step 0 and (5, 3) as step 1.
    /// </summary>
    static void _MapDoor(PlacableMapSet set, Door door, int x, int y, int rotation) {
        for (int i = 0; i < door.doorInfo.size; ++i) {
            IntVector2 c = new IntVector2(x, y) + GetRotatedTilePos(i, 0, rotation);
            set.doorMap.Set(c.x, c.y, new DoorPosInfo(door, i, rotation));
        }
    }

    /// <summary>
    /// Checks every door cell and skips null entries, so the cost grows with the number of door
    /// cells for each tile tested.
    /// </summary>
    static bool _IsNearDoor(PlacableMapSet set, int x, int y) {
        foreach (PosValueDict<DoorPosInfo>.Iter d in set.doorMap) {
            if (d.v != null && Mathf.Abs(d.x - x) + Mathf.Abs(d.y - y) < ENEMY_DOOR_DISTANCE) return true;
        }
        return false;
    }

    /// <summary>
    /// The root sits at (x, 0, y) in its group. Under it, a child named Rotation is turned -90° per
    /// rotation step and scaled by MODEL_SCALE, and the model goes under that child.
    /// GetPlacableRotation and GetPlacableRotationParent rely on Rotation being child 0.
    /// </summary>
    Transform _CreatePlacable(string parentName, GameObject template, int x, int y, int rotation) {
        Transform root = new GameObject(template.name).transform;
        root.SetParent(_GetChild(parentName), false);
        root.localPosition = new Vector3(x, 0f, y);
        Transform rotationParent = new GameObject("Rotation").transform;
        rotationParent.SetParent(root, false);
        rotationParent.localRotation = Quaternion.Euler(0f, -90f * rotation, 0f);
        rotationParent.localScale = Vector3.one * MODEL_SCALE;
        // Templates are kept inactive, as prefabs are.
        GameObject model = Instantiate(template, rotationParent, false);
        model.name = template.name;
        model.SetActive(true);
        return root;
    }

    /// <summary>
    /// There is no rotation child here. The enemy sits directly in its phase parent, which has an
    /// identity local transform, so its local position is the tile position.
    /// </summary>
    void _PlaceEnemy(Transform parent, GameObject template, int x, int y) {
        GameObject enemy = Instantiate(template, parent, false);
        enemy.name = template.name;
        enemy.transform.localPosition = new Vector3(x, 0f, y);
        enemy.SetActive(true);
    }

    /// <summary>
    /// Named Phase 0, Phase 1 and so on from the group's current child count.
    /// </summary>
    Transform _AddEnemyParent() {
        Transform enemies = _GetChild(ENEMIES);
        Transform parent = new GameObject("Phase " + enemies.childCount).transform;
        parent.SetParent(enemies, false);
        return parent;
    }

    /// <summary>
    /// Works in the room's local space, so moving or rotating the room does not change tile
    /// positions.
    /// </summary>
    IntVector2 _GetTilePos(Transform placable) {
        return IntVector2.FromVector3XZ(transform.InverseTransformPoint(placable.position));
    }

    /// <summary>
    /// Finds a direct child by name, or creates it at the identity local transform if absent, so
    /// each group is made on first use.
    /// </summary>
    Transform _GetChild(string name) {
        Transform child = transform.Find(name);
        if (child == null) {
            child = new GameObject(name).transform;
            child.SetParent(transform, false);
        }
        return child;
    }
}
