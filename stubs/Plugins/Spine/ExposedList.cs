// Stands in for Spine's ExposedList<T> (spine-csharp runtime): a growable list whose backing array is the
// public field Items, enumerable over its first Count items.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4)
        {
        }

        public ExposedList(int capacity)
        {
            Items = new T[capacity];
        }

        public void Add(T item)
        {
            EnsureSize(Count + 1);
            Items[Count - 1] = item;
        }

        public void Clear()
        {
            System.Array.Clear(Items, 0, Items.Length);
            Count = 0;
        }

        /// <summary>Grows Count (and Items when needed) to at least the given size; new slots hold default(T).</summary>
        internal void EnsureSize(int size)
        {
            if (size > Items.Length)
            {
                var grown = new T[System.Math.Max(size, Items.Length * 2)];
                System.Array.Copy(Items, grown, Count);
                Items = grown;
            }
            if (size > Count) Count = size;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
