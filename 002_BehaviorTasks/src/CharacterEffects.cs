/*
 * Drives two visual effects over a set of renderers: a hit flash that holds overlayRatio at 1 for
 * 0.06 s, and a looping blink that toggles renderer visibility. Each effect has its own
 * ActionInstance, so restarting one kills only its own previous run. Every LateUpdate pushes
 * overlayRatio to all renderers through a shared MaterialPropertyBlock. Any change to the field,
 * from the action scripts or from outside, therefore shows on the next frame. The renderer list
 * starts with those under rendererParent and can be edited with AddRenderer and RemoveRenderer.
 */
using ActionEngine;
using System.Collections.Generic;
using UnityEngine;

public sealed class CharacterEffects : MonoBehaviour
{
    [SerializeField]
    private Transform rendererParent;
    public float overlayRatio = 0.0f;

    public void AddRenderer(Renderer renderer)
    {
        renderers_.Add(renderer);
    }

    public void RemoveRenderer(Renderer renderer)
    {
        renderers_.Remove(renderer);
    }

    public void PlayHitEffect()
    {
        var action = AE.Sequence(
                        AE.Script(() => overlayRatio = 1),
                        AE.Delay(0.06f),
                        AE.Script(() => overlayRatio = 0)
                       );
        // Starting a new flash stops the one in progress, so repeated hits restart the 0.06 s
        // flash instead of overlapping.
        _PlayAction(action);
    }

    public void StopHitEffect()
    {
        _StopAction();
        overlayRatio = 0.0f;
        // Applied immediately instead of waiting for LateUpdate, so the overlay clears within the
        // same frame.
        ApplyMaterialPropertyBlock();
    }

    public void PlayBlinkEffectWithDuration(float duration, float interval = 0.3f)
    {
        PlayBlinkEffect(interval);
        // The coroutine is kept so that a later PlayBlinkEffect can cancel this timed stop.
        blinkStopCoroutine_ = Co.Delay(StopBlinkEffect, duration);
    }
    public void PlayBlinkEffect(float interval = 0.3f)
    {
        // Restarting kills the previous loop and its pending timed stop, so only one blink runs at
        // a time.
        Co.Stop(blinkStopCoroutine_);
        blinkActionInstance_.Kill();
        // Each cycle hides the renderers for 60% of interval and shows them for 40%: the default
        // 0.3 s gives 0.18 s hidden and 0.12 s shown, looping until the instance is killed.
        AE.Play(
            AE.Repeat(
                AE.Script(() => { _SetRenderersVisible(false); }),
                AE.Delay(interval * 0.6f),
                AE.Script(() => { _SetRenderersVisible(true); }),
                AE.Delay(interval * 0.4f)
                       ).SetLoops(-1),
                blinkActionInstance_
            );
    }

    public void StopBlinkEffect()
    {
        blinkActionInstance_.Kill();
        _SetRenderersVisible(true);
    }

    public void StopAllActions()
    {
        StopHitEffect();
        StopBlinkEffect();
    }

    private void _SetRenderersVisible(bool visible)
    {
        foreach (var renderer in renderers_)
        {
            renderer.enabled = visible;
        }
    }

    private void _PlayAction(ActionBase action)
    {
        _StopAction();

        if (action != null)
        {
            AE.Play(action, actionInstance_);
        }
    }

    private void _StopAction()
    {
        actionInstance_.Kill();
    }

    private readonly ActionInstance actionInstance_ = new ActionInstance();
    private readonly ActionInstance blinkActionInstance_ = new ActionInstance();
    private Coroutine blinkStopCoroutine_ = null;


    // -- Unity Callbacks
    private void Awake()
    {
        propBlock_ = new MaterialPropertyBlock();
        id_overlayRatio = Shader.PropertyToID("_OverlayRatio");

        if (rendererParent != null)
        {
            // Fills renderers_ with the renderers found on rendererParent and its children.
            rendererParent.GetComponentsInChildren(renderers_);
        }
    }

    private void LateUpdate()
    {
        ApplyMaterialPropertyBlock();
    }

    private void ApplyMaterialPropertyBlock()
    {
        propBlock_.Clear();

        bool isDirtyProp = false;
        isDirtyProp |= ApplyOverlayRatio();

        // When overlayRatio is zero or below, null is passed so renderers drop the block and use
        // their materials' own values.
        var prop = isDirtyProp ? propBlock_ : null;
        for (int i = 0; i < renderers_.Count; ++i)
        {
            renderers_[i].SetPropertyBlock(prop);
        }
    }

    private bool ApplyOverlayRatio()
    {
        if (overlayRatio <= 0)
        {
            return false;
        }

        propBlock_.SetFloat(id_overlayRatio, overlayRatio);
        return true;
    }

    void SetOverlayOn()
    {
        overlayRatio = 1f;
    }
    void SetOverlayOff()
    {
        overlayRatio = 0f;
    }
    void HideRenderers()
    {
        _SetRenderersVisible(false);
    }
    void ShowRenderers()
    {
        _SetRenderersVisible(true);
    }

    private MaterialPropertyBlock propBlock_ = null;
    private List<Renderer> renderers_ = new List<Renderer>(10);
    private int id_overlayRatio = 0;
}
