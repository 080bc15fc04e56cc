using System;
using System.Globalization;
using System.Text;
using Mcd;
using Mpl.Run;

namespace EfiCore
{
    /// <summary>
    /// The core module of the built-in table: the number-type tags and constants that 038 copies,
    /// and the string, type-test, rounding and logarithm built-ins.
    /// </summary>
    public class values
    {
        public static object mc_ℤ = new StrVal("ℤ");
        public static object mc_ℝ = new StrVal("ℝ");
        public static object mc_ℚ = new StrVal("ℚ");
        public static object mc_ℂ = new StrVal("ℂ");
        public static object mc_undefined = new StrVal("undefined");
        public static object mc_NaN = NumVal.NaN;
        public static object mc_γ = new NumVal(0.57721566490153286);
        public static object __n813dd2caebf455d3d08e4dbd = new NumVal(1e307);
        public static object mc_π = new NumVal(Math.PI);
        public static object mc_e = new NumVal(Math.E);

        private static string Str(object o, uint arg)
        {
            string s = (o as DimVal)?.IsString;
            if (s == null) AppException.Raise("must be a string", arg);
            return s;
        }

        private static NumVal Num(object o, uint arg)
        {
            NumVal n = o as NumVal;
            if (n == null) AppException.Raise("must be a scalar", arg);
            return n;
        }

        private static object Bool(bool b) { return new NumVal(b ? 1 : 0); }

        public static object mc_IsArray(object v) { return Bool(v is MatVal); }

        public static object mc_IsScalar(object v) { return Bool(v is NumVal); }

        public static object mc_IsString(object v) { return Bool((v as DimVal)?.IsString != null); }

        public static object mc_IsNaN(object v)
        {
            NumVal n = v as NumVal;
            return Bool(n != null && (double.IsNaN(n.Real) || double.IsNaN(n.Imag)));
        }

        /// <summary>concat(S1, S2, ...): the strings (or vectors of strings) joined.</summary>
        public static object mc_concat(object args)
        {
            StringBuilder b = new StringBuilder();
            object[] a = (object[])args;
            for (int k = 0; k < a.Length; k++)
            {
                MatVal m = a[k] as MatVal;
                if (m == null) b.Append(Str(a[k], (uint)k + 1));
                else for (int i = 0; i < m.Isize; i++) b.Append(Str(m.get(i), (uint)k + 1));
            }
            return new StrVal(b.ToString());
        }

        /// <summary>error(S): raises the error S.</summary>
        public static object mc_error(object s) { return AppException.Raise(Str(s, 1)); }

        public static object mc_strlen(object s) { return new NumVal(Str(s, 1).Length); }

        /// <summary>substr(S, m, n): n characters of S from position m, counted from origin.</summary>
        public static object mc_substr(int origin, object s, object m, object n)
        {
            string t = Str(s, 1);
            int from = ((DimVal)m).asInt(2) - origin, len = ((DimVal)n).asInt(3);
            if (from < 0 || len < 0) AppException.Raise("must be non-negative", from < 0 ? 2u : 3u);
            if (from >= t.Length) return new StrVal("");
            return new StrVal(t.Substring(from, Math.Min(len, t.Length - from)));
        }

        /// <summary>search(S, SubS, m): the position of SubS in S from position m (origin based), or origin - 1.</summary>
        public static object mc_search(int origin, object s, object sub, object m)
        {
            string t = Str(s, 1), u = Str(sub, 2);
            int from = ((DimVal)m).asInt(3) - origin;
            if (from < 0) AppException.Raise("must be non-negative", 3);
            int i = from > t.Length ? -1 : t.IndexOf(u, from, StringComparison.Ordinal);
            return new NumVal(i + origin);
        }

        /// <summary>num2str(z): the number as a string (complex as a+bi).</summary>
        public static object mc_num2str(object z)
        {
            NumVal n = Num(z, 1);
            string r = n.Real.ToString("R", CultureInfo.InvariantCulture);
            if (n.Imag != 0) r += (n.Imag < 0 ? "-" : "+") + Math.Abs(n.Imag).ToString("R", CultureInfo.InvariantCulture) + "i";
            return new StrVal(r);
        }

        /// <summary>round(x, [n]): x rounded to n decimal places (n may be negative), half away from zero.</summary>
        public static object mc_round(object x, object n)
        {
            NumVal v = Num(x, 1);
            int k = n == null ? 0 : ((DimVal)n).asDimlessInt();
            Func<double, double> f = d =>
            {
                double s = Math.Pow(10, k);
                return k >= 0 ? Math.Round(d * s, MidpointRounding.AwayFromZero) / s : Math.Round(d / Math.Pow(10, -k), MidpointRounding.AwayFromZero) * Math.Pow(10, -k);
            };
            return new NumVal(f(v.Real), f(v.Imag), v.m_dim);
        }

        /// <summary>signum(z, [x]): z / |z|, 1 at z = 0; with x, 0 where |z| is below x.</summary>
        public static object mc_signum(object z, object x)
        {
            NumVal v = Num(z, 1);
            double a = Math.Sqrt(v.Real * v.Real + v.Imag * v.Imag);
            if (x != null && a < Num(x, 2).asReal(2)) return new NumVal(0);
            return a == 0 ? new NumVal(1) : new NumVal(v.Real / a, v.Imag / a);
        }

        /// <summary>log(z, [b]): the logarithm of z to base b (10), complex where z is.</summary>
        public static object mc_log(object z, object b)
        {
            NumVal v = Num(z, 1);
            Dim.Id(v.m_dim, 1);
            if (v.Real == 0 && v.Imag == 0) AppException.Raise("can't take the logarithm of zero", 1);
            double bb = 10;
            if (b != null)
            {
                NumVal w = Num(b, 2);
                Dim.Id(w.m_dim, 2);
                bb = w.asReal(2);
                if (bb <= 0 || bb == 1) AppException.Raise("must be a positive base other than 1", 2);
            }
            System.Numerics.Complex c = System.Numerics.Complex.Log(new System.Numerics.Complex(v.Real, v.Imag)) / Math.Log(bb);
            return new NumVal(c.Real, c.Imaginary);
        }
    }
}
