/*
 * Forwards to VHlookup with the fixed mode text "eq", passing the optional Eq through.
 */
using System;
using Mpl;
using Mcd;
using Object = System.Object;

namespace Elveno {
	public partial struct ElvenoLookup {
		public static Object vhlookup(int select, double X, Object A, Object B, Object Eq=null) {
			return VHlookup(select, X, A, B, Eq, "eq");
		}
	}
}
