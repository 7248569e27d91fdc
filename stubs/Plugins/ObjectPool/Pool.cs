// Replacement for the missing ObjectPool library: objects made from prefabs registered by name, handed out
// again after they are despawned. Instances live in the scene that was active when they were made and are
// dropped when it is unloaded.
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPool
{
    public static class Pool
    {
        static readonly Dictionary<string, GameObject> prefabs_ = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, List<GameObject>> free_ = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<GameObject, string> names_ = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);

        // What a scene's pool lists: the prefab is kept as an asset would be, inactive and outside the scenes.
        public static void Register(string name, GameObject prefab)
        {
            prefab.SetActive(false);
            Object.DontDestroyOnLoad(prefab);
            prefabs_[name] = prefab;
        }

        // A new instance has run Awake before it is returned, even when it is handed out inactive.
        public static GameObject Spawn(string name, bool active)
        {
            List<GameObject> free;
            if (free_.TryGetValue(name, out free))
            {
                free.RemoveAll(go => go == null);
                if (free.Count > 0)
                {
                    var reused = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    reused.SetActive(active);
                    return reused;
                }
            }
            GameObject prefab;
            if (!prefabs_.TryGetValue(name, out prefab) || prefab == null)
            {
                Debug.LogWarning("ObjectPool: no prefab named " + name);
                return null;
            }
            foreach (var dead in new List<GameObject>(names_.Keys))
                if (dead == null)
                    names_.Remove(dead);
            var created = Object.Instantiate(prefab);
            created.SetActive(true);
            created.SetActive(active);
            names_[created] = name;
            return created;
        }

        public static GameObject Spawn(string name, Vector3 position, Quaternion rotation)
        {
            return Place(name, position, rotation, null);
        }

        // Out of the pool at a world position and rotation (the prefab's when none), under parent, active.
        internal static GameObject Place(string name, Vector3 position, Quaternion? rotation, Transform parent)
        {
            var go = Spawn(name, false);
            if (go == null)
                return null;
            var tr = go.transform;
            tr.SetParent(parent, false);
            tr.position = position;
            tr.rotation = rotation ?? prefabs_[name].transform.rotation;
            go.SetActive(true);
            return go;
        }

        public static void Despawn(GameObject go)
        {
            string name;
            if (go == null)
                return;
            if (!names_.TryGetValue(go, out name))
            {
                Debug.LogWarning("ObjectPool: " + go.name + " was not spawned by the pool", go);
                return;
            }
            go.SetActive(false);
            if (!free_.ContainsKey(name))
                free_[name] = new List<GameObject>();
            if (!free_[name].Contains(go))
                free_[name].Add(go);
        }
    }

    public static class EffectObjectUtility
    {
        // The effect's prefab is registered under its type's name.
        public static T Spawn<T>(Vector3 position, Quaternion? rotation, Transform parent) where T : Component
        {
            var go = Pool.Place(typeof(T).Name, position, rotation, parent);
            return go != null ? go.GetComponent<T>() : null;
        }
    }
}
