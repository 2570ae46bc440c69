// Stand-in for NodeCanvas (NodeCanvas.Framework, NodeCanvas.StateMachines): blackboard variables, action tasks and a small state machine run each frame. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>Variables by name; a clone gets its own copies, as Unity serializes them.</summary>
    public class Blackboard : MonoBehaviour
    {
        private sealed class Variable
        {
            public string Name;
            public object Value;
        }

        private readonly List<Variable> _variables = new();

        /// <summary>Sets the variable, adding it when missing.</summary>
        public void SetVariableValue(string name, object value)
        {
            Variable variable = _variables.Find(v => v.Name == name);
            if (variable == null)
                _variables.Add(variable = new Variable { Name = name });
            variable.Value = value;
        }

        /// <summary>The variable's value; default when it is missing or of another type.</summary>
        public T GetVariableValue<T>(string name) => _variables.Find(v => v.Name == name)?.Value is T value ? value : default;
    }

    /// <summary>A state's action: OnExecute when the state is entered, OnUpdate each frame while running,
    /// OnStop when it ends (EndAction) or is interrupted by a transition.</summary>
    public abstract class ActionTask
    {
        public Component agent { get; private set; }
        public Blackboard blackboard { get; private set; }
        public bool isRunning { get; private set; }

        internal virtual Type AgentType => typeof(Transform);

        protected virtual void OnExecute()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnStop()
        {
        }

        public void EndAction(bool success)
        {
            if (!isRunning)
                return;
            isRunning = false;
            OnStop();
        }

        internal ActionTask CloneFor(GameObject owner, Blackboard board)
        {
            var task = (ActionTask)MemberwiseClone();
            task.agent = owner.GetComponent(AgentType);
            task.blackboard = board;
            return task;
        }

        internal void Execute()
        {
            isRunning = true;
            OnExecute();
        }

        internal void Update()
        {
            if (isRunning)
                OnUpdate();
        }

        internal void Interrupt() => EndAction(false);
    }

    /// <summary>The agent is the owner's component of type T.</summary>
    public abstract class ActionTask<T> : ActionTask where T : Component
    {
        public new T agent => (T)base.agent;

        internal override Type AgentType => typeof(T);
    }
}

namespace NodeCanvas.StateMachines
{
    using NodeCanvas.Framework;

    /// <summary>
    /// A state machine built in code and shared like an asset; each FSMOwner runs its own copies of the
    /// tasks. The first state added is the start state. A transition without a condition is taken when
    /// its state has finished (its task ended, or it has none). Any-state transitions are checked first,
    /// highest priority first, and never re-enter the current state.
    /// </summary>
    public class FSM : ScriptableObject
    {
        internal sealed class State
        {
            public string Name;
            public ActionTask Task;
            public readonly List<Transition> Transitions = new();
        }

        internal sealed class Transition
        {
            public State To;
            public Func<Blackboard, bool> Condition;
            public int Priority;
        }

        internal readonly List<State> States = new();
        internal readonly List<Transition> AnyTransitions = new();

        public FSM AddState(string name, ActionTask task = null)
        {
            States.Add(new State { Name = name, Task = task });
            return this;
        }

        public FSM AddTransition(string from, string to, Func<Blackboard, bool> condition = null)
        {
            Find(from).Transitions.Add(new Transition { To = Find(to), Condition = condition });
            return this;
        }

        public FSM AddAnyTransition(string to, Func<Blackboard, bool> condition, int priority = 0)
        {
            int index = AnyTransitions.FindIndex(t => t.Priority < priority);
            AnyTransitions.Insert(index < 0 ? AnyTransitions.Count : index,
                new Transition { To = Find(to), Condition = condition, Priority = priority });
            return this;
        }

        private State Find(string name) => States.Find(s => s.Name == name) ?? throw new ArgumentException("FSM has no state " + name);
    }

    /// <summary>Runs its graph each frame while enabled; starts over from the start state when enabled again.</summary>
    public class FSMOwner : MonoBehaviour
    {
        public FSM graph;
        /// <summary>When unset, the Blackboard on the same object.</summary>
        public Blackboard blackboard;

        // The running copies of the graph's tasks, by state index.
        private readonly List<ActionTask> _tasks = new();
        private FSM.State _current;
        private ActionTask _task;

        public string CurrentStateName => _current?.Name;

        private void OnEnable() => Engine.Ticked += Tick;

        private void OnDisable()
        {
            Engine.Ticked -= Tick;
            _task?.Interrupt();
            _current = null;
            _task = null;
        }

        private void Tick()
        {
            try
            {
                Step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void Step()
        {
            if (blackboard == null)
                blackboard = GetComponent<Blackboard>();
            if (_current == null)
            {
                if (graph != null && graph.States.Count > 0)
                    Enter(graph.States[0]);
                return;
            }

            bool finished = _task == null || !_task.isRunning;
            FSM.Transition taken = graph.AnyTransitions.Find(t => t.To != _current && t.Condition(blackboard))
                ?? _current.Transitions.Find(t => t.Condition == null ? finished : t.Condition(blackboard));
            if (taken != null)
                Enter(taken.To);
            else
                _task?.Update();
        }

        private void Enter(FSM.State state)
        {
            _task?.Interrupt();
            _current = state;
            int index = graph.States.IndexOf(state);
            while (_tasks.Count <= index)
                _tasks.Add(graph.States[_tasks.Count].Task?.CloneFor(gameObject, blackboard));
            _task = _tasks[index];
            _task?.Execute();
        }
    }
}
