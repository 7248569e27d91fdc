using UnityEngine;

namespace BulletEngine {

/// <summary>
/// Converts between angles in degrees and unit vectors. 0° points along +x and positive angles turn
/// toward +y. The 3D forms use the XZ plane, with the 2D y stored in z. For example, 90° gives
/// (0,1) and then (0,0,1).
/// </summary>
public static class MathHelper {
    public static float VectorToAngle(Vector2 vec)
    {
        // Atan2 returns values from -180 to 180 after conversion, so (0,-1) gives -90, not 270.
        float angleInRadians = Mathf.Atan2(vec.y, vec.x);
        float angleInDegrees = angleInRadians * Mathf.Rad2Deg;
        return angleInDegrees;
    }

    public static Vector2 AngleToVector(float degree)
    {
        float angleInRadian = degree * Mathf.Deg2Rad;
        Vector2 newVector = new Vector2(Mathf.Cos(angleInRadian), Mathf.Sin(angleInRadian));
        return newVector.normalized;
    }

    public static float Vector3ToAngle(Vector3 vec)
    {
        return VectorToAngle(new Vector2(vec.x, vec.z));
    }

    public static Vector3 AngleToVector3(float degree)
    {
        Vector2 vec = AngleToVector(degree);
        return new Vector3(vec.x, 0f, vec.y);
    }
}

}  // namespace BulletEngine
