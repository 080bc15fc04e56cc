using System;
using System.Collections;

namespace Engine
{
	public partial class PCons
	{
		/// <summary>
		/// Printed form of one element: a list through ToString(seen), null as "nil", a string in
		/// double quotes (as the reader keeps it, escapes unprocessed), anything else by ToString.
		/// </summary>
		public static String _ToString(Hashtable seen, Object o)
		{
			if (o == null) {
				return "nil";
			}
			PCons c = o as PCons;
			if (c != null) {
				return c.ToString(seen ?? new Hashtable());
			}
			String s = o as String;
			if (s != null) {
				return "\"" + s + "\"";
			}
			return o.ToString();
		}
	}
}
