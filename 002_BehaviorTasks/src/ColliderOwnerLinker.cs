using UnityEngine;

/// <summary>
/// Sits on a projectile and tells what it hits who fired it.
/// </summary>
public sealed class ColliderOwnerLinker : MonoBehaviour
{
    /// <summary>
    /// Null when the owner is no IColliderOwner.
    /// </summary>
    public IColliderOwner ColliderOwner { get; private set; }

    public void SetOwnerObject(GameObject owner, IColliderOwner colliderOwner)
    {
        ColliderOwner = colliderOwner;
    }
}
