// Stand-in for Wintellect.PowerCollections.OrderedDictionary, which no registry serves: only the
// members the controls call, handed on to SortedDictionary.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// A dictionary kept sorted by key. Adding a key that is already there throws.
    /// </summary>
    public class OrderedDictionary<TKey, TValue>
    {
        private readonly SortedDictionary<TKey, TValue> _items = new SortedDictionary<TKey, TValue>();

        public void Add(TKey key, TValue value)
        {
            _items.Add(key, value);
        }

        /// <summary>
        /// The values in the order of their keys.
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return _items.Values; }
        }
    }
}
