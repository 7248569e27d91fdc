/*
 * Each LateUpdate turns the object so its forward points from the main camera toward it; the
 * camera is captured on enable, and without one nothing rotates.
 */
using UnityEngine;

public sealed class Billboard : MonoBehaviour
{
    // -- Unity Callbacks --
    private void OnEnable()
    {
        var camera = Camera.main;
        if (camera != null)
        {
            cameraTr_ = camera.transform;
        }
    }

    private void LateUpdate()
    {
        if (cameraTr_ == null)
        {
            return;
        }

        transform.forward = (transform.position - cameraTr_.position).normalized;
    }

    private Transform cameraTr_ = null;
}
