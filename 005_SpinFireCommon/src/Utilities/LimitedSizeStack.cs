using System.Collections;
using System.Collections.Generic;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Last-in first-out stack that holds at most a given number of items: pushing onto a full
    /// stack drops the oldest item. A negative limit means no limit. Enumeration and ToArray run
    /// from the newest item to the oldest, as with <see cref="Stack{T}"/>.
    /// </summary>
    public class LimitedSizeStack<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly int _limit;

        public LimitedSizeStack(int limit)
        {
            _limit = limit;
        }

        public int Count => _items.Count;

        public void Push(T item)
        {
            _items.AddFirst(item);
            if (_limit >= 0)
            {
                while (_items.Count > _limit)
                {
                    _items.RemoveLast();
                }
            }
        }

        public T Pop()
        {
            var item = Peek();
            _items.RemoveFirst();
            return item;
        }

        public T Peek()
        {
            if (_items.Count == 0)
            {
                throw new System.InvalidOperationException("The stack is empty.");
            }

            return _items.First.Value;
        }

        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public T[] ToArray()
        {
            var array = new T[_items.Count];
            _items.CopyTo(array, 0);
            return array;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
