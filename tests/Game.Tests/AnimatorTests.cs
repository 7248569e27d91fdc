using UnityEngine;
using Xunit;

public class AnimatorTests
{
    public AnimatorTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void EnteringAStateDrawsItsRandomFloat()
    {
        var random = ScriptableObject.CreateInstance<SetRandomToAnimator>();
        random.variableName = "Pattern";
        random.min = 1f;
        random.max = 3f;
        var controller = new RuntimeAnimatorController();
        controller.states.Add(new AnimatorState { name = "Idle", loop = true });
        controller.states.Add(new AnimatorState { name = "Attack" });
        controller.states[1].behaviours.Add(random);
        var animator = new GameObject("Enemy").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        Assert.Equal(0f, animator.GetFloat("Pattern"));

        // A cross-fade enters the state when the transition begins.
        animator.CrossFade("Attack", 0.25f, 0);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        var first = animator.GetFloat("Pattern");
        Assert.InRange(first, 1f, 3f);

        animator.Play("Idle");
        animator.Play("Attack");
        Assert.InRange(animator.GetFloat("Pattern"), 1f, 3f);
        Assert.NotEqual(first, animator.GetFloat("Pattern"));
    }
}
