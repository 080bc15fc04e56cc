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
    }
}
