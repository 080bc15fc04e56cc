/*
 * Singly linked cons cells hold the element in hd and the rest of the list in tl, with null
 * standing for the empty list. Static helpers measure, copy and reverse chains, while instance
 * methods flatten them into arrays, compare them element by element and print them in parentheses.
 */
using System;
using System.Collections;
using System.Text;

namespace Engine
{
	[Serializable]
	public partial class PCons
	{
		public Object hd;
		public PCons tl;
		public PCons(Object h, PCons t)
		{
            hd = h;
			tl = t;
		}
		/// <summary>
		/// The seen table holds the heads of lists now being printed, so a list that contains
		/// itself prints (%circular) rather than recursing forever. Removing the head afterward
		/// lets a list that is merely shared print in full each time.
		/// </summary>
		public String ToString(Hashtable seen)
		{
			if (seen.ContainsKey(this)) {
				return "(%circular)";
			}
			seen[this] = true;
			StringBuilder sb = new StringBuilder();
			sb.Append("(");
			for (PCons n = this; n != null; n = n.tl) {
				sb.Append(_ToString(seen, n.hd));
				if (n.tl != null) {
					sb.Append(' ');
				}
			}
			sb.Append(')');
			seen.Remove(this);
			return sb.ToString();
		}
		public override String ToString()
		{
			return ToString(new Hashtable());
		}
        // MUTATES array a, by design.
        public Object[] ToArray(Object[] a, int offset)
        {
            // Elements land at a[offset], a[offset+1] and so on, so a must hold offset plus the
            // list length or the array indexer throws.
            int i = offset;
            for (PCons n = this; n != null; n = n.tl) {
                a[i] = n.hd;
                ++i;
            }
            return a;
        }
        public Object[] ToArray()
        {
            int l = 0;
            for (PCons n = this; n != null; n = n.tl) {
                ++l;
            }
            return ToArray(new Object[l], 0);
        }
        /// <summary>
        /// Equal means the same length and pairwise equal heads, with null matching only null; the
        /// final check rejects an x that is longer than this.
        /// </summary>
        public override bool Equals(Object x)
        {
            if (this == x) {
                return true;
            } else if (x is PCons) {
                PCons y = (PCons)x;
                for (PCons p = this; p != null; p = p.tl) {
                    if (y == null) {
                        // Not the same length.
                        return false;
                    } else if (y.hd == null ? p.hd != null : (p.hd == null || ! y.hd.Equals(p.hd))) {
                        return false;
                    }
                    y = y.tl;
                }
                return (y == null);
            } else {
                return false;
            }
        }
        /// <summary>
        /// The list is built back to front by prepending, so [a, b, c] with offset 1 gives (b c); a
        /// null array, or an offset at or past the end, gives null.
        /// </summary>
        public static PCons FromArray(Object[] a, int offset)
        {
            PCons pc = null;
            if (a != null) {
                for (int i = a.Length - 1; i >= offset; i--) {
                    pc = new PCons(a[i], pc);
                }
            }
            return pc;
        }
        public static int length(PCons c)
        {
			int len = 0;
            for (; c != null; c = c.tl) {
                ++len;
            }
            return (len);
        }
        /// <summary>
        /// reverse makes fresh cells in reverse order, and the loop relinks just those cells back
        /// into order, so the copy shares elements but not cells with l.
        /// </summary>
        public static PCons shallowCopy(PCons l)
        {
            PCons r = reverse(l);
            PCons r2 = null;
            while (r != null) {
                PCons t = r.tl;
                r.tl = r2;
                r2 = r;
                r = t;
            }
            return r2;
        }
        /// <summary>
        /// The cells are reused, so the old first cell ends up last and callers must keep the
        /// returned head.
        /// </summary>
        public static PCons nreverse(PCons l)
        {
            PCons r = null;
            while (l != null) {
                PCons t = l.tl; // Save next reference
                l.tl = r; // Mutate.
                r = l;
                l = t;
            }
            return r;
        }
        public static PCons reverse(PCons l)
        {
            PCons r = null;
            for (PCons c = l; c != null; c = c.tl) {
                r = new PCons(c.hd, r);
            }
            return r;
        }
        public static String _ToString(Object o)
        {
			return _ToString(null, o);
        }
    }
}
