/*
 * Behavior Designer shared variable holding a LayerMask, assignable directly from a LayerMask.
 */
using System;
using UnityEngine;

using BehaviorDesigner.Runtime;

[Serializable]
public class SharedLayerMask : SharedVariable<LayerMask>
{
    public static implicit operator SharedLayerMask(LayerMask value)
    {
        return new SharedLayerMask {Value = value};
    }
}
