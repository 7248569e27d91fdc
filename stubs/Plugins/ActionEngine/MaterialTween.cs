// Replacement for the missing ActionEngine tween library: the tween of a material's float property, an extension
// method in the global namespace (RoomEffect.cs calls it without importing ActionEngine).
using ActionEngine;
using UnityEngine;

public static partial class ActionEngineExtensions
{
    public static Tween<float> AEFloat(this Material material, int propertyId, float to, float duration)
    {
        return AE.Tween(material, () => material.GetFloat(propertyId), x => material.SetFloat(propertyId, x), to, duration);
    }
}
