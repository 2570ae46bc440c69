// Stand-in for UnityEngine.Rendering (Unity render pipeline core): ObservableList. Plain replacement so the game's code runs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public readonly struct ListChangedEventArgs<T>
    {
        public readonly int index;
        public readonly T item;
        public ListChangedEventArgs(int index, T item) { this.index = index; this.item = item; }
    }

    public delegate void ListChangedEvent<T>(ObservableList<T> sender, ListChangedEventArgs<T> e);

    /// <summary>A list that raises ItemAdded / ItemRemoved (with the item and its index) on Add / Remove.</summary>
    public class ObservableList<T> : IEnumerable<T>
    {
        readonly List<T> _items = new List<T>();

        public event ListChangedEvent<T> ItemAdded;
        public event ListChangedEvent<T> ItemRemoved;

        public int Count => _items.Count;
        public T this[int index] => _items[index];
        public bool Contains(T item) => _items.Contains(item);

        public void Add(T item)
        {
            _items.Add(item);
            ItemAdded?.Invoke(this, new ListChangedEventArgs<T>(_items.Count - 1, item));
        }

        public bool Remove(T item)
        {
            int index = _items.IndexOf(item);
            if (index < 0)
                return false;
            _items.RemoveAt(index);
            ItemRemoved?.Invoke(this, new ListChangedEventArgs<T>(index, item));
            return true;
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
