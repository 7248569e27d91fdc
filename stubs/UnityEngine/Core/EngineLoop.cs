// Stand-in for Unity's engine: the player loop. Unity's player runs this itself; here the start program
// and the tests call Step() once per frame. It calls the MonoBehaviour messages as Unity does: Awake and
// OnEnable when a component becomes active, Start before its first Update, then FixedUpdate (fixed step),
// Update, coroutines, LateUpdate, and destruction at the end of the frame, ordered by the execution-order
// table of ProjectSettings.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Seconds of game time that one Step() advances.
        public static float frameDeltaTime = 0.02f;

        // Engine systems in this assembly hook in here: physics after each fixed step, animators after
        // Update, rendering after LateUpdate.
        internal static event Action physicsStep;
        internal static event Action animationStep;
        internal static event Action renderStep;
        // Stand-ins outside this assembly (the asset stand-ins) clear their own per-player state here.
        public static event Action reset;

        static readonly List<List<Component>> deferredAwakes_ = new List<List<Component>>();
        static readonly List<Behaviour> behaviours_ = new List<Behaviour>();
        static bool behavioursSorted_ = true;
        static readonly List<KeyValuePair<Object, double>> destroyQueue_ = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Dictionary<Type, MethodInfo>> methods_ = new Dictionary<string, Dictionary<Type, MethodInfo>>();

        public static int OrderOf(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                int order;
                if (ProjectSettings.executionOrder.TryGetValue(t, out order))
                    return order;
            }
            return 0;
        }

        // ---- message dispatch ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<Type, MethodInfo> byType;
            if (!methods_.TryGetValue(name, out byType))
                methods_[name] = byType = new Dictionary<Type, MethodInfo>();
            MethodInfo method;
            if (byType.TryGetValue(type, out method))
                return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !m.ContainsGenericParameters)
                    {
                        method = m;
                        break;
                    }
                if (method != null)
                    break;
            }
            byType[type] = method;
            return method;
        }

        // Calls a message by name; exceptions are logged, as Unity logs them, and the loop goes on.
        internal static bool InvokeMessage(Object target, string name, object argument)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null)
                return false;
            try
            {
                var parameters = method.GetParameters();
                var result = method.Invoke(target, parameters.Length == 0 ? null : new[] { argument });
                var routine = result as System.Collections.IEnumerator;
                var behaviour = target as MonoBehaviour;
                if (routine != null && behaviour != null && behaviour.gameObject_.activeInHierarchy)
                    CoroutineScheduler.Start(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, target);
            }
            return true;
        }

        // ---- lifecycle ----

        internal static void BeginDeferAwake()
        {
            deferredAwakes_.Add(new List<Component>());
        }

        internal static void EndDeferAwake()
        {
            var pending = deferredAwakes_[deferredAwakes_.Count - 1];
            deferredAwakes_.RemoveAt(deferredAwakes_.Count - 1);
            var ordered = new List<Component>(pending);
            ordered.Sort(CompareOrder);
            foreach (var component in ordered)
                if (!component.isDestroyed && component.gameObject_.activeInHierarchy)
                    Activate(component);
        }

        static int CompareOrder(Component a, Component b)
        {
            int order = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
            return order != 0 ? order : a.instanceId.CompareTo(b.instanceId);
        }

        internal static void OnComponentAdded(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviours_.Add(behaviour);
                behavioursSorted_ = false;
            }
            if (deferredAwakes_.Count > 0)
                deferredAwakes_[deferredAwakes_.Count - 1].Add(component);
            else if (component.gameObject_.activeInHierarchy)
                Activate(component);
        }

        // Awake once, then OnEnable when enabled.
        static void Activate(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                if (component is MonoBehaviour)
                    InvokeMessage(component, "Awake", null);
            }
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && !behaviour.enabledCalled && !behaviour.isDestroyed && behaviour.gameObject_.activeInHierarchy)
            {
                behaviour.enabledCalled = true;
                if (behaviour is MonoBehaviour)
                    InvokeMessage(behaviour, "OnEnable", null);
                else
                    behaviour.OnEngineEnabled(true);
            }
        }

        static void Deactivate(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                if (behaviour is MonoBehaviour)
                    InvokeMessage(behaviour, "OnDisable", null);
                else
                    behaviour.OnEngineEnabled(false);
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.awoken || behaviour.isDestroyed || !behaviour.gameObject_.activeInHierarchy)
                return;
            if (behaviour.enabled)
                Activate(behaviour);
            else
                Deactivate(behaviour);
        }

        internal static void OnActivityChanged(GameObject go, bool active)
        {
            var components = new List<Component>();
            CollectActiveSubtree(go.transform_, components);
            if (active && deferredAwakes_.Count > 0)
            {
                deferredAwakes_[deferredAwakes_.Count - 1].AddRange(components);
                return;
            }
            foreach (var component in components)
            {
                if (component.isDestroyed || component.gameObject_.activeInHierarchy != active)
                    continue;
                if (active)
                    Activate(component);
                else
                {
                    Deactivate(component);
                    var mono = component as MonoBehaviour;
                    if (mono != null)
                        CoroutineScheduler.StopAll(mono);
                }
            }
        }

        // The objects under go whose activity follows go's: those whose own activeSelf is set.
        static void CollectActiveSubtree(Transform t, List<Component> result)
        {
            result.AddRange(t.gameObject_.components);
            foreach (var child in t.children_.ToArray())
                if (child.gameObject_.activeSelf)
                    CollectActiveSubtree(child, result);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f)
                obj.isDestroyPending = true;
            destroyQueue_.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
                return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var all = new List<GameObject>();
                CollectTree(go.transform_, all);
                foreach (var each in all)
                    if (each.activeInHierarchy)
                        foreach (var c in each.components.ToArray())
                            Deactivate(c);
                foreach (var each in all)
                    foreach (var c in each.components.ToArray())
                        DestroyComponent(c);
                if (go.transform_.parent_ != null)
                    go.transform_.parent_.children_.Remove(go.transform_);
                foreach (var each in all)
                {
                    each.isDestroyed = true;
                    Object.liveObjects.Remove(each);
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    DestroyNow(component.gameObject_);
                    return;
                }
                if (component.gameObject_.activeInHierarchy)
                    Deactivate(component);
                DestroyComponent(component);
                component.gameObject_.components.Remove(component);
            }
            else
            {
                InvokeMessage(obj, "OnDestroy", null);
                obj.isDestroyed = true;
                Object.liveObjects.Remove(obj);
            }
        }

        static void CollectTree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject_);
            foreach (var child in t.children_.ToArray())
                CollectTree(child, result);
        }

        static void DestroyComponent(Component component)
        {
            if (component.isDestroyed)
                return;
            var mono = component as MonoBehaviour;
            if (mono != null)
            {
                CoroutineScheduler.StopAll(mono);
                if (component.awoken)
                    InvokeMessage(component, "OnDestroy", null);
            }
            component.isDestroyed = true;
            Object.liveObjects.Remove(component);
            var behaviour = component as Behaviour;
            if (behaviour != null)
                behaviours_.Remove(behaviour);
        }

        static void ProcessDestroyQueue()
        {
            var now = Time.timeAsDouble;
            var due = destroyQueue_.FindAll(p => p.Value <= now + 1e-9);
            destroyQueue_.RemoveAll(p => p.Value <= now + 1e-9);
            foreach (var pair in due)
                DestroyNow(pair.Key);
        }

        // ---- the frame ----

        static List<Behaviour> SortedBehaviours()
        {
            if (!behavioursSorted_)
            {
                behaviours_.Sort(CompareOrder);
                behavioursSorted_ = true;
            }
            return behaviours_;
        }

        static void RunStarts()
        {
            foreach (var behaviour in SortedBehaviours().ToArray())
            {
                if (behaviour.started || !behaviour.awoken || !behaviour.isActiveAndEnabled)
                    continue;
                behaviour.started = true;
                if (behaviour is MonoBehaviour)
                    InvokeMessage(behaviour, "Start", null);
            }
        }

        static void RunMessage(string name)
        {
            foreach (var behaviour in SortedBehaviours().ToArray())
                if (behaviour.started && behaviour.isActiveAndEnabled && behaviour is MonoBehaviour)
                    InvokeMessage(behaviour, name, null);
        }

        public static void Step()
        {
            Time.BeginFrame(frameDeltaTime);
            SceneManagement.SceneManager.UpdateLoading();
            RunStarts();
            while (Time.NextFixedStep())
            {
                RunMessage("FixedUpdate");
                if (physicsStep != null)
                    physicsStep();
                CoroutineScheduler.Resume(CoroutineScheduler.Phase.FixedUpdate);
            }
            Time.EndFixedSteps();
            RunStarts();
            RunMessage("Update");
            CoroutineScheduler.Resume(CoroutineScheduler.Phase.Update);
            if (animationStep != null)
                animationStep();
            RunStarts();
            RunMessage("LateUpdate");
            if (renderStep != null)
                renderStep();
            CoroutineScheduler.Resume(CoroutineScheduler.Phase.EndOfFrame);
            // Pending destroys are carried out here, after rendering and the end-of-frame
            // coroutines; Unity carries them out after the current Update loop but before
            // rendering.
            ProcessDestroyQueue();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; ++i)
                Step();
        }

        // Destroys every object and starts time again: a new player, for tests run in one process.
        public static void Reset()
        {
            foreach (var obj in Object.liveObjects.ToArray())
            {
                var go = obj as GameObject;
                if (go != null && !go.isDestroyed && go.transform_.parent_ == null)
                    DestroyNow(go);
            }
            foreach (var obj in Object.liveObjects.ToArray())
                if (!obj.isDestroyed && !(obj is Component))
                    DestroyNow(obj);
            Object.liveObjects.Clear();
            behaviours_.Clear();
            destroyQueue_.Clear();
            deferredAwakes_.Clear();
            CoroutineScheduler.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            if (reset != null)
                reset();
        }
    }
}
