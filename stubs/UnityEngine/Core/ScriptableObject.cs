// Stand-in for Unity's engine: ScriptableObject (data objects made by CreateInstance).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.ConstructFields(instance);
            EngineLoop.InvokeMessage(instance, "Awake", null);
            EngineLoop.InvokeMessage(instance, "OnEnable", null);
            return instance;
        }
    }
}
