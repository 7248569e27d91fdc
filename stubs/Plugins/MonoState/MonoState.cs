// Replacement for the missing MonoState library: a state machine whose context and states are components on one
// GameObject (states can run coroutines).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonoState
{
    public abstract class StateBase : MonoBehaviour
    {
        internal abstract void Initialize(object context);
        internal abstract void Enter(object arg);
        internal abstract void Exit();
    }

    public abstract class GenericStateBase<TContext> : StateBase where TContext : class
    {
        protected TContext Context { get; private set; }

        protected virtual void OnInitialize() { }
        protected virtual void OnEnter(object arg) { }
        protected virtual void OnExit() { }

        internal override void Initialize(object context)
        {
            Context = (TContext)context;
            OnInitialize();
        }

        internal override void Enter(object arg) { OnEnter(arg); }
        internal override void Exit() { OnExit(); }
    }

    // Defines no Awake/Start/Update: the context's own class does.
    public abstract class GenericStateContextBase<TState> : MonoBehaviour where TState : StateBase
    {
        readonly Dictionary<Type, TState> states_ = new Dictionary<Type, TState>();

        public TState CurrentState { get; private set; }

        // Finds or adds one component of every concrete TState type on this object and initializes each once.
        protected void InitializeStates()
        {
            foreach (var type in typeof(TState).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(TState).IsAssignableFrom(type))
                    continue;
                var state = (TState)(GetComponent(type) ?? gameObject.AddComponent(type));
                states_[type] = state;
                state.Initialize(this);
            }
        }

        // The new state is current before its OnEnter runs, so OnEnter may switch again.
        public void SetState<T>(object arg = null) where T : TState
        {
            if (CurrentState != null)
                CurrentState.Exit();
            CurrentState = states_[typeof(T)];
            CurrentState.Enter(arg);
        }
    }
}
