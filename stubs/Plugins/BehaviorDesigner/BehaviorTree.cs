// Stand-in for the Behavior Designer asset: the tree component and the external tree asset it runs. The tree
// runs its own deep copy of the asset's tasks, as Behavior Designer deserializes one per component: OnAwake of
// every task at the component's Start, then a tick each Update, starting again when the root completes;
// disabling the component stops the tree and enabling it starts it again. Events reach their handlers at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public class ExternalBehavior : ScriptableObject
    {
        public Task root;
    }

    public abstract class Behavior : MonoBehaviour
    {
        public ExternalBehavior ExternalBehavior;
        Task root_;
        readonly List<Task> tasks_ = new List<Task>();
        readonly Dictionary<string, System.Action> events_ = new Dictionary<string, System.Action>();

        public void RegisterEvent(string name, System.Action handler)
        {
            System.Action handlers;
            events_.TryGetValue(name, out handlers);
            events_[name] = handlers + handler;
        }

        public void UnregisterEvent(string name, System.Action handler)
        {
            System.Action handlers;
            if (events_.TryGetValue(name, out handlers))
                events_[name] = handlers - handler;
        }

        public void SendEvent(string name)
        {
            System.Action handlers;
            if (events_.TryGetValue(name, out handlers) && handlers != null)
                handlers();
        }

                void Start()
        {
            if (ExternalBehavior == null || ExternalBehavior.root == null)
                return;
            root_ = (Task)Copy(ExternalBehavior.root, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            Collect(root_);
            foreach (var task in tasks_)
            {
                task.Owner = this;
                task.GameObject = gameObject;
                task.Transform = transform;
            }
            foreach (var task in tasks_)
                task.OnAwake();
        }

        // A completed root starts again at the next tick; the tree ends only when it is disabled.
                void Update()
        {
            if (root_ != null)
                root_.Run();
        }

                void OnDisable()
        {
            if (root_ == null)
                return;
            root_.Abort();
            foreach (var task in tasks_)
                task.OnBehaviorComplete();
        }

        void Collect(Task task)
        {
            tasks_.Add(task);
            var parent = task as ParentTask;
            if (parent != null)
                parent.children.ForEach(Collect);
        }

        // Copies what the asset serializes (public and [SerializeField] fields, through tasks, shared variables,
        // arrays and lists); an object met twice is copied once, UnityEngine.Object references are kept.
        static object Copy(object value, Dictionary<object, object> copies)
        {
            if (value == null || value is UnityEngine.Object || value is string || value is Delegate || value.GetType().IsValueType)
                return value;
            object copy;
            if (copies.TryGetValue(value, out copy))
                return copy;
            var type = value.GetType();
            var array = value as Array;
            var list = value as IList;
            if (array != null)
            {
                var copyArray = Array.CreateInstance(type.GetElementType(), array.Length);
                copies[value] = copyArray;
                for (int i = 0; i < array.Length; ++i)
                    copyArray.SetValue(Copy(array.GetValue(i), copies), i);
                return copyArray;
            }
            copy = Activator.CreateInstance(type, true);
            copies[value] = copy;
            if (list != null)
            {
                foreach (var element in list)
                    ((IList)copy).Add(Copy(element, copies));
                return copy;
            }
            for (var t = type; t != typeof(object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        field.SetValue(copy, Copy(field.GetValue(value), copies));
            return copy;
        }
    }

    public class BehaviorTree : Behavior { }
}
