// Stand-in for Unity's engine: Resources. Assets that Unity would find under a Resources folder are
// registered by path by the start program.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets_ = new List<KeyValuePair<string, Object>>();

        // Registers an asset at a path such as "Sound/Hit_0".
        public static void Register(string path, Object asset)
        {
            assets_.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.TrimEnd('/') + "/";
            var result = new List<T>();
            foreach (var pair in assets_)
                if ((pair.Key == path || pair.Key.StartsWith(prefix)) && pair.Value is T && !pair.Value.isDestroyed)
                    result.Add((T)pair.Value);
            return result.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var obj in Object.liveObjects)
                if (obj is T && !obj.isDestroyed)
                    result.Add((T)obj);
            return result.ToArray();
        }
    }
}
