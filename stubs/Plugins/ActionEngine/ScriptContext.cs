// Replacement for the missing ActionEngine tween library: the context that action scripts (the *AEX classes)
// read their objects and values from, by key.
using System.Collections.Generic;
using UnityEngine;

namespace ActionEngine
{
    public interface IAEScriptContext
    {
        Transform GetTransform(string name);
        GameObject GetGameObject(string name);
        ParticleSystem GetParticle(string name);
        float GetFloat(string name, float defaultValue);
        Vector3 GetVector3(string name);
    }

    public sealed class AEScriptContext : IAEScriptContext
    {
        readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

        public AEScriptContext Set(string name, object value)
        {
            values_[name] = value;
            return this;
        }

        T Get<T>(string name, T defaultValue = default(T))
        {
            object value;
            return values_.TryGetValue(name, out value) ? (T)value : defaultValue;
        }

        public Transform GetTransform(string name) { return Get<Transform>(name); }
        public GameObject GetGameObject(string name) { return Get<GameObject>(name); }
        public ParticleSystem GetParticle(string name) { return Get<ParticleSystem>(name); }
        public float GetFloat(string name, float defaultValue) { return Get(name, defaultValue); }
        public Vector3 GetVector3(string name) { return Get<Vector3>(name); }
    }
}
