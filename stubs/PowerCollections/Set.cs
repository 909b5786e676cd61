// Stand-in for Wintellect.PowerCollections.Set, which no registry serves: only the members the
// controls call, handed on to HashSet.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// An unordered set of distinct items.
    /// </summary>
    public class Set<T>
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        /// <summary>
        /// Adds the item; true when it was already in the set, as the callers test it.
        /// </summary>
        public bool Add(T item)
        {
            return !_items.Add(item);
        }

        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
