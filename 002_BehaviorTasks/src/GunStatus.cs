using UnityEngine;

/// <summary>
/// HUD panel of the gun and magazine; only UIPanel behaviour: it registers and shows or hides by type.
/// </summary>
public sealed class GunStatus : UIPanel
{
}
