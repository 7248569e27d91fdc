using UnityEngine;

/// <summary>
/// Where a projectile met something, the surface normal there and the direction it would bounce to.
/// </summary>
public struct CollisionHit
{
    public Vector3 point;
    public Vector3 normal;
    public Vector3 reflDir;

    public static CollisionHit FromRaycastHit(Vector3 direction, RaycastHit hit)
    {
        return Create(direction, hit.point, hit.normal);
    }

    public static CollisionHit Create(Vector3 direction, Vector3 point, Vector3 normal)
    {
        return new CollisionHit { point = point, normal = normal, reflDir = Vector3.Reflect(direction, normal) };
    }
}
