/*
 * Static helpers that build shallow copies of collections into an ArrayList or Hashtable, or join
 * two collections into one list.
 */
using System;
using System.Collections;

namespace Engine
{
    public class CollectionUtils
    {
        /// <summary>
        /// A new list is built only when both arguments are non-null; otherwise the non-null
        /// argument itself, or null, is returned without copying.
        /// </summary>
        public static ICollection Concat(ICollection e1, ICollection e2)
	{
	    if (e1 != null) {
		if (e2 != null) {
		    ArrayList e3 = new ArrayList();
		    foreach (object v in e1) { e3.Add(v); }
		    foreach (object v in e2) { e3.Add(v); }
		    return e3;
		} else {
		    return e1;
		}
	    }
	    return e2;
	}
        public static ArrayList Copy(ICollection c)
	{
	    ArrayList e = new ArrayList();
	    foreach (object v in c) { e.Add(v); }
	    return e;
	}
        public static Hashtable CopyDict(IDictionary d)
	{
	    ICollection e = d.Keys;
	    Hashtable e_1 = new Hashtable(e.Count);
	    foreach (object v in e) { e_1[v] = d[v]; }
	    return e_1;
	}
    }
}
