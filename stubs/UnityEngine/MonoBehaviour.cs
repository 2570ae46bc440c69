// Stand-in for UnityEngine (Unity engine): Behaviour, MonoBehaviour, ScriptableObject, coroutines and yield instructions. Plain replacement so the game's code runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
        internal override bool Runs => isActiveAndEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.ScriptableCreated(so);
            return so;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside their caller).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _until;
        int _frame;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop() => _done = true;

        // Called once a frame; resumes the routine when what it waits for is over.
        internal void Tick()
        {
            if (_done || Time.frameCount < _frame)
                return;
            if (_wait is Coroutine c && !c._done)
                return;
            if (_wait is WaitForSeconds && Time.time < _until)
                return;
            Run();
        }

        internal void Run()
        {
            while (!_done) {
                var top = _stack.Peek();
                if (!top.MoveNext()) {
                    _stack.Pop();
                    _done = _stack.Count == 0;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) {
                    _stack.Push(nested);
                    continue;
                }
                _wait = y;
                _frame = Time.frameCount + 1;
                if (y is WaitForSeconds w)
                    _until = Time.time + w._seconds;
                return;
            }
        }
    }
}
