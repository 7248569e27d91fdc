/*
 * Box-shaped sight probe. It casts a box, rotated with the object, along a given direction up to a
 * given distance against the mask layers. Results go into a fixed five-slot buffer, so at most
 * five hits are recorded and no array is allocated per call. The first overload only reports
 * whether anything was hit. The second also returns the first buffered hit.
 */
using UnityEngine;

public sealed class Sight : MonoBehaviour
{
    readonly RaycastHit[] hits_ = new RaycastHit[5];
    /// <summary>
    /// Added to the world position as is, so this offset does not rotate with the object, although
    /// the box itself does.
    /// </summary>
    public Vector3 origin;
    /// <summary>
    /// Full size of the box. It is halved at each cast because BoxCast takes half-extents.
    /// </summary>
    public Vector3 extents = Vector3.one;
    public LayerMask mask;
    public bool BoxCastNonAlloc(Vector3 direction, float distance)
    {
        return Physics.BoxCastNonAlloc(
            transform.position + origin,
            extents * .5f,
            direction,
            hits_,
            transform.rotation,
            distance,
            mask.value
        ) > 0;
    }
    public bool BoxCastNonAlloc(Vector3 direction, float distance, out RaycastHit result)
    {
        var hitCount = Physics.BoxCastNonAlloc(
         transform.position + origin,
         extents * .5f,
         direction,
         hits_,
         transform.rotation,
         distance,
         mask.value
     );
        if (hitCount <= 0)
        {
            result = new RaycastHit();
            return false;
        }

        // Returns the first buffered entry. Unity does not sort non-allocating cast results by
        // distance.
        result = hits_[0];
        return true;
    }
}
