// Stand-in for Wintellect.PowerCollections.Algorithms, which no registry serves: only the methods
// the controls call, handed on to LINQ and List.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public static class Algorithms
    {
        public static int CountWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            return collection.Count(item => predicate(item));
        }

        public static bool Exists<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            return collection.Any(item => predicate(item));
        }

        /// <summary>
        /// The first item that matches, or the default value when none does.
        /// </summary>
        public static T FindFirstWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            return collection.FirstOrDefault(item => predicate(item));
        }

        public static IEnumerable<T> FindWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            return collection.Where(item => predicate(item));
        }

        public static void ForEach<T>(IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
                action(item);
        }

        /// <summary>
        /// True when both hold the same items, duplicates and order aside.
        /// </summary>
        public static bool EqualSets<T>(IEnumerable<T> collection1, IEnumerable<T> collection2)
        {
            return new HashSet<T>(collection1).SetEquals(collection2);
        }

        /// <summary>
        /// Sorts the list in place by the items' own order.
        /// </summary>
        public static void SortInPlace<T>(IList<T> list) where T : IComparable<T>
        {
            T[] sorted = list.ToArray();
            Array.Sort(sorted);
            for (int i = 0; i < sorted.Length; i++)
                list[i] = sorted[i];
        }
    }
}
