// Replacement for the missing ActionEngine tween library: actions (tweens, shakes, delays, scripts, sequences,
// parallels, repeats) played on instances and advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ActionEngine
{
    public abstract class ActionBase
    {
        // Starts (or restarts) the action: tweens read their start value here.
        internal virtual void Begin() { }
        // Advances by dt; true when finished, dt then holding the time left over.
        internal abstract bool Step(ref float dt);
    }

    public sealed class ActionInstance
    {
        internal ActionBase action;

        public void Kill() { action = null; }
    }

    sealed class TargetDestroyed : Exception
    {
    }

    sealed class ScriptAction : ActionBase
    {
        readonly Action script_;
        internal ScriptAction(Action script) { script_ = script; }
        internal override bool Step(ref float dt) { script_(); return true; }
    }

    // A delay, and the base of actions that run for a duration.
    public class TimedAction : ActionBase
    {
        readonly float duration_;
        float elapsed_;

        internal TimedAction(float duration) { duration_ = duration; }
        internal override void Begin() { elapsed_ = 0f; }

        internal override bool Step(ref float dt)
        {
            elapsed_ += dt;
            bool done = elapsed_ + 1e-5f >= duration_;
            dt = done ? Mathf.Max(0f, elapsed_ - duration_) : 0f;
            Apply(done ? 1f : elapsed_ / duration_);
            return done;
        }

        internal virtual void Apply(float t) { }
    }

    // Moves a value from where it is when the tween starts to a target (or by an amount, when relative).
    // When its target object has been destroyed, the instance playing it stops.
    public sealed class Tween<T> : TimedAction
    {
        readonly UnityEngine.Object target_;
        readonly Func<T> getter_;
        readonly Action<T> setter_;
        readonly T to_;
        readonly Func<T, T, float, T> lerp_;
        readonly Func<T, T, T> add_;
        EasingFunc easing_ = Easings.Linear;
        bool relative_;
        T from_, end_;

        internal Tween(UnityEngine.Object target, Func<T> getter, Action<T> setter, T to, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
            : base(duration)
        {
            target_ = target;
            getter_ = getter;
            setter_ = setter;
            to_ = to;
            lerp_ = lerp;
            add_ = add;
        }

        public Tween<T> SetEasing(EasingFunc easing) { easing_ = easing; return this; }
        public Tween<T> SetRelative(bool relative) { relative_ = relative; return this; }

        void CheckTarget()
        {
            if (!ReferenceEquals(target_, null) && target_ == null)
                throw new TargetDestroyed();
        }

        internal override void Begin()
        {
            base.Begin();
            CheckTarget();
            from_ = getter_();
            end_ = relative_ ? add_(from_, to_) : to_;
        }

        internal override bool Step(ref float dt)
        {
            CheckTarget();
            return base.Step(ref dt);
        }
        internal override void Apply(float t) { setter_(lerp_(from_, end_, easing_(t))); }
    }

    // Shakes a position on the XZ plane by up to strength, vibrato times over the duration, fading out and
    // ending where it started.
    sealed class ShakeAction : TimedAction
    {
        readonly Func<Vector3> getter_;
        readonly Action<Vector3> setter_;
        readonly Vector2 strength_;
        readonly float vibrato_;
        Vector3 from_, offset_;
        int shake_;

        internal ShakeAction(Func<Vector3> getter, Action<Vector3> setter, Vector2 strength, float vibrato, float duration)
            : base(duration)
        {
            getter_ = getter;
            setter_ = setter;
            strength_ = strength;
            vibrato_ = vibrato;
        }

        internal override void Begin()
        {
            base.Begin();
            from_ = getter_();
            shake_ = -1;
        }

        internal override void Apply(float t)
        {
            int shake = (int)(t * vibrato_);
            if (shake != shake_)
            {
                shake_ = shake;
                offset_ = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength_.x, 0f, UnityEngine.Random.Range(-1f, 1f) * strength_.y);
            }
            setter_(t >= 1f ? from_ : from_ + offset_ * (1f - t));
        }
    }

    // Runs its actions one after another; each starts when the previous one ends.
    public class SequenceAction : ActionBase
    {
        readonly ActionBase[] actions_;
        int index_;

        internal SequenceAction(ActionBase[] actions) { actions_ = actions; }

        internal override void Begin()
        {
            index_ = 0;
            if (actions_.Length > 0)
                actions_[0].Begin();
        }

        internal override bool Step(ref float dt)
        {
            for (; index_ < actions_.Length; ++index_)
            {
                if (!actions_[index_].Step(ref dt))
                    return false;
                if (index_ + 1 < actions_.Length)
                    actions_[index_ + 1].Begin();
            }
            return true;
        }
    }

    // The sequence played again, loops times (-1: for ever). A pass that takes no time runs once a frame.
    public sealed class RepeatAction : SequenceAction
    {
        int loops_ = -1, done_;
        float passTime_;

        internal RepeatAction(ActionBase[] actions) : base(actions) { }

        public RepeatAction SetLoops(int loops) { loops_ = loops; return this; }

        internal override void Begin()
        {
            base.Begin();
            done_ = 0;
            passTime_ = 0f;
        }

        internal override bool Step(ref float dt)
        {
            for (;;)
            {
                float before = dt;
                bool passDone = base.Step(ref dt);
                passTime_ += before - dt;
                if (!passDone)
                    return false;
                if (++done_ == loops_)
                    return true;
                base.Begin();
                if (passTime_ <= 0f)
                {
                    dt = 0f;
                    return false;
                }
                passTime_ = 0f;
            }
        }
    }

    // Runs its actions together; it ends when the longest one ends.
    sealed class ParallelAction : ActionBase
    {
        readonly ActionBase[] actions_;
        readonly bool[] done_;

        internal ParallelAction(ActionBase[] actions)
        {
            actions_ = actions;
            done_ = new bool[actions.Length];
        }

        internal override void Begin()
        {
            for (int i = 0; i < actions_.Length; ++i)
            {
                done_[i] = false;
                actions_[i].Begin();
            }
        }

        internal override bool Step(ref float dt)
        {
            bool all = true;
            float left = dt;
            for (int i = 0; i < actions_.Length; ++i)
            {
                if (done_[i])
                    continue;
                float rest = dt;
                done_[i] = actions_[i].Step(ref rest);
                all &= done_[i];
                left = Mathf.Min(left, rest);
            }
            dt = all ? left : 0f;
            return all;
        }
    }

    public static class AE
    {
        public static ActionInstance Play(ActionBase action) { return Play(action, new ActionInstance()); }

        // Starts the action on the instance (replacing what it played) and runs its first step at once.
        public static ActionInstance Play(ActionBase action, ActionInstance instance)
        {
            instance.action = action;
            ActionRunner.Advance(instance, 0f, true);
            if (instance.action != null)
                Hidden<ActionRunner>.Instance.Add(instance);
            return instance;
        }

        public static SequenceAction Sequence(params ActionBase[] actions) { return new SequenceAction(actions); }
        public static ActionBase Parallel(params ActionBase[] actions) { return new ParallelAction(actions); }
        public static RepeatAction Repeat(params ActionBase[] actions) { return new RepeatAction(actions); }
        public static ActionBase Delay(float seconds) { return new TimedAction(seconds); }
        public static ActionBase Script(Action script) { return new ScriptAction(script); }
        public static ActionBase Debug(string message) { return Script(() => UnityEngine.Debug.Log(message)); }

        public static ActionBase Particle(ParticleSystem particle)
        {
            return Script(() => { if (particle != null) particle.Play(); });
        }

        public static Tween<float> Tween(Func<float> getter, Action<float> setter, float to, float duration)
        {
            return Tween(null, getter, setter, to, duration);
        }

        public static ActionBase ShakeTween(Func<Vector3> getter, Action<Vector3> setter, Vector2 strength, float vibrato, float duration)
        {
            return new ShakeAction(getter, setter, strength, vibrato, duration);
        }

        internal static Tween<float> Tween(UnityEngine.Object target, Func<float> getter, Action<float> setter, float to, float duration)
        {
            return new Tween<float>(target, getter, setter, to, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }

        internal static Tween<Vector2> Tween(UnityEngine.Object target, Func<Vector2> getter, Action<Vector2> setter, Vector2 to, float duration)
        {
            return new Tween<Vector2>(target, getter, setter, to, duration, Vector2.LerpUnclamped, (a, b) => a + b);
        }

        internal static Tween<Vector3> Tween(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration)
        {
            return new Tween<Vector3>(target, getter, setter, to, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }
    }

    sealed class ActionRunner : MonoBehaviour
    {
        readonly List<ActionInstance> playing_ = new List<ActionInstance>();

        internal void Add(ActionInstance instance)
        {
            if (!playing_.Contains(instance))
                playing_.Add(instance);
        }

        // An action that throws is logged and stopped, as Unity logs a failing callback; one whose target
        // was destroyed stops quietly.
        internal static void Advance(ActionInstance instance, float dt, bool begin = false)
        {
            var action = instance.action;
            try
            {
                if (begin)
                    action.Begin();
                if (!action.Step(ref dt))
                    return;
            }
            catch (TargetDestroyed)
            {
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            if (instance.action == action)
                instance.action = null;
        }

                void Update()
        {
            foreach (var instance in playing_.ToArray())
                if (instance.action != null)
                    Advance(instance, Time.deltaTime);
            playing_.RemoveAll(i => i.action == null);
        }
    }
}
