/*
 * Builds enemies that carry a cooldown timer named attack, an hp stat and a behavior tree, steps
 * the engine loop and reads each object's layer, set by the trees' SetLayerRecursively tasks, to
 * tell which branch ran. The tests check that copies of one prefab keep separate trees, timers and
 * stats, that a re-enabled tree starts over at its root, and that events sent from a child's
 * animator helper reach callbacks registered on the parent's tree.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BehaviorTasks.Conditionals;
using UnityEngine;
using Xunit;

public class BehaviorTasksTests
{
    public BehaviorTasksTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// The mask holds only the bit for the given layer index, so SetLayer(8) gives 1 &lt;&lt; 8 =
    /// 256.
    /// </summary>
    static SetLayerRecursively SetLayer(int layer)
    {
        return new SetLayerRecursively { layer = (LayerMask)(1 << layer) };
    }

    /// <summary>
    /// As the tests below show, a tree reaching this check waits there while the attack timer runs
    /// and goes on once it is over.
    /// </summary>
    static CheckCooltime AttackReady()
    {
        return new CheckCooltime { name = "attack", checkValue = false, waiting = true };
    }

    // An enemy object as its prefab holds it: an attack timer, a health stat and a tree.
    static GameObject Enemy(Task root)
    {
        var go = new GameObject("Enemy");
        var timer = new GameObject("AttackTimer").AddComponent<CoolTimer>();
        timer.name = "attack";
        timer.cooltime = 0.1f;
        timer.transform.SetParent(go.transform);
        var hp = go.AddComponent<StatPoint>();
        hp.name = "hp";
        go.AddComponent<BehaviorTree>().ExternalBehavior = SceneObjects.Tree(root);
        return go;
    }

    [Fact]
    public void EnemiesFromOnePrefabEachRunTheirOwnTree()
    {
        // Dead (hp at its minimum, read into a variable both tasks share; -1 until read) → layer 9; else when
        // the attack timer is over → layer 8.
        SharedFloat min = -1f;
        var prefab = Enemy(new Selector { children = {
            new Sequence { children = {
                new SetByStatPoint { statName = "hp", variable = SetByStatPoint.VariableType.MIN_POINT, dstVariable = min },
                new CheckStatPoint { statName = "hp", variable = CheckStatPoint.VariableType.POINT, checkValue = min },
                SetLayer(9) } },
            new Sequence { children = { AttackReady(), SetLayer(8) } } } });
        // Kept inactive so the prefab's own tree never ticks and only the two copies run.
        prefab.SetActive(false);
        var a = Object.Instantiate(prefab);
        var b = Object.Instantiate(prefab);
        a.SetActive(true);
        b.SetActive(true);
        // Only a's timer runs, so after one step a is waiting at the timer check and stays on
        // layer 0, while b has already taken the attack branch.
        a.GetComponentInChildren<CoolTimer>().StartCoolTime(0f);

        EngineLoop.Step();
        Assert.Equal(0, a.layer);
        Assert.Equal(8, b.layer);
        // Ten more steps outlast the 0.1 s cooltime, so a reaches layer 8 as well.
        EngineLoop.Step(10);
        Assert.Equal(8, a.layer);

        // Hp at its minimum makes the first branch succeed for a alone, and b stays on layer 8, so
        // the copies share no stat.
        a.GetComponent<StatPoint>().Point = 0f;
        EngineLoop.Step();
        Assert.Equal(9, a.layer);
        Assert.Equal(8, b.layer);
    }

    [Fact]
    public void DisabledTreeStopsAndStartsAgainFromItsRoot()
    {
        var enemy = Enemy(new Sequence { children = { SetLayer(8), AttackReady() } });
        enemy.GetComponentInChildren<CoolTimer>().StartCoolTime(0f);
        EngineLoop.Step();
        Assert.Equal(8, enemy.layer);

        // While the timer runs the tree waits at the timer check and does not set the layer again.
        enemy.layer = 0;
        EngineLoop.Step();
        Assert.Equal(0, enemy.layer);

        var tree = enemy.GetComponent<BehaviorTree>();
        // Toggling the component restarts the tree, so the next step runs the sequence's first
        // child again.
        tree.enabled = false;
        tree.enabled = true;
        EngineLoop.Step();
        Assert.Equal(8, enemy.layer);
    }

    [Fact]
    public void AnimationEventReachesTheTreeAbove()
    {
        var enemy = Enemy(new Sequence());
        var model = new GameObject("Model");
        model.transform.SetParent(enemy.transform);
        var helper = model.AddComponent<BehaviorAnimatorHelper>();
        int hits = 0;
        System.Action onHit = () => ++hits;
        var tree = enemy.GetComponent<BehaviorTree>();
        tree.RegisterEvent("Hit", onHit);

        // The helper sits on a child object, so the event has to reach the parent's tree, and a
        // name with no registered callback counts nothing.
        helper.SendEvent("Hit");
        helper.SendEvent("Other");
        Assert.Equal(1, hits);
        tree.UnregisterEvent("Hit", onHit);
        helper.SendEvent("Hit");
        Assert.Equal(1, hits);
    }
}
