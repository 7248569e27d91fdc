// Stand-in for Unity's engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine runs to its first yield as soon as it starts, and Resume, called once for each
    /// phase, advances every running one whose wait is over. A plain yield waits for the next
    /// frame, WaitForSeconds for a time, and fixed-update or end-of-frame waits for their phase.
    /// Custom instructions and async operations are polled in the Update phase, and a yielded
    /// coroutine wakes its waiters the moment it ends.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingOn;
        internal int resumeFrame;
        internal double resumeTime;
        internal CoroutineScheduler.Phase phase;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    internal static class CoroutineScheduler
    {
        internal enum Phase
        {
            Update,
            FixedUpdate,
            EndOfFrame
        }

        static readonly List<Coroutine> running_ = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            running_.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public static void Stop(Coroutine coroutine)
        {
            Finish(coroutine);
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var coroutine in running_.ToArray())
                if (coroutine.owner == owner && coroutine.routine == routine)
                    Finish(coroutine);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in running_.ToArray())
                if (ReferenceEquals(coroutine.owner, owner))
                    Finish(coroutine);
        }

        public static void Clear()
        {
            running_.Clear();
        }

        static void Finish(Coroutine coroutine)
        {
            if (coroutine.done)
                return;
            coroutine.done = true;
            running_.Remove(coroutine);
            var child = coroutine.waitingOn as Coroutine;
            if (child != null)
                child.waiters.Remove(coroutine);
            foreach (var waiter in coroutine.waiters.ToArray())
            {
                if (waiter.done)
                    continue;
                waiter.waitingOn = null;
                waiter.resumeFrame = 0;
                waiter.phase = Phase.Update;
            }
        }

        // Runs the routine up to its next yield and records what it waits on.
        static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, coroutine.owner);
                more = false;
            }
            if (coroutine.done)
                return;
            if (!more)
            {
                var waiters = coroutine.waiters.ToArray();
                Finish(coroutine);
                // A coroutine that yielded another one goes on in the same frame when that one ends.
                foreach (var waiter in waiters)
                    if (!waiter.done && waiter.waitingOn == null)
                        Advance(waiter);
                return;
            }
            Wait(coroutine, coroutine.routine.Current);
        }

        static void Wait(Coroutine coroutine, object current)
        {
            coroutine.waitingOn = null;
            coroutine.phase = Phase.Update;
            coroutine.resumeTime = 0;
            coroutine.resumeFrame = Time.frameCount + 1;
            var seconds = current as WaitForSeconds;
            var nested = current as IEnumerator;
            var other = current as Coroutine;
            if (seconds != null)
            {
                coroutine.resumeTime = Time.timeAsDouble + seconds.seconds;
            }
            else if (current is WaitForFixedUpdate)
            {
                coroutine.phase = Phase.FixedUpdate;
                coroutine.resumeFrame = 0;
            }
            else if (current is WaitForEndOfFrame)
            {
                coroutine.phase = Phase.EndOfFrame;
                coroutine.resumeFrame = 0;
            }
            else if (current is CustomYieldInstruction)
            {
                coroutine.waitingOn = current;
                coroutine.resumeFrame = 0;
            }
            else if (nested != null)
            {
                other = Start(coroutine.owner, nested);
                if (!other.done)
                    WaitOn(coroutine, other);
                else
                    coroutine.resumeFrame = 0;
            }
            else if (other != null)
            {
                if (!other.done)
                    WaitOn(coroutine, other);
            }
            else if (current is AsyncOperation)
            {
                coroutine.waitingOn = current;
                coroutine.resumeFrame = 0;
            }
        }

        static void WaitOn(Coroutine coroutine, Coroutine other)
        {
            coroutine.waitingOn = other;
            other.waiters.Add(coroutine);
        }

        static bool IsReady(Coroutine coroutine, Phase phase)
        {
            if (coroutine.waitingOn is Coroutine)
                return false;
            var custom = coroutine.waitingOn as CustomYieldInstruction;
            if (custom != null)
                return phase == Phase.Update && !custom.keepWaiting;
            var operation = coroutine.waitingOn as AsyncOperation;
            if (operation != null)
                return phase == Phase.Update && operation.isDone;
            if (coroutine.phase != phase)
                return false;
            if (Time.frameCount < coroutine.resumeFrame)
                return false;
            // The 1e-6 slack keeps rounding in the summed time from holding a wait one frame
            // longer than its seconds.
            return coroutine.resumeTime <= 0 || Time.timeAsDouble + 1e-6 >= coroutine.resumeTime;
        }

        public static void Resume(Phase phase)
        {
            foreach (var coroutine in running_.ToArray())
            {
                if (coroutine.done || !IsReady(coroutine, phase))
                    continue;
                if (ReferenceEquals(coroutine.owner, null) || coroutine.owner.isDestroyed)
                {
                    Finish(coroutine);
                    continue;
                }
                Advance(coroutine);
            }
        }
    }
}
