/*
 * Builds a three-stage teleport action. First, the start sound and disappear particle play and the
 * hero is hidden after 0.25 s. Next, self and hero move to $dest_pos, and the hero is shrunk and
 * turned with its picker disabled. Then, with the end sound and appear particle, the hero
 * reappears without collider or gravity while growing and spinning over 0.9 s. A final step
 * restores collider, gravity and picker.
 */
using ActionEngine;
using UnityEngine;

public static class TeleportAEX {
    public static ActionBase Create(IAEScriptContext ctx) {
        ActionBase aeCtx;

        var selfTr = ctx.GetTransform("$self_tr");
        var heroGo = ctx.GetGameObject("$hero_go");
        var destPos = ctx.GetVector3("$dest_pos");
        var disappearParticle = ctx.GetParticle("$disappear_particle");
        var appearParticle = ctx.GetParticle("$appear_particle");
        var heroTr = heroGo.transform;
        var hero = heroGo.GetComponent<Hero>();
        var picker = hero.GetHeroComponent<HeroPicker>();

        aeCtx = AE.Sequence(
            AE.Parallel(
                AE.Script(()=>SoundPlayer.Play2D("Teleport_Start")),
                AE.Particle(disappearParticle),
                AE.Sequence(
                    AE.Delay(0.25f),
                    AE.Script(() => heroGo.SetActive(false))
                )
            ),
            AE.Script(()=> {
                selfTr.position = destPos;
                heroTr.position = destPos;
                // Scale 0.25 is where the AEScale to 1.0 starts. The -180 yaw is the base for the
                // relative 720-degree spin, which leaves the hero facing -180 again.
                heroTr.localScale = Vector3.one*0.25f;
                heroTr.localEulerAngles = new Vector3(0, -180f, 0f);

                picker.enabled = false;
            }),
            AE.Parallel(
                AE.Script(()=>SoundPlayer.Play2D("Teleport_End")),
                AE.Particle(appearParticle),
                AE.Sequence(
                    AE.Delay(0.25f),
                    AE.Script(()=> {
                        hero.SetColliderActive(false);
                        hero.SetUseGravity(false);
                        heroGo.SetActive(true);
                    })
                ),
                heroTr.AEScale(1.0f, 0.9f),
                heroTr.AELocalRotate(new Vector3(0.0f, 720.0f, 0.0f), 0.9f ).SetRelative(true)
            ),
            AE.Script(()=> {
                hero.SetColliderActive(true);
                hero.SetUseGravity(true);
                picker.enabled = true;
            })
        );

        return aeCtx;
    }

}
