// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (lifecycle state, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every lookup and tag call forwards to the owning GameObject, so on a component with no
    /// GameObject they throw NullReferenceException, while transform returns null.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObject_;
        // Lifecycle state kept by EngineLoop.
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_ != null ? gameObject_.transform_ : null; } }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }

        public bool CompareTag(string tag) { return gameObject_.CompareTag(tag); }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { gameObject_.GetComponents(results); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { gameObject_.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject_.GetComponentsInChildren(includeInactive, results); }
        public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return gameObject_.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value)
                    return;
                enabled_ = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabled_ && !isDestroyed && gameObject_ != null && gameObject_.activeInHierarchy; }
        }

        // The engine's own behaviours (AudioSource...) hear here what a script hears as OnEnable/OnDisable.
        internal virtual void OnEngineEnabled(bool enabled)
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (gameObject_ == null || !gameObject_.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                CoroutineScheduler.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
                CoroutineScheduler.Stop(this, routine);
        }
    }
}
