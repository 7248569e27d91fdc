// Stand-in for Unity's engine: Object (names, destroyed-equals-null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int nextInstanceId_ = 0;
        // Every live object, in creation order: what FindObjectsOfType and FindObjectsOfTypeAll search.
        internal static readonly List<Object> liveObjects = new List<Object>();

        internal readonly int instanceId;
        internal bool isDestroyed;
        internal bool isDestroyPending;
        string name_ = "";

        public HideFlags hideFlags { get; set; }

        public Object()
        {
            instanceId = ++nextInstanceId_;
            liveObjects.Add(this);
        }

        public string name
        {
            get
            {
                var component = this as Component;
                if (component != null)
                    return component.gameObject != null ? component.gameObject.name : name_;
                return name_;
            }
            set
            {
                var component = this as Component;
                if (component != null && component.gameObject != null)
                    component.gameObject.name = value;
                else
                    name_ = value;
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var otherObject = other as Object;
            if (otherObject == null && other != null && !(other is Object))
                return false;
            return CompareObjects(this, otherObject);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        static bool CompareObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return CompareObjects(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !CompareObjects(a, b);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
                return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// The allowDestroyingAssets flag is ignored and any object is destroyed; Unity refuses to
        /// destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
                return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            // The object's root is moved even when the target is not itself a root; Unity only
            // honours DontDestroyOnLoad for root GameObjects or components on them, and logs a
            // warning otherwise.
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var obj in liveObjects)
                if (type.IsInstanceOfType(obj) && IsFindable(obj))
                    return obj;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var obj in liveObjects.ToArray())
                if (obj is T && IsFindable(obj))
                    result.Add((T)obj);
            return result.ToArray();
        }

        // FindObjectsOfType skips objects that are inactive, and disabled behaviours stay findable as in Unity.
        static bool IsFindable(Object obj)
        {
            if (obj.isDestroyed)
                return false;
            var go = obj as GameObject;
            if (go != null)
                return go.activeInHierarchy;
            var component = obj as Component;
            if (component != null)
                return component.gameObject != null && component.gameObject.activeInHierarchy;
            return true;
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }
    }
}
