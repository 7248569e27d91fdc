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
    /// variationIdx takes no part in equality, so two patterns differing only by variation compare
    /// equal.
    /// </summary>
    public override bool Equals(object obj) {
        // The cast throws on an object of another type.
        var target = (TilePatternInfo)obj; 
        return idx == target.idx && no == target.no && sourceIdx == target.sourceIdx && rotation == target.rotation && flip == target.flip;
    }
}

//スクリプタブルオブジェクト保存ではJSONとbyte[],intくらいしか保存できない＋デシリアライズで型保存できてないぽい
[System.Serializable]
public class PosValueDict<T> : IEnumerable, ISerializationCallbackReceiver
    //stringをキーにしてデシリアライズで型保存できない→キーPrefabでポインタにすればOKだが
{
    private Dictionary<int, Dictionary<int, T>> map_ = new Dictionary<int, Dictionary<int, T>>(29);

    //シリアライズにList<object>で保存しようとしていたらダメだ
    //Rowにdictionaryするとforeachで線形になるので厳しい
    [SerializeField]List<int> keysForSerial_ = new List<int>();
    [SerializeField]List<T> valuesForSerial_ = new List<T>();


    /// <summary>
    /// Missing cells give default(T) rather than throwing, so an unset cell and a stored default
    /// value look the same.
    /// </summary>
    public T Get(int x, int y) {
        if(!map_.ContainsKey(x)) return default(T);
        if(!map_[x].ContainsKey(y)) return default(T);
        return map_[x][y];
    }
    public void Set(int x, int y, T tile) {
        if (!map_.ContainsKey(x)) map_[x] = new Dictionary<int, T>(29);
        map_[x][y] = tile;
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize() {
        // Rebuilds the nested map from scratch on every load, so entries set before
        // deserialization are dropped.
        map_ = new Dictionary<int, Dictionary<int, T>>(keysForSerial_.Count);
        // Keys are stored flat as x,y pairs, so a valid save holds exactly two keys per value; any
        // other count means the lists no longer line up.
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
    /// Flattens the nested dictionaries into two parallel lists, since Unity cannot serialize a
    /// Dictionary or a generic nested type directly.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize() {
        keysForSerial_.Clear();
        valuesForSerial_.Clear();

        // Each entry writes x then y, which is the order OnAfterDeserialize reads back as i*2 and
        // i*2+1.
        foreach(Iter pair in this) {
            keysForSerial_.Add(pair.x);
            keysForSerial_.Add(pair.y);
            valuesForSerial_.Add(pair.v);
        }
    }

    IEnumerator IEnumerable.GetEnumerator() {
        var enumerator = new Enumerator(map_);
        return enumerator;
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
    /// Takes a snapshot of every (x, y, value) entry when created, so Set calls during a foreach do
    /// not change what is visited.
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
            // Valid only after MoveNext returned true; before that pos is -1 and the list indexer
            // throws.
            get{ return values_[pos]; }
        }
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
    /// On an empty map, or when the filter rejects everything, min stays at float.MaxValue and max
    /// at float.MinValue, so the result is an inverted rect with negative size.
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

        // Bounds are cell coordinates, so cells at x 2 and 5 give width 3, not the 4 cells they
        // cover.
        var rect = new Rect{min = min, max = max};
        return rect;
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
    /// Every set and every deco pattern list must be assigned, since each is initialised without a
    /// null check.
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
    /// Returns the first list with a matching asset name, or null when none matches.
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

    public RoomEdit CreateRoom(RoomType type) {
        var obj = new GameObject(this.name);
        var roomEdit = obj.AddComponent<RoomEdit>();
        roomEdit.Load(type, this);
        return roomEdit;
    }
    public Rect ComputeRange() {
        var rect = placableMapSet.ComputeRange();
        return rect;
    }
}
