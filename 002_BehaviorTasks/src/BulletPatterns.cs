/*
 * Bullet patterns built as trees of engine tasks. Each class overrides CreateTask to return a root
 * task that combines bullet spawns, waits, sequences, parallels and repeats. Per-bullet subtasks
 * steer each spawned bullet over its life. Repeat counts multiplied by direction steps produce the
 * ring shapes, and a named repeat exposes a loop index, read as "r.index", which later tasks use
 * in arithmetic on named variables. Each call builds new task objects.
 */
using UnityEngine;
using ActionEngine;
using BulletEngine;

/// <summary>
/// Base for all patterns; subclasses only supply the task tree.
/// </summary>
public abstract class BulletPatternBase
{
    /// <summary>
    /// Builds the root task for one firing of the pattern, returning a new tree on each call.
    /// </summary>
    public abstract Task    CreateTask();
}

public sealed class DarkMagician_BulletPattern_Circle_Make : BulletPatternBase
{
    /// <summary>
    /// Twelve bullets start at the emitter with zero speed and orbit around it. Each takes its own
    /// angle from the repeat index, swells out, speeds up its orbit, pulses its radius, then
    /// collapses back and vanishes.
    /// </summary>
    public override Task CreateTask()
    {
        // Orbit radii in order of use: start at 0, out to 2.0, overshoot to 2.5, settle at 1.8,
        // flare to 2.8, then back to 0. Orbit speed rises from 0 to 300.
        var num            = 12;
        var orbRadiusFrom        = 0.0f;
        var orbRadiusTmp        = 2.0f;
        var orbRadiusCircle        = 1.8f;
        var orbRadiusTmp2        = 2.5f;
        var orbRadiusTo        = 2.8f;
        var orbSpeedFrom        = 0.0f;
        var orbSpeedTo            = 300.0f;
        var easingRadiusHead    = Easings.QuadOut;
        var easingRadiusTail    = Easings.QuadIn;
        var easingCirlce_From    = Easings.QuadIn;
        var easingSpeed_To        = Easings.QuadIn;
    
        // Stage lengths passed as the time arguments below: 0.5 going out, then a parallel stage
        // in which the radius sequence takes 0.75 + 0.75 = 1.5 alongside the 1.5 speed change,
        // then 0.5 and 0.25 to finish.
        var time0_25            = 0.25f;
        var time0_5                = 0.5f;
        var time0_75            = 0.75f;
        var time1_5                = 1.5f;
        var size1_5                = 1.5f;
        
        // The outer repeat is named "r" so each spawned bullet's subtask can read r.index. With
        // 360/12 = 30, index 0 sits at 0, index 3 at 90 and index 11 at 330, spacing the twelve
        // evenly around the circle.
        return new RepeatTask("r", new SequenceTask(
            new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                .SetSpeed(0.0f)
                .SetSubTask(new SequenceTask(
            // calc params
                new CreateVariableTask("angle", null),
                new OperatorTask("angle", OperatorTask.OpType.MUL, "r.index", 360.0f/num),
            // start orbit
                new BulletEngine.ChangeOrbitalAngleTask("angle", null),
                new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusFrom, null),
                new BulletEngine.ChangeOrbitalSpeedTask(orbSpeedFrom, null),
                new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusTmp, time0_5, easingRadiusHead),
                new ParallelTask(
                    new BulletEngine.ChangeOrbitalSpeedTask(orbSpeedTo, time1_5, easingSpeed_To),
                    new SequenceTask(
                        new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusTmp2, time0_75, easingRadiusTail),
                        new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusCircle, time0_75, easingCirlce_From)
                    ),
                    new BulletEngine.ChangeSizeTask(size1_5, size1_5)
                ),
                new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusTo, time0_5, easingCirlce_From),
                new BulletEngine.ChangeOrbitalDistanceTask(orbRadiusFrom, time0_25, easingCirlce_From),
                new BulletEngine.VanishTask()
            ))),
            null
            ).SetRepeat(12);
    }
}

public sealed class DarkMagician_BulletPattern_Circle_Shoot : BulletPatternBase
{
    public override Task CreateTask()
    {
        // Fires 24 bullets, advancing the direction 15 degrees per shot. Since 24 × 15 = 360, one
        // call makes a full ring at speed 1.5 and size 1.5.
        return new RepeatTask(
                new BulletEngine.BulletTask(DirectionType.SEQUENCE, 15.0f)
                    .SetSpeed(1.5f).SetSize(1.5f),
                null
            ).SetRepeat(24);
    }
}

public sealed class DefaultBulletPattern : BulletPatternBase
{
    public override Task CreateTask()
    {
        // A single bullet in the emitter's relative direction, with no other settings.
        return new BulletEngine.BulletTask(DirectionType.RELATIVE, null);
    }
}

public sealed class WhiteBirdBulletPattern : BulletPatternBase
{
    public override Task CreateTask()
    {
        // Eight shots stepping 45 degrees each cover 8 × 45 = 360. This uses the repeat
        // constructor that takes the count directly instead of SetRepeat.
        var baseTask = new BulletEngine.BulletTask(DirectionType.SEQUENCE, 45.0f);
        return new BulletEngine.RepeatTask(baseTask, 8);
    }
}


public sealed class GiantMushroom_BulletPattern_BigCircle : BulletPatternBase
{
    public override Task CreateTask()
    {
        // This scatter task is built once and used twice below: as the carrier's subtask after its
        // wait, and as the task passed to SetAllCollisionTasks. Each of the 40 bullets picks a
        // random radius in 0–10 and a random angle in 0–360. It then eases over 0.5 to
        // self.Position plus radius times (cos, sin); for example, radius 4 with cosTheta 0.5
        // gives pos.x = self x + 2. After that it drifts through five random speed and heading
        // changes, with 0.5–1.0 waits between them, before vanishing.
        var subTask = new RepeatTask(
                            new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                            .SetSpeed(0.01f)
                            .SetSubTask(new SequenceTask(
                                new CreateVariableTask("pos.x", null),
                                new CreateVariableTask("pos.y", null),
                                new CreateVariableTask("radius", null),
                                new CreateVariableTask("theta", null),
                                new CreateVariableTask("cosTheta", null),
                                new CreateVariableTask("sinTheta", null),
     
                                new CreateVariableTask("speed", null),
                                new CreateVariableTask("dir", null),
                                new CreateVariableTask("wait", null),
     
                                new SetVariableByRandomTask("radius", 0.0f, 10.0f),
                                new SetVariableByRandomTask("theta", 0.0f, 360.0f),
                                new TrigonometricTask("cosTheta", TrigonometricTask.OperatorType.COS, "theta"),
                                new TrigonometricTask("sinTheta", TrigonometricTask.OperatorType.SIN, "theta"),
                                new OperatorTask("pos.x", OperatorTask.OpType.MUL, "radius", "cosTheta"),
                                new OperatorTask("pos.y", OperatorTask.OpType.MUL, "radius", "sinTheta"),
                                new OperatorTask("pos.x", OperatorTask.OpType.ADD, "pos.x", "self.Position.x"),
                                new OperatorTask("pos.y", OperatorTask.OpType.ADD, "pos.y", "self.Position.y"),
                                new BulletEngine.ChangePositionTask("pos", 0.5f, Easings.QuadOut),
     
                                new RepeatTask(
                                    new SequenceTask(
                                        new SetVariableByRandomTask("speed", 0.01f, 0.05f),
                                        new BulletEngine.ChangeSpeedTask("speed", 0.2f),
                                        new SetVariableByRandomTask("dir", -90.0f, 90.0f),
                                        new BulletEngine.ChangeDirectionTask(DirectionType.RELATIVE, "dir", 0.2f),
                                        new SetVariableByRandomTask("wait", 0.5f, 1.0f),
                                        new BulletEngine.WaitTask("wait")
                                    ), null).SetRepeat(5),
                                new BulletEngine.VanishTask()
                                )
                            )
                            ,
                            null
                          ).SetRepeat(40);
            

        // A slow, size 3 carrier flies for 1.5, releases the 40-bullet scatter and vanishes. Any
        // collision triggers the same scatter.
        return new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                    .SetSpeed(0.75f)
                    .SetSize(3.0f)
                    .SetSubTask(new SequenceTask(
                            new WaitTask(1.5f),
                            subTask,
                            new BulletEngine.VanishTask()
                            )
                        )
                    .SetAllCollisionTasks(subTask);
    }
}

public sealed class PhantomArmor_BulletPattern_WallCircle : BulletPatternBase
{
    /// <summary>
    /// Three steps run in order. First, a big invincible bullet changes its speed to 4.0 after 0.1
    /// and bursts into 16 × 22.5 = 360 degrees of bullets when it hits a wall. Second, the
    /// direction turns by -45. Third, a fan of 17 small bullets is fired 5 degrees apart.
    /// </summary>
    public override Task CreateTask()
    {
        // In the fan, each bullet's speed after 0.1 is v = 3.6 − 0.3 × |r.index − 8|. Index 8 in
        // the middle reaches 3.6, index 4 gets 2.4, and the ends at 0 and 16 get 1.2, so the
        // middle bullets run ahead of the edges.
        return new SequenceTask(
            // 大弾発射
            new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                .SetSize(4.0f)
                .SetInvincible(true)
                .SetSpeed(2.0f)
                .SetWallCollisionTask(
                    new BulletEngine.RepeatTask(
                        new BulletEngine.BulletTask(DirectionType.SEQUENCE, 22.5f),
                        null).SetRepeat(16)
                )
                .SetSubTask(new BulletEngine.SequenceTask(
                    new BulletEngine.WaitTask(0.1f),
                    new BulletEngine.ChangeSpeedTask(4.0f, 1.0f)
                    )
                ),
    
            // 少し回転
            new BulletEngine.ChangeDirectionTask(DirectionType.RELATIVE, -45.0f),
        
            // 小弾発射
            new BulletEngine.RepeatTask("r",
                new BulletEngine.BulletTask(DirectionType.SEQUENCE, 5.0f)
                    .SetSize(1.5f).SetSpeed(2.0f)
                    .SetSubTask(new SequenceTask(
                        new BulletEngine.WaitTask(0.1f),
                        new CreateVariableTask("dt_idx", null),
                        new OperatorTask("dt_idx", OperatorTask.OpType.SUB, "r.index", 8),
                        new AbsTask("dt_idx", "dt_idx"),
                        new CreateVariableTask("v", null),
                        new OperatorTask("v", OperatorTask.OpType.MUL, "dt_idx", 0.3f),
                        new OperatorTask("v", OperatorTask.OpType.SUB, 3.6f, "v"),
                        new BulletEngine.ChangeSpeedTask("v", 1.0f)
                        )
                    ),
                null
        ).SetRepeat(17));
    }
}


public sealed class SkeletonKing_BulletPattern_BigCircle : BulletPatternBase
{
    public override Task CreateTask()
    {
        // Seven rings of 24 bullets, 15 degrees apart, with 0.2 between rings. Before each ring
        // the start direction turns 4 degrees further, so successive rings are staggered rather
        // than stacked.
        var task =     new BulletEngine.SequenceTask(
            new BulletEngine.RepeatTask(
                new BulletEngine.SequenceTask(
                    new BulletEngine.ChangeDirectionTask(DirectionType.SEQUENCE, 4.0f),
                    new BulletEngine.RepeatTask(
                        new BulletEngine.BulletTask(DirectionType.SEQUENCE, 15)
                        .SetSize(1.5f).SetSpeed(1.5f),
                        null
                    ).SetRepeat(24),
                    new BulletEngine.WaitTask(0.2f)       
                ),
                null
            ).SetRepeat(7)
        );

        return task;
    }
}

public sealed class SkeletonKing_BulletPattern_BigOrb : BulletPatternBase
{
    public override Task CreateTask()
    {
        // A size 5 invincible orb moves at 2.0. After each 0.2 wait it drops two size 1.25 bullets
        // at +90 and -90 relative to its heading; these ease their speed to 0.25 with time
        // argument 3.0 and then vanish. On hitting a wall, the orb releases five full rings of 24
        // × 15 = 360 degrees, 0.2 apart.
        var task =     new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                    .SetSize(5.0f).SetSpeed(2.0f).SetInvincible(true)
                    .SetSubTask(
                        new BulletEngine.RepeatTask(
                            new BulletEngine.SequenceTask(
                                new BulletEngine.WaitTask(0.2f),
                                new BulletEngine.BulletTask(DirectionType.RELATIVE, 90)
                                    .SetSize(1.25f)
                                    .SetSubTask(new BulletEngine.SequenceTask(
                                        new BulletEngine.ChangeSpeedTask(0.25f, 3.0f, Easings.QuadOut),
                                        new BulletEngine.VanishTask()
                                        )
                                    ),
                                new BulletEngine.BulletTask(DirectionType.RELATIVE, -90)
                                    .SetSize(1.25f)
                                    .SetSubTask(new BulletEngine.SequenceTask(
                                        new BulletEngine.ChangeSpeedTask(0.25f, 3.0f, Easings.QuadOut),
                                        new BulletEngine.VanishTask()
                                        )
                                    )
                            ),
                            null
                        )
                )
                .SetWallCollisionTask(
                    new BulletEngine.RepeatTask(
                        new BulletEngine.SequenceTask(
                            new BulletEngine.RepeatTask(
                                new BulletEngine.BulletTask(DirectionType.SEQUENCE, 15)
                                .SetSize(1.5f).SetSpeed(1.25f),
                                null
                            ).SetRepeat(24),
                            new BulletEngine.WaitTask(0.2f)       
                        ),
                        null
                    ).SetRepeat(5)
                )
                ;

        return task;
    }
}

public sealed class SkeletonKing_BulletPattern_Circle : BulletPatternBase
{
    public override Task CreateTask()
    {
        // 24 shots at 15-degree steps: one full ring at default speed and size.
        var task = new BulletEngine.RepeatTask(
            new BulletEngine.BulletTask(DirectionType.SEQUENCE, 15), null)
        .SetRepeat(24);
    
        return task;
    }
}

public sealed class SkeletonKing_BulletPattern_Homing : BulletPatternBase
{
    public override Task CreateTask()
    {
        // The bullet is tagged with this type name, and its subtask runs homing with arguments 0.0
        // and 3.0.
        var classificationName    = "HomingBullet";
        var task = new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
            .SetSize(2.0f)
            .SetBulletType(classificationName)
            .SetSubTask(
                new BulletEngine.SequenceTask(
                    new BulletEngine.HomingTask(0.0f, 3.0f)
                )
            );
    
        return task;
    }
}

public sealed class SkeletonKing_BulletPattern_Orb : BulletPatternBase
{
    public override Task CreateTask()
    {
        // A size 3 invincible bullet with a bounce setting of 1. After each 0.4 wait it fires two
        // bullets at ±110 degrees from its heading, which angles them backward on both sides.
        var task =     new BulletEngine.BulletTask(DirectionType.RELATIVE, null)
                    .SetSize(3.0f).SetBounce(1).SetInvincible(true)
                    .SetSubTask(
                        new BulletEngine.RepeatTask(
                            new BulletEngine.SequenceTask(
                                new BulletEngine.WaitTask(0.4f),
                                new BulletEngine.BulletTask(DirectionType.RELATIVE, 110),
                                new BulletEngine.BulletTask(DirectionType.RELATIVE, -110)
                            ),
                            null
                        )
                );

        return task;
    }
}

public sealed class TestBulletPattern : BulletPatternBase
{
    public override Task CreateTask()
    {
        // Aimed at the player. After 0.15 the bullet spawns one child 15 degrees on in sequence.
        // That child waits 0.5, runs homing and a speed change to 1.0 in parallel, flies 1.5 more
        // and vanishes.
        return
            new BulletEngine.BulletTask(DirectionType.PLAYER, null)
            .SetSubTask(new BulletEngine.SequenceTask(
                new BulletEngine.WaitTask(0.15f),
                new BulletEngine.BulletTask(DirectionType.SEQUENCE, 15.0f).SetSubTask(
                    new BulletEngine.SequenceTask(
                        new BulletEngine.WaitTask(0.5f),
                        new BulletEngine.ParallelTask(new BulletEngine.HomingTask(0.0f, 0.5f),
                            new BulletEngine.ChangeSpeedTask(1.0f, 0.15f)),
                        new BulletEngine.WaitTask(1.5f),
                        new BulletEngine.VanishTask()
                        )
                    )
                    
                )
            );
    }
}

public sealed class TestBulletPattern2 : BulletPatternBase
{
    public override Task CreateTask()
    {
        // Starts stationary and aimed at the player. It changes position to (0, 5) with time
        // argument 1.0 while growing to size 2, then takes speed 1.0. After 0.1 + 0.05 it spawns a
        // bullet 30 degrees on at speed 1.5; that bullet homes after 1.5, lives 2.5 more and
        // vanishes. The parent vanishes right after spawning it.
        return
            new BulletEngine.BulletTask(DirectionType.PLAYER, null)
                .SetSpeed(0.0f)
                .SetSubTask(new SequenceTask(
                    new ParallelTask(
                        new BulletEngine.ChangePositionTask(new Vector2(0.0f, 5.0f), 1.0f),
                        new BulletEngine.ChangeSizeTask(2.0f, 0.5f)
                    ),
                    new BulletEngine.ChangeSpeedTask(1.0f), 
                    new BulletEngine.WaitTask(0.1f),
                    new SequenceTask(
                        new BulletEngine.WaitTask(0.05f),
                        new BulletEngine.BulletTask(DirectionType.SEQUENCE, 30.0f).SetSpeed(1.5f).SetSubTask(
                            new BulletEngine.SequenceTask(
                                new BulletEngine.WaitTask(1.5f),
                                new BulletEngine.HomingTask(0.0f, 0.5f),
                                new BulletEngine.WaitTask(2.5f),
                                new BulletEngine.VanishTask()
                                )
                            )
                            
                        ),
                    new BulletEngine.VanishTask()
                    )
                )
            ;
    }
}
