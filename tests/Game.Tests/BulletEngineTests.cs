/*
 * Runs the bullet engine against a minimal sequencer that records every bullet it creates, then
 * checks those bullets' directions and speeds or the values in a task context. The tests cover
 * scoped variables, counted and endless repeats, direction modes, an arithmetic variable script, a
 * speed tween and the white bird pattern. Each test starts from a reset engine loop and a new
 * sequencer object.
 */
using System.Collections.Generic;
using System.Linq;
using ActionEngine;
using BulletEngine;
using UnityEngine;
using Xunit;

public class BulletEngineTests
{
    // The smallest sequencer the engine needs: bullets are StationaryBullets kept in a list.
    sealed class TestSequencer : BulletSequencerBase
    {
        public readonly IBullet emitter = new StationaryBullet(Vector3.zero);
        public readonly List<IBullet> bullets = new List<IBullet>();
        public Vector2 player;

        public override Vector2 GetPlayerPosition() => player;
        public override IBullet GetEmitter(string emitterName) => emitter;
        public override void RemoveBullet(IBullet bullet) => bullets.Remove(bullet);
        /// <summary>
        /// The requested direction is stored on a StationaryBullet and the bullet is appended, so
        /// the list keeps firing order for Directions, and every emitter name maps to the one
        /// emitter at the origin.
        /// </summary>
        public override IBullet CreateBullet(string bulletType, Vector3 position3D, float direction)
        {
            IBullet bullet = new StationaryBullet(position3D);
            bullet.Direction = direction;
            bullets.Add(bullet);
            return bullet;
        }
    }

    readonly TestSequencer sequencer_;

    public BulletEngineTests()
    {
        EngineLoop.Reset();
        sequencer_ = new GameObject("Sequencer").AddComponent<TestSequencer>();
    }

    float[] Directions() => sequencer_.bullets.Select(b => b.Direction).ToArray();

    [Fact]
    public void VariablesAreFoundInTheInnermostScopeAndCopiedIntoSubcontexts()
    {
        var context = new TaskContext(null, sequencer_.emitter, sequencer_);
        context.CreateVariable("a", 1);
        context.PushVariableMap();
        context.CreateVariable("a", 2);
        // SetVariable writes the innermost scope that holds the name, so the inner a becomes 3 and
        // the outer a keeps 1.
        Assert.True(context.SetVariable("a", 3));
        Assert.Equal(3, context.GetVariable("a"));
        var child = context.CreateSubcontext(new StationaryBullet(Vector3.zero));
        context.PopVariableMap();
        Assert.Equal(1, context.GetVariable("a"));
        // The child still reads 3 after the pop, so it holds its own copy of the variables rather
        // than the popped map.
        Assert.Equal(3, child.GetVariable("a"));
        // A name in no scope cannot be set and reads back as NaN.
        Assert.False(context.SetVariable("b", 1));
        Assert.True(float.IsNaN(context.GetVariable("b")));
        sequencer_.emitter.Speed = 7;
        Assert.Equal(7, ((NumericValue)"self.Speed").GetValue(context));
    }

    [Fact]
    public void NamedRepeatCountsItsPassesAndRestartsAParallelEachTime()
    {
        sequencer_.Play(new RepeatTask("r", new ParallelTask(
            new BulletTask(DirectionType.RELATIVE, "r.index").SetSpeed("r.count"),
            new WaitTask(0.1f)), 3));
        EngineLoop.Step(20);
        // Each pass fires one bullet at r.index, giving 0, 1 and 2 from the emitter's direction of
        // 0, with speed r.count, which is 3 on every pass.
        Assert.Equal(new float[] { 0, 1, 2 }, Directions());
        Assert.All(sequencer_.bullets, b => Assert.Equal(3, b.Speed));
    }

    [Fact]
    public void RepeatWithoutCountRunsForever()
    {
        sequencer_.Play(new RepeatTask(new SequenceTask(new WaitTask(0.1f), new BulletTask()), null));
        EngineLoop.Step(100);
        int fired = sequencer_.bullets.Count;
        EngineLoop.Step(100);
        // Both bounds require at least 10 bullets in each 100-step half, so the repeat neither
        // stopped nor stalled.
        Assert.InRange(fired, 10, sequencer_.bullets.Count - 10);
    }

    [Fact]
    public void DirectionsAreRelativeToTheEmitterTheLastShotOrThePlayer()
    {
        sequencer_.emitter.Direction = 90;
        sequencer_.player = new Vector2(0, -5);
        sequencer_.Play(new SequenceTask(
            new BulletTask(DirectionType.SEQUENCE, 5),
            new BulletTask(DirectionType.RELATIVE, 10),
            new BulletTask(DirectionType.SEQUENCE, 15),
            new BulletTask(DirectionType.PLAYER, 5)));
        // SEQUENCE with no earlier shot starts from the emitter, 90 + 5 = 95; RELATIVE ignores the
        // last shot, 90 + 10 = 100; SEQUENCE then adds to that shot, 100 + 15 = 115; PLAYER aims
        // from the origin at (0, -5), which is -90, plus 5 = -85.
        Assert.Equal(new float[] { 95, 100, 115, -85 }, Directions());
    }

    [Fact]
    public void VariableScriptReachesItsValue()
    {
        sequencer_.Play(new SequenceTask(
            new CreateVariableTask("x", null),
            new TrigonometricTask("x", TrigonometricTask.OperatorType.COS, 120),
            new OperatorTask("x", OperatorTask.OpType.MUL, "x", 10),
            new AbsTask("x", "x"),
            new OperatorTask("x", OperatorTask.OpType.ADD, "x", 10),
            new IfTask(IfTask.OpType.GREATER, "x", 14, new BulletTask(DirectionType.RELATIVE, "x"), new BulletTask())));
        // cos 120 = -0.5, times 10 = -5, absolute value 5, plus 10 = 15, and since 15 > 14 only
        // the first branch fires, one bullet at 15 from the emitter's 0.
        Assert.Equal(15, Directions().Single(), 4);
    }

    [Fact]
    public void ChangeSpeedTweensToItsEndValue()
    {
        sequencer_.Play(new BulletTask().SetSubTask(new ChangeSpeedTask(4, 0.5f, Easings.QuadIn)));
        var bullet = sequencer_.bullets.Single();
        EngineLoop.Step(13);
        Assert.InRange(bullet.Speed, 1.5f, 2f);
        EngineLoop.Step(13);
        // Twenty-six steps in all outlast the 0.5 s tween, so the speed sits exactly on its end
        // value.
        Assert.Equal(4, bullet.Speed);
    }

    [Fact]
    public void WhiteBirdFiresEightBulletsRoundTheCircle()
    {
        sequencer_.Play(new WhiteBirdBulletPattern().CreateTask());
        // All eight bullets exist as soon as Play returns, with no step taken, spaced 360 / 8 = 45
        // degrees apart.
        Assert.Equal(new float[] { 45, 90, 135, 180, 225, 270, 315, 360 }, Directions());
    }
}
