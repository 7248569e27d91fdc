/*
 * Tests of the behaviour-tree animation tasks and of the animator. The constructor resets the
 * engine loop, and xUnit builds one instance per test, so every test starts fresh. Most tests
 * build an enemy with Enemy, give it a tree of tasks and step the loop. They read progress from
 * the root's layer, which changes only when the tree reaches a SetLayerRecursively task. The last
 * test calls the animator directly to check that entering a state runs that state's behaviours.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BehaviorTasks.Conditionals;
using UnityEngine;
using Xunit;

public class AnimatorTests
{
    public AnimatorTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// The layer is passed as a mask with only that layer's bit set, e.g. layer 8 gives 1 &lt;&lt;
    /// 8 = 256. The tests then read the plain number back from the enemy's layer as a marker of how
    /// far the tree has run.
    /// </summary>
    static SetLayerRecursively SetLayer(int layer)
    {
        return new SetLayerRecursively { layer = (LayerMask)(1 << layer) };
    }

    // An enemy as its prefab holds it: the tree on the root, the animator on its model, with the controller's
    // states: Idle (looping, 1 s), Attack (0.5 s, sending "Shoot" at 0.4 to SendEvent), Run, and Aim on layer 1.
    static Animator Enemy(Task root)
    {
        var controller = new RuntimeAnimatorController();
        controller.states.Add(new AnimatorState { name = "Idle", loop = true });
        controller.states.Add(new AnimatorState { name = "Attack", length = 0.5f });
        controller.states[1].events.Add(new AnimatorStateEvent { normalizedTime = 0.4f, functionName = "SendEvent", stringParameter = "Shoot" });
        controller.states.Add(new AnimatorState { name = "Run", loop = true });
        controller.states.Add(new AnimatorState { name = "Aim", layer = 1 });
        var enemy = new GameObject("Enemy");
        var animator = new GameObject("Model").AddComponent<Animator>();
        animator.transform.SetParent(enemy.transform);
        animator.runtimeAnimatorController = controller;
        enemy.AddComponent<BehaviorTree>().ExternalBehavior = SceneObjects.Tree(root);
        return animator;
    }

    [Fact]
    public void PlayAnimatorRunsItsCallbackAtTheEventAndEndsWithTheState()
    {
        var shoot = SetLayer(8);
        // Given the same string, "Shoot", that the Attack state's event at 0.4 sends.
        shoot.FriendlyName = "Shoot";
        var animator = Enemy(new Sequence { children = {
            new PlayAnimator { stateName = "Attack", eventCallbacks = new Action[] { shoot } },
            SetLayer(9) } });
        var enemy = animator.transform.parent.gameObject;

        // The event at 0.4 of Attack's 0.5 s comes 0.2 s in: it has not fired after 9 steps but
        // has by 12. The layer is still 8 at 22 steps while the state plays. SetLayer(9) has run
        // by step 30, once the 0.5 s are over and PlayAnimator has ended.
        EngineLoop.Step(9);
        Assert.Equal(0, enemy.layer);
        EngineLoop.Step(3);
        Assert.Equal(8, enemy.layer);
        EngineLoop.Step(10);
        Assert.Equal(8, enemy.layer);
        EngineLoop.Step(8);
        Assert.Equal(9, enemy.layer);
    }

    [Fact]
    public void CheckAnimatorCountsTheStateBeingFadedInto()
    {
        var animator = Enemy(new Sequence { children = {
            new PlayAnimator { stateName = "Run", fadeDuration = 0.5f, waiting = false },
            new CheckAnimator { checkPairs = new List<CheckAnimator.ValuePair> { new CheckAnimator.ValuePair { stateName = "Run", checkValue = true } } },
            SetLayer(8) } });

        // One step in, the 0.5 s fade has only begun, so the current state is still Idle; yet the
        // check for Run has already passed and the sequence has reached SetLayer(8).
        EngineLoop.Step();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.Equal(8, animator.transform.parent.gameObject.layer);
    }

    [Fact]
    public void LayerWeightFadesInBeforeTheCheckPasses()
    {
        var animator = Enemy(new Sequence { children = {
            new ChangeAnimatorLayerWeight { layerIndex = 1, weight = 1f, duration = 0.1f },
            new CheckAnimatorLayerWeight { layer = 1, checkValue = 1f },
            SetLayer(8) } });
        var enemy = animator.transform.parent.gameObject;

        // Three steps into the 0.1 s fade the weight is only part way, so the check for 1 has not
        // passed; by seven steps the weight is 1 and the sequence has gone on.
        EngineLoop.Step(3);
        Assert.InRange(animator.GetLayerWeight(1), 0.1f, 0.9f);
        Assert.Equal(0, enemy.layer);
        EngineLoop.Step(4);
        Assert.Equal(1f, animator.GetLayerWeight(1));
        Assert.Equal(8, enemy.layer);
    }

    [Fact]
    public void EnteringAStateDrawsItsRandomFloat()
    {
        var random = ScriptableObject.CreateInstance<SetRandomToAnimator>();
        random.variableName = "Pattern";
        random.min = 1f;
        random.max = 3f;
        var animator = Enemy(new Sequence());
        // The behaviour goes on Attack, which is states[1]; nothing has entered Attack yet, so the
        // float is still 0.
        animator.runtimeAnimatorController.states[1].behaviours.Add(random);
        Assert.Equal(0f, animator.GetFloat("Pattern"));

        // A cross-fade enters the state when the transition begins.
        animator.CrossFade("Attack", 0.25f, 0);
        var first = animator.GetFloat("Pattern");
        Assert.InRange(first, 1f, 3f);

        // Leaving Attack and entering it again draws anew; NotEqual expects the second draw from
        // 1..3 to differ from the first.
        animator.Play("Idle");
        animator.Play("Attack");
        Assert.InRange(animator.GetFloat("Pattern"), 1f, 3f);
        Assert.NotEqual(first, animator.GetFloat("Pattern"));
    }
}
