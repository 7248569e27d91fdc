// Stand-in for Unity's engine: Instantiate, cloning a whole hierarchy and remapping references inside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a hierarchy in two passes, with Awake held back until both end.
    /// CloneObject first makes each object, transform and component and maps each original to its
    /// copy. Then each component's fields are copied through remap, so references into the copied
    /// hierarchy point at the copies while references elsewhere are kept. An object outside any
    /// hierarchy is copied field by field on its own.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component)
                sourceRoot = ((Component)original).gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject cloneRoot;
            EngineLoop.BeginDeferAwake();
            try
            {
                cloneRoot = CloneObject(sourceRoot.transform, map);
                cloneRoot.name = sourceRoot.name + "(Clone)";
                Func<Object, Object> remap = o =>
                {
                    Object mapped;
                    if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped))
                        return mapped;
                    return o;
                };
                foreach (var pair in map)
                {
                    if (pair.Key is Transform && !(pair.Key is RectTransform))
                        continue;
                    if (pair.Key is Component)
                        Serialization.CopyFields(pair.Key, pair.Value, remap);
                }

                var rootTransform = cloneRoot.transform;
                if (parent != null)
                {
                    rootTransform.SetParent(parent, worldSpace && !position.HasValue);
                }
                if (position.HasValue)
                {
                    rootTransform.position = position.Value;
                    rootTransform.rotation = rotation.Value;
                }
                // Prefab assets are kept as inactive roots in the DontDestroyOnLoad scene; their instances are
                // active, as instances of Unity's (active) prefab assets are.
                if (!sourceRoot.activeSelf && sourceRoot.transform.parent == null && sourceRoot.sceneHandle == SceneManagement.SceneManager.DontDestroyOnLoadHandle)
                    cloneRoot.SetActive(true);
            }
            finally
            {
                EngineLoop.EndDeferAwake();
            }
            Object result;
            map.TryGetValue(original, out result);
            return result;
        }

        static GameObject CloneObject(Transform source, Dictionary<Object, Object> map)
        {
            var sourceGo = source.gameObject;
            var go = new GameObject(sourceGo.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            // Activity is set before components are added so that an inactive clone gets no Awake.
            if (!sourceGo.activeSelf)
                go.SetActive(false);
            go.layer = sourceGo.layer;
            go.tag = sourceGo.tag;
            go.hideFlags = sourceGo.hideFlags;
            map[sourceGo] = go;
            var t = go.transform;
            t.localPosition_ = source.localPosition_;
            t.localRotation_ = source.localRotation_;
            t.localScale_ = source.localScale_;
            map[source] = t;
            foreach (var component in sourceGo.components)
            {
                if (component is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject_ = go;
                copy.hideFlags = component.hideFlags;
                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                    ((Behaviour)copy).enabled = false;
                go.components.Add(copy);
                map[component] = copy;
                EngineLoop.OnComponentAdded(copy);
            }
            foreach (var child in source.children_)
            {
                var childGo = CloneObject(child, map);
                childGo.transform.SetParent(t, false);
            }
            return go;
        }
    }
}
