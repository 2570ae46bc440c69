// Stand-in for UnityEngine.Pool (Unity engine): ObjectPool. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    /// <summary>Keeps released items and hands them out again before creating new ones.</summary>
    public class ObjectPool<T> where T : class
    {
        readonly Stack<T> _free = new Stack<T>();
        readonly Func<T> _create;
        readonly Action<T> _onGet, _onRelease;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null)
        {
            _create = createFunc;
            _onGet = actionOnGet;
            _onRelease = actionOnRelease;
        }

        public T Get()
        {
            var item = _free.Count > 0 ? _free.Pop() : _create();
            _onGet?.Invoke(item);
            return item;
        }

        public void Release(T item)
        {
            _onRelease?.Invoke(item);
            _free.Push(item);
        }
    }
}
