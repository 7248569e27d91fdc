/*
 * Shows a reload bar driven by HeroShooter's reload events. The start event pops the bar in
 * vertically, and Update stretches it horizontally to the current reload progress. The end event
 * or a gun change shrinks the bar away and then hides it.
 */
using UnityEngine;
using ActionEngine;

/// <summary>
/// 主人公のHUD。
/// </summary>
public sealed class HeroHUD : HeroComponentBase
{
    public RectTransform reloadingBar = null;

    HeroShooter heroShooter_ = null;

    bool isReloading_ = false;
    /// <summary>
    /// Shared by both animations; each handler kills it before playing, so a new animation replaces
    /// one that is still running.
    /// </summary>
    readonly ActionInstance actionInstance_ = new ActionInstance();

    protected override void OnInitialize()
    {
        heroShooter_ = hero_.GetHeroComponent<HeroShooter>();
        heroShooter_.OnGunReloadStart += OnReloadStart;
        heroShooter_.OnGunReloadEnd += OnReloadEnd;
        // A gun change is handled like a finished reload, so switching guns mid-reload closes the
        // bar.
        heroShooter_.OnGunChanged += OnReloadEnd;

        reloadingBar.gameObject.SetActive(false);
    }

    void OnReloadStart()
    {
        isReloading_ = true;
        reloadingBar.gameObject.SetActive(true);

        actionInstance_.Kill();
        // Animates only Y, snapping to 0 and then easing to 1 over 0.35 s; X is set every frame by
        // UpdateReloading.
        AE.Play(
            AE.Parallel(
                AE.Sequence(
                    reloadingBar.AEScaleY(0f, 0f),
                    reloadingBar.AEScaleY(1f, 0.35f).SetEasing(Easings.BackOut)
                )
            ),
            actionInstance_
        );
    }

    void OnReloadEnd()
    {
        isReloading_ = false;

        actionInstance_.Kill();
        // The bar is deactivated only after the 0.25 s shrink finishes; a reload that starts
        // before then kills this sequence, so the bar stays visible.
        AE.Play(
            AE.Sequence(
                reloadingBar.AEScaleY(0f, 0.25f).SetEasing(Easings.BackIn),
                AE.Script(() => { reloadingBar.gameObject.SetActive(false); })
            ),
            actionInstance_
        );
    }

    void Update()
    {
        UpdateReloading();
    }

    void UpdateReloading()
    {
        // Progress stops updating once the end event fires, leaving X at its last value while Y
        // shrinks.
        if (!isReloading_)
            return;

        var progress = heroShooter_.ReloadingProgress;
        _SetReloadingProgress(progress);
    }

    void _SetReloadingProgress(float progress)
    {
        var scale = reloadingBar.localScale;
        scale.x = progress;
        reloadingBar.localScale = scale;
    }
}
