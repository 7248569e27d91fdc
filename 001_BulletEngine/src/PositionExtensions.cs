/*
 * Maps between a 2D plane and 3D space on XZ: Vector2.y becomes z, and height y is dropped or
 * supplied.
 */
using UnityEngine;

public static class PositionExtensions
{
    public static Vector2 ToVector2Position(this Vector3 vec3Pos)
    {
        return new Vector2(vec3Pos.x, vec3Pos.z);
    }


    public static Vector3 ToVector3Position(this Vector2 vec2Pos, float y = 0)
    {
        return new Vector3(vec2Pos.x, y, vec2Pos.y);
    }
}
