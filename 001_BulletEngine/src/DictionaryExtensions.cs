/*
 * Looks up reference-type values and returns the fallback when the key is null or absent, so a
 * null key never reaches TryGetValue.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static V GetInstanceValue<K, V>(this Dictionary<K, V> dict, K key, V defaultValue = null)
    where V : class
    {
        V value = null;
        if (key != null && dict.TryGetValue(key, out value))
        {
            return value;
        }

        return defaultValue;
    }
}
