using System;
using System.Collections.Generic;
using System.Linq;

namespace Valbeza
{
    /// <summary>
    /// Extensions on sequences (strings included) that the desktop parts share.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// False for null as for an empty sequence or string.
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>A list of the items converted; an empty list for null.</summary>
        public static IList<TResult> CollectAsList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> convert)
        {
            return items == null ? new List<TResult>() : items.Select(convert).ToList();
        }

        /// <summary>Runs the action on each item with its 0-based position.</summary>
        public static void EachWithIndex<T>(this IEnumerable<T> source, Action<int, T> action)
        {
            int index = 0;
            foreach (var item in source)
            {
                action(index++, item);
            }
        }
    }
}
