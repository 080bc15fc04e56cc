using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Mcd;

namespace Elveno {
	/// <summary>
	/// hhmmss and its inverse, and the inverses of DMS and FIF: a time in seconds from hours,
	/// minutes and seconds (or an "h:m:s" string), and back to the parts.
	/// </summary>
	public partial struct Affine {
		public static object HMS(object a, object b, object c) {
			bool neg = false;
			if (Module1.gk(a) && b == null && c == null) {
				string s = Module1.gl(a, 1, "must be string");
				Match m = s_hms.Match(s);
				if (!m.Success || m.Value.Length != s.Length) Mpl.Run.AppException.Raise("bad_hms_string", 1);
				neg = m.Groups["b"].Success && m.Groups["b"].Value == "-";
				a = new NumVal(double.Parse(m.Groups["h"].Value, NumberFormatInfo.InvariantInfo));
				b = new NumVal(double.Parse(m.Groups["m"].Value, NumberFormatInfo.InvariantInfo));
				c = new NumVal(double.Parse(m.Groups["s"].Value, NumberFormatInfo.InvariantInfo));
			} else if (a is MatVal && ((MatVal)a).Cols == 1 && b == null && c == null) {
				MatVal v = (MatVal)a;
				v.assertRealVector(1);
				if (v.Rows > 3) Mpl.Run.AppException.Raise("must be a 3 element vector", 1);
				if (v.m_dim != Dim.identity) Dim.Id(v.m_dim, 1);
				a = v.get(0);
				b = v.Rows > 1 ? v.get(1) : null;
				c = v.Rows > 2 ? v.get(2) : null;
			}
			double _ = Module1.gn(a, 1) * 3600;
			if (b != null) _ += Module1.gn(b, 2) * 60;
			if (c != null) _ += Module1.gn(c, 3);
			return new NumVal(neg ? -_ : _, 0, s_Time);
		}

		// Whole parts of x in units of 60: [first; second; rest], the sign on the first non-zero.
		static MatVal Sexagesimal(double x) {
			double ax = Math.Abs(x);
			double h = Math.Floor(ax / 3600), m = Math.Floor((ax - h * 3600) / 60), s = ax - h * 3600 - m * 60;
			double[] p = { h, m, s };
			if (x < 0) {
				int i = h != 0 ? 0 : m != 0 ? 1 : 2;
				p[i] = -p[i];
			}
			return new MatVal(p);
		}

		public static object HMS_inverse(object a) {
			NumVal n = a as NumVal;
			if (n == null || n.Data.ip != 0) Mpl.Run.AppException.Raise("must be real", 1);
			Dim.Eq(n.m_dim, s_Time, 1);
			return Sexagesimal(n.Data.rp);
		}

		// Radians to [degrees; minutes; seconds].
		public static object DMS_inverse(object a) {
			return Sexagesimal(Module1.gn(a, 1) / 4.84813681109536e-6);
		}

		/// <summary>
		/// A length as feet, inches and a fraction of an inch in 64ths, reduced: 1.6129 m gives
		/// 5' 3-1/2".
		/// </summary>
		public static object FIF_inverse(object a) {
			NumVal n = a as NumVal;
			if (n == null || n.Data.ip != 0) Mpl.Run.AppException.Raise("must be real", 1);
			Dim.Eq(n.m_dim, s_Length, 1);
			double inches = Math.Abs(n.Data.rp) / 0.0254;
			long sixtyfourths = (long)Math.Round(inches * 64);
			long foot = sixtyfourths / (12 * 64), inch = sixtyfourths / 64 % 12, num = sixtyfourths % 64, den = 64;
			while (num != 0 && num % 2 == 0) { num /= 2; den /= 2; }
			string s = (n.Data.rp < 0 ? "-" : "") + foot + "' " + inch + (num != 0 ? "-" + num + "/" + den : "") + "\"";
			return new StrVal(s);
		}
	}
}
