using System;
using System.Globalization;
using Mcd;

namespace Elveno
{
    /// <summary>
    /// Number and string conversions of Core that its callers use and no file held.
    /// </summary>
    public partial struct Core
    {
        /// <summary>
        /// Reads a real number; anything else raises "invalid argument".
        /// </summary>
        public static unsafe double parse_number(string a)
        {
            double v;
            if (!try_parse_number(CultureInfo.InvariantCulture, a, &v))
                Mpl.Run.AppException.Raise("invalid argument", 1);
            return v;
        }

        public static unsafe bool try_parse_number(IFormatProvider p, string a, double* b)
        {
            double v;
            if (a == null || !double.TryParse(a.Trim(), NumberStyles.Float, p, out v))
                return false;
            *b = v;
            return true;
        }

        /// <summary>
        /// Reads "x", "yi", "x+yi" or "x-yj" (i or j for the imaginary unit) into b.
        /// </summary>
        public static bool try_parse_complex(IFormatProvider p, string a, ref NumVal b)
        {
            if (a == null)
                return false;
            string s = a.Trim();
            double re = 0.0, im = 0.0;
            if (s.EndsWith("i") || s.EndsWith("j")) {
                s = s.Substring(0, s.Length - 1);
                // The imaginary part starts at the last sign that is not the number's first
                // character or an exponent's sign.
                int k = s.Length - 1;
                while (k > 0 && !((s[k] == '+' || s[k] == '-') && s[k - 1] != 'e' && s[k - 1] != 'E'))
                    k--;
                string imText = s.Substring(k);
                if (imText == "" || imText == "+" || imText == "-")
                    imText += "1";
                if (!double.TryParse(imText, NumberStyles.Float, p, out im))
                    return false;
                if (k > 0 && !double.TryParse(s.Substring(0, k), NumberStyles.Float, p, out re))
                    return false;
            } else if (!double.TryParse(s, NumberStyles.Float, p, out re))
                return false;
            b = new NumVal(re, im);
            return true;
        }

        /// <summary>
        /// The inverse of str2vec: each element of a real vector is one UTF-16 code.
        /// </summary>
        public static object vec2str(object a)
        {
            MatVal m = a as MatVal;
            if ((object)m == null || m.Data.m_cols != 1 || m.HasPtrs) {
                Mpl.Run.AppException.Raise("must be vector", 1);
                return null;
            }
            char[] chars = new char[m.Data.m_rows];
            for (int i = 0; i < chars.Length; i++) {
                double v = m.get_imag(i, 0) != 0.0 ? -1.0 : m.get_real(i, 0);
                if (v < 0.0 || v > 65535.0 || v != Math.Floor(v))
                    Mpl.Run.AppException.Raise("must be integer", 1);
                chars[i] = (char)(int)v;
            }
            return new StrVal(new string(chars));
        }
    }

    /// <summary>
    /// Module1's complex kernels for the other math parts.
    /// </summary>
    public static class CoreExports
    {
        public static void mcabs(ref num_val r, ref num_val a) { Module1.mcabs(ref r, ref a); }

        public static void mclog(ref num_val r, ref num_val a) { Module1.mclog(ref r, ref a); }

        public static void mcpwr(ref num_val r, ref num_val a, ref num_val b) { Module1.mcpwr(ref r, ref a, ref b); }
    }
}
