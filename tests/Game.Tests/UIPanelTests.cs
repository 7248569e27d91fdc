/*
 * Checks that Hide slides a TopStatus panel's anchored position by hideDelta across frames, and
 * that an untweened Hide snaps it hidden and stops an ongoing Show slide.
 */
using UnityEngine;
using Xunit;

public class UIPanelTests
{
    public UIPanelTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void PanelSlidesOutByHideDeltaAndAnUntweenedShowStopsTheSlide()
    {
        var go = new GameObject("TopStatus", typeof(RectTransform));
        var rect = go.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0f, 10f);
        var panel = go.AddComponent<TopStatus>();
        panel.hideDelta = new Vector2(0f, 100f);

        panel.Hide();
        EngineLoop.Step();
        // One frame in, the slide is partway between 10 and 10 + 100.
        Assert.InRange(rect.anchoredPosition.y, 10.1f, 109.9f);
        EngineLoop.Step(30);
        Assert.Equal(new Vector2(0f, 110f), rect.anchoredPosition);

        panel.Show();
        EngineLoop.Step(5);
        panel.Hide(tween: false);
        Assert.Equal(new Vector2(0f, 110f), rect.anchoredPosition);
        // Later frames leave it hidden, so the Show slide has stopped.
        EngineLoop.Step(30);
        Assert.Equal(new Vector2(0f, 110f), rect.anchoredPosition);
    }
}
