/*
 * Raises Added after Add or AddRange, and raises Removed only when Remove finds its item.
 */
using System;
using System.Collections.Generic;

namespace VallaTra.Utils
{
    [Serializable]
    public class ObservableList<T> : List<T>
    {
        [field: NonSerialized] public event Action Added;
        [field: NonSerialized] public event Action Removed;

        /// <summary>
        /// These hide the List methods rather than override them, so calls through a List&lt;T&gt;
        /// reference, and Insert, RemoveAt or Clear, raise nothing.
        /// </summary>
        public new void Add(T item)
        {
            base.Add(item);
            if (Added != null) Added();
        }

        public new void AddRange(IEnumerable<T> items)
        {
            base.AddRange(items);
            if (Added != null) Added();
        }

        public new bool Remove(T item)
        {
            bool removed = base.Remove(item);
            if (removed && Removed != null) Removed();
            return removed;
        }
    }
}
