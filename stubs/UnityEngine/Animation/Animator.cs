// Stand-in for Unity's engine: Animator, AnimatorStateInfo, StateMachineBehaviour and RuntimeAnimatorController.
// The controller holds the states that the start program declares, as an animator controller asset would; the
// animator plays them, advancing each frame by Time.deltaTime, calls OnStateEnter on a state's behaviours when
// it is entered, and sends each event to the object's components when its time is passed, as animation events do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the states' clocks run: no pose is computed, and a layer changes state only through
    /// Play, CrossFade or the end of a cross-fade, because the controller holds no transitions. A
    /// cross-fade swaps to the next state all at once when its time is spent, and layer weights are
    /// stored but blend nothing.
    /// </summary>
    [Serializable]
    public class AnimatorStateEvent
    {
        public float normalizedTime;
        public string functionName;
        public string stringParameter;
    }

    [Serializable]
    public class AnimatorState
    {
        public string name;
        public int layer;
        public float length = 1f;
        public bool loop;
        public List<AnimatorStateEvent> events = new List<AnimatorStateEvent>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    // The first state of each layer is the one the layer starts in.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        // Grows past 1 as a state goes on; a looping state's whole part counts its loops.
        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return this.name != null && this.name == name;
        }
    }

    public sealed class Animator : Behaviour
    {
        class Layer
        {
            public AnimatorState state, next;
            public float time, nextTime, fade, faded, weight;
        }

        static readonly List<Animator> animators_ = new List<Animator>();
        [SerializeField] RuntimeAnimatorController controller_;
        readonly Dictionary<string, float> floats_ = new Dictionary<string, float>();
        Layer[] layers_;

        static Animator()
        {
            EngineLoop.animationStep += Step;
        }

        internal Animator()
        {
            animators_.Add(this);
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller_; }
            set
            {
                controller_ = value;
                layers_ = null;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var state = Find(stateName, layer);
            if (state != null)
                Enter(state, Mathf.Max(0f, normalizedTime));
        }

        // The transition lasts normalizedTransitionDuration times the current state's length.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
        {
            var state = Find(stateName, layer);
            if (state == null)
                return;
            var l = Layers()[state.layer];
            l.fade = l.state == null ? 0f : normalizedTransitionDuration * l.state.length;
            if (l.fade <= 0f)
            {
                Enter(state, 0f);
                return;
            }
            l.next = state;
            l.nextTime = 0f;
            l.faded = 0f;
            Entered(state, 0f);
        }

        /// <summary>
        /// A layer index outside the controller's layers throws IndexOutOfRangeException here,
        /// where Unity logs an invalid layer index error.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = Layers()[layerIndex];
            return Info(l.state, l.time);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            var l = Layers()[layerIndex];
            return Info(l.next, l.nextTime);
        }

        public float GetLayerWeight(int layerIndex)
        {
            return Layers()[layerIndex].weight;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            Layers()[layerIndex].weight = weight;
        }

        public void SetFloat(string name, float value)
        {
            floats_[name] = value;
        }

        /// <summary>
        /// Any name is accepted: SetFloat creates it, and an unknown name reads 0 with no warning,
        /// where Unity warns that the parameter does not exist.
        /// </summary>
        public float GetFloat(string name)
        {
            float value;
            floats_.TryGetValue(name, out value);
            return value;
        }

        // The layers start in their first states, the base layer at weight 1 and the others at 0.
        Layer[] Layers()
        {
            if (layers_ != null)
                return layers_;
            var states = controller_ != null ? controller_.states : new List<AnimatorState>();
            int count = 1;
            foreach (var state in states)
                count = Math.Max(count, state.layer + 1);
            layers_ = new Layer[count];
            for (int i = 0; i < count; ++i)
                layers_[i] = new Layer { weight = i == 0 ? 1f : 0f };
            for (int i = 0; i < count; ++i)
            {
                var first = states.Find(s => s.layer == i);
                if (first != null)
                    Enter(first, 0f);
            }
            return layers_;
        }

        AnimatorState Find(string stateName, int layer)
        {
            var state = controller_ == null ? null : controller_.states.Find(s => s.name == stateName && (layer < 0 || s.layer == layer));
            if (state == null)
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName, this);
            return state;
        }

        void Enter(AnimatorState state, float normalizedTime)
        {
            var l = Layers()[state.layer];
            l.state = state;
            l.time = normalizedTime * state.length;
            l.next = null;
            Entered(state, l.time);
        }

        void Entered(AnimatorState state, float time)
        {
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateEnter(this, Info(state, time), state.layer);
        }

        static AnimatorStateInfo Info(AnimatorState state, float time)
        {
            if (state == null)
                return default(AnimatorStateInfo);
            return new AnimatorStateInfo { name = state.name, normalizedTime = state.length > 0f ? time / state.length : 1f };
        }

        // Unity starts an animator again from its first states when it is enabled again.
        static void Step()
        {
            foreach (var animator in animators_.ToArray())
            {
                if (animator.isDestroyed)
                    animators_.Remove(animator);
                else if (!animator.isActiveAndEnabled)
                    animator.layers_ = null;
                else
                    foreach (var l in animator.Layers())
                    {
                        if (l.state != null)
                            animator.Advance(l.state, ref l.time);
                        if (l.next == null)
                            continue;
                        animator.Advance(l.next, ref l.nextTime);
                        l.faded += Time.deltaTime;
                        if (l.faded >= l.fade && l.next != null)
                        {
                            l.state = l.next;
                            l.time = l.nextTime;
                            l.next = null;
                        }
                    }
            }
        }

        // Sends the events whose times the state passes in this frame; a looping state sends them every loop.
        void Advance(AnimatorState state, ref float time)
        {
            float from = time, to = time += Time.deltaTime;
            int last = state.loop ? (int)(to / state.length) : 0;
            for (int k = state.loop ? (int)(from / state.length) : 0; k <= last; ++k)
                foreach (var e in state.events)
                {
                    float at = (k + e.normalizedTime) * state.length;
                    if (at >= from && at < to)
                        gameObject_.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
                }
        }
    }
}
