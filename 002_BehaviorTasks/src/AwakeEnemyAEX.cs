/*
 * Builds an action that plays the $birth_par particle alongside an enemy reveal delayed by
 * $enemy_delay, which defaults to 1 second. CreateEnemyAction sets the enemy's scale and overlay
 * when Create runs. The action it returns then activates the enemy, grows it back to full size and
 * fades its overlay out.
 */
using ActionEngine;
using UnityEngine;

public static class AwakeEnemyAEX {
    public static ActionBase Create(IAEScriptContext ctx) {
        ActionBase aeCtx;

        var enemyGo = ctx.GetGameObject("$enemy_go");
        var birthPar = ctx.GetParticle("$birth_par");
        var enemyDelay = ctx.GetFloat("$enemy_delay", 1.0f);
        aeCtx = AE.Parallel(
            AE.Particle(birthPar),
            AE.Sequence(
                AE.Delay(enemyDelay),
                CreateEnemyAction(enemyGo)
            )
        );
        return aeCtx;
    }


    private static ActionBase CreateEnemyAction(GameObject enemyGo) {
        ActionBase aeCtx;

        // With no enemy, a debug action takes the reveal's place, so the particle branch is still
        // built.
        if(enemyGo == null) {
            aeCtx = AE.Debug( "Can't find a enemy" );
        } else {
            var tr = enemyGo.transform;
            var effect = enemyGo.GetComponent<CharacterEffects>();

            // Starting at 0.2 scale with full overlay gives the scale and overlay tweens their
            // starting values.
            tr.localScale = Vector3.one*0.2f;
            effect.overlayRatio = 1.0f;

            aeCtx = AE.Sequence(
                AE.Script(() => enemyGo.SetActive(true)),
                AE.Parallel(
                    tr.AEScale(1.0f, 0.4f).SetEasing(Easings.BackOut),
                    AE.Tween(() => effect.overlayRatio,
                            (x) => {effect.overlayRatio = x;},
                            0.0f, 0.5f)
                )
            );
        }

        return aeCtx;
    }
}
