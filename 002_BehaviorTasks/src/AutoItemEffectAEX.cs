/*
 * Builds an action for the transform bound to $effect_pivot_tr: it spins 720 degrees about Y while
 * scaling up to 1.5 and then to 1.25, pauses 0.25 seconds, then shrinks to 0.25.
 */
using ActionEngine;
using UnityEngine;

public static class AutoItemEffectAEX {
    public static ActionBase Create(IAEScriptContext ctx) {
        ActionBase aeCtx;

        var effectPivotTr = ctx.GetTransform("$effect_pivot_tr");
        // This scale is set when Create runs, so the first AEScale grows the pivot from 0.05 up to
        // 1.5.
        effectPivotTr.localScale = Vector3.one*0.05f;
        aeCtx = AE.Sequence(
            AE.Parallel(
                effectPivotTr.AELocalRotate(new Vector3(0.0f, 720.0f, 0.0f), 0.7f ).SetEasing(Easings.BackOut).SetRelative(true),
                AE.Sequence(
                     effectPivotTr.AEScale( 1.5f, 0.3f ),
                     effectPivotTr.AEScale( 1.25f, 0.15f )
                 )
            ),
            AE.Delay(0.25f),
            effectPivotTr.AEScale( 0.25f, 0.15f)
        );
        return aeCtx;
    }
}
