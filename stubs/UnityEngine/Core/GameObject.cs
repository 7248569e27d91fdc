// Stand-in for Unity's engine: GameObject (components, activity, layer, tag, scene membership).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_;
        internal int sceneHandle;
        bool activeSelf_ = true;

        /// <summary>
        /// Any integer is accepted here; Unity only accepts layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManager.HandleForNewObjects;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform_ = rect ? new RectTransform() : new Transform();
            transform_.gameObject_ = this;
            this.components.Add(transform_);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed)
                    return false;
                for (var t = transform_; t != null; t = t.parent_)
                    if (!t.gameObject_.activeSelf_)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value || isDestroyed)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf_ = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                EngineLoop.OnActivityChanged(this, isActive);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform_ is RectTransform))
                    ReplaceTransform(new RectTransform());
                return transform_;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject_ = this;
            Serialization.ConstructFields(component);
            components.Add(component);
            EngineLoop.OnComponentAdded(component);
            return component;
        }

        // A GameObject holds one Transform; adding a RectTransform replaces it, keeping the hierarchy.
        void ReplaceTransform(Transform replacement)
        {
            var old = transform_;
            replacement.gameObject_ = this;
            replacement.localPosition_ = old.localPosition_;
            replacement.localRotation_ = old.localRotation_;
            replacement.localScale_ = old.localScale_;
            replacement.parent_ = old.parent_;
            if (old.parent_ != null)
                old.parent_.children_[old.parent_.children_.IndexOf(old)] = replacement;
            replacement.children_.AddRange(old.children_);
            foreach (var child in replacement.children_)
                child.parent_ = replacement;
            components[components.IndexOf(old)] = replacement;
            transform_ = replacement;
            old.isDestroyed = true;
            liveObjects.Remove(old);
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T)
                    return (T)(object)component;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
                if (type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var component in components)
                if (component is T)
                    results.Add((T)(object)component);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            return FindInChildren(transform_, type, includeInactive);
        }

        static Component FindInChildren(Transform t, Type type, bool includeInactive)
        {
            var go = t.gameObject_;
            if (!includeInactive && !go.activeSelf_)
                return null;
            var found = go.GetComponent(type);
            if (found != null)
                return found;
            foreach (var child in t.children_)
            {
                found = FindInChildren(child, type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            if (!includeInactive && !activeInHierarchy)
                return;
            CollectInChildren(transform_, includeInactive, results);
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> results)
        {
            var go = t.gameObject_;
            if (!includeInactive && !go.activeSelf_)
                return;
            foreach (var component in go.components)
                if (component is T)
                    results.Add((T)(object)component);
            foreach (var child in t.children_.ToArray())
                CollectInChildren(child, includeInactive, results);
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform_; t != null; t = t.parent_)
            {
                if (!includeInactive && !t.gameObject_.activeInHierarchy)
                    continue;
                var found = t.gameObject_.GetComponent(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Messages reach the MonoBehaviours of this object even when it is inactive; Unity
            // sends no messages to inactive objects.
            foreach (var component in components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.isDestroyed)
                    received |= EngineLoop.InvokeMessage(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            // Only an exact name match is found here; Unity's Find also accepts a hierarchy path
            // separated by slashes.
            foreach (var obj in liveObjects)
            {
                var go = obj as GameObject;
                if (go != null && !go.isDestroyed && go.activeInHierarchy && go.name == name)
                    return go;
            }
            return null;
        }
    }
}
