using System.Collections.Generic;
using Mpl.Run;
using MplPrelude;

namespace Hashtable
{
    /// <summary>
    /// Hash maps of the language: keys compare by value.
    /// </summary>
    public class values
    {
        /// <summary>
        /// A map of the list's {key, value} pairs; a later pair for a key replaces an earlier one.
        /// </summary>
        public static object make_hash_map(object pairs)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            for (Cons c = (Cons)pairs; c != null; c = (Cons)c.Field2) {
                object[] pair = (object[])c.Field1;
                map[pair[0]] = pair[1];
            }
            return map;
        }

        /// <summary>
        /// Just the value of key in the map, or null when the map has no such key.
        /// </summary>
        public static object hlookup(object map, object key)
        {
            object v;
            return ((Dictionary<object, object>)map).TryGetValue(key, out v) ? new Just(v) : null;
        }
    }
}
