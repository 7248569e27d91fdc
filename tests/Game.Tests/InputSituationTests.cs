/*
 * Checks InputSituation's change flags. A value set during a frame reads as changed until the next
 * step, writing an equal value raises no flag, and Reset puts values back to their defaults
 * without flagging them.
 */
using UnityEngine;
using Xunit;

public class InputSituationTests
{
    public InputSituationTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void InputChangesAreFlaggedForTheFrameTheyHappenIn()
    {
        var input = new GameObject("Hero").AddComponent<InputSituation>();
        // A first frame ensures the following writes belong to a fresh frame.
        EngineLoop.Step();
        input.fire.Value = true;
        input.moveDirection.Value = new Vector2(1f, 0f);
        Assert.True(input.fire.IsChanged());
        Assert.True(input.moveDirection.IsChanged());
        Assert.False(input.roll.IsChanged());

        EngineLoop.Step();
        Assert.False(input.fire.IsChanged());
        Assert.True(input.fire.Value);
        input.fire.Value = true;
        Assert.False(input.fire.IsChanged());

        input.Reset();
        Assert.False(input.fire.Value);
        Assert.Equal(Vector2.zero, input.moveDirection.Value);
        Assert.False(input.fire.IsChanged());
    }
}
