// Replacement for the missing ActionEngine tween library: the tweens of transforms and materials, as extension
// methods in the global namespace (Room.cs and RoomEffect.cs call them without importing ActionEngine).
using ActionEngine;
using UnityEngine;

public static class ActionEngineExtensions
{
    public static Tween<Vector3> AEMove(this Transform tr, Vector3 to, float duration)
    {
        return AE.Tween(tr, () => tr.position, v => tr.position = v, to, duration);
    }

    public static Tween<float> AELocalMoveY(this Transform tr, float to, float duration)
    {
        return AE.Tween(tr, () => tr.localPosition.y, y => tr.localPosition = new Vector3(tr.localPosition.x, y, tr.localPosition.z), to, duration);
    }

    public static Tween<Vector3> AEScale(this Transform tr, float to, float duration)
    {
        return AE.Tween(tr, () => tr.localScale, v => tr.localScale = v, Vector3.one * to, duration);
    }

    public static Tween<float> AEScaleY(this Transform tr, float to, float duration)
    {
        return AE.Tween(tr, () => tr.localScale.y, y => tr.localScale = new Vector3(tr.localScale.x, y, tr.localScale.z), to, duration);
    }

    public static Tween<Vector3> AELocalRotate(this Transform tr, Vector3 eulerAngles, float duration)
    {
        return AE.Tween(tr, () => tr.localEulerAngles, v => tr.localEulerAngles = v, eulerAngles, duration);
    }

    public static Tween<Vector2> AEAnchorPos(this RectTransform tr, Vector2 to, float duration)
    {
        return AE.Tween(tr, () => tr.anchoredPosition, v => tr.anchoredPosition = v, to, duration);
    }

    public static Tween<float> AEFloat(this Material material, int propertyId, float to, float duration)
    {
        return AE.Tween(material, () => material.GetFloat(propertyId), x => material.SetFloat(propertyId, x), to, duration);
    }
}
