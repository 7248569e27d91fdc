/*
 * Each physics step sets the WindZone's main strength to magnitude if the hero's position changed
 * since the previous step, and to 0 otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(WindZone))]
public sealed class HeroWindZoneController : HeroComponentBase
{
    public float magnitude = -20.0f;

    WindZone windZone_ = null;
    Vector3 lastPosition_ = Vector3.zero;

    protected override void OnInitialize()
    {
        windZone_ = GetComponent<WindZone>();
        lastPosition_ = transform.position;
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;
        // Exact vector comparison, so any movement at all turns the wind on.
        bool isMoved = pos != lastPosition_;
        windZone_.windMain = isMoved ? magnitude : 0.0f;

        lastPosition_ = pos;
    }
}
