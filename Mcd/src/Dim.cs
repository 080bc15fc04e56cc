/*
 * Represents physical units as eight integer exponents and interns each Dim built from exponents
 * through one locked dictionary, so unit checks elsewhere are plain reference comparisons. Mult,
 * Div, Pwr, Root and Parse each build a fresh exponent array and hand it to Make, which returns
 * the existing object when that combination was seen before. ToString writes the brace form that
 * Parse reads back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mpl.Run;

namespace Mcd
{
    /// <summary>
    /// A physical dimension: the exponents of the eight base quantities in units of 1/60000, so
    /// that roots stay exact. Dims are interned: equal exponents give the same object, and the
    /// dimensionless dim is Dim.identity. string_dim and mixed_matrix_dim mark string values and
    /// matrices whose elements do not share one dim.
    /// </summary>
    [Serializable]
    public sealed class Dim
    {
        /// <summary>
        /// An exponent of 1 is stored as 60000. Roots then stay whole numbers: a cube root of
        /// Length turns 60000 into 20000, and a square root turns 120000 into 60000.
        /// </summary>
        public const int Unit = 60000;
        /// <summary>
        /// The index into Names is the index into every exponent array, the lookup key of Parse and
        /// the label ToString prints. Reordering it changes the meaning of stored exponents.
        /// </summary>
        public static readonly string[] Names = { "Mass", "Length", "Time", "Current", "Temperature", "Luminosity", "Substance", "Money" };

        private static readonly Dictionary<string, Dim> s_interned = new Dictionary<string, Dim>();
        /// <summary>
        /// Must stay below s_interned, because static fields initialise in text order and Make
        /// needs the dictionary to exist already.
        /// </summary>
        public static readonly Dim identity = Make(new int[Names.Length]);
        /// <summary>
        /// These two have no exponent array and are not interned. They differ only by reference, so
        /// they must not reach Exponent or the arithmetic methods.
        /// </summary>
        public static readonly Dim string_dim = new Dim(null);
        public static readonly Dim mixed_matrix_dim = new Dim(null);

        private readonly int[] m_exp;

        private Dim(int[] exp)
        {
            m_exp = exp;
        }

        public int Exponent(int i)
        {
            return m_exp[i];
        }

        private static Dim Make(int[] exp)
        {
            // The key joins the exponents, so (0,60000,0,…) becomes "0,60000,0,0,0,0,0,0". The
            // array is stored as given, so callers pass a fresh array and never change it
            // afterwards.
            string key = string.Join(",", exp);
            lock (s_interned) {
                Dim d;
                if (!s_interned.TryGetValue(key, out d)) {
                    s_interned[key] = d = new Dim(exp);
                }
                return d;
            }
        }

        private static Dim Combine(Dim a, Dim b, int sign)
        {
            int[] r = new int[Names.Length];
            for (int i = 0; i < r.Length; i++) {
                // Div subtracts. Length (0,60000,0,…) divided by Time (0,0,60000,…) gives
                // (0,60000,-60000,…).
                r[i] = a.m_exp[i] + sign * b.m_exp[i];
            }
            return Make(r);
        }

        public static Dim Mult(Dim a, Dim b) { return Combine(a, b, 1); }

        public static Dim Div(Dim a, Dim b) { return Combine(a, b, -1); }

        public static Dim Pwr(Dim a, double p)
        {
            int[] r = new int[Names.Length];
            for (int i = 0; i < r.Length; i++) {
                double e = a.m_exp[i] * p;
                // An infinite p also makes a zero exponent NaN, because 0 times infinity is NaN.
                // Even the identity dim is then rejected.
                if (double.IsNaN(e) || double.IsInfinity(e) || Math.Abs(e) > int.MaxValue) {
                    AppException.Raise("units in exponent");
                }
                // Rounding absorbs floating error, such as 180000 × (1/3) landing just off 60000.
                // A seventh root has no exact result: 60000/7 rounds to 8571.
                r[i] = (int)Math.Round(e);
            }
            return Make(r);
        }

        /// <summary>
        /// With n = 0 the power is infinite, so the NaN check in Pwr rejects it.
        /// </summary>
        public static Dim Root(Dim a, double n) { return Pwr(a, 1.0 / n); }

        /// <summary>
        /// Raises "must be dimensionless" at argument arg unless d is dimensionless.
        /// </summary>
        public static Dim Id(Dim d, uint arg)
        {
            if ((object)d != (object)identity) {
                AppException.Raise("must be dimensionless", arg);
            }
            return d;
        }

        public static bool Id_b(Dim d) { return (object)d == (object)identity; }

        public static bool IsDimensioned(Dim d) { return (object)d != (object)identity; }

        public static bool Eq_b(Dim a, Dim b) { return (object)a == (object)b; }

        public static Dim Eq(Dim a, Dim b) { return Eq(a, b, uint.MaxValue); }

        /// <summary>
        /// Returns a when both dims match, else raises at argument arg; a null a (no dim yet) takes b.
        /// </summary>
        public static Dim Eq(Dim a, Dim b, uint arg)
        {
            // The casts to object bypass the overloaded operators. A null a means no dim has been
            // fixed yet, so b is taken, even when b is null as well.
            if ((object)a == null) {
                return b;
            }
            if ((object)a != (object)b) {
                AppException.Raise("the units in this expression do not match", arg);
            }
            return a;
        }

        public static void OnError(string what, Dim d, uint arg)
        {
            AppException.Raise(what == "bad_dimensions" ? "must be dimensionless" : what, arg);
        }

        /// <summary>
        /// Reads the form "Value {Mass 60000 Length -120000}" (any word before the brace).
        /// </summary>
        public static Dim Parse(string text)
        {
            int open = text.IndexOf('{'), close = text.LastIndexOf('}');
            if (open < 0 || close < open) {
                AppException.Raise("bad dimension: " + text);
            }
            // "Value {Mass 60000 Length -120000}" splits into Mass, 60000, Length, -120000, so
            // Mass gets 60000 and Length gets -120000.
            string[] parts = text.Substring(open + 1, close - open - 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int[] r = new int[Names.Length];
            // Tokens are read in name/number pairs. An odd trailing token is skipped.
            for (int i = 0; i + 1 < parts.Length; i += 2) {
                int k = Array.IndexOf(Names, parts[i]);
                int e = 0;
                if (k < 0 || !int.TryParse(parts[i + 1], out e)) {
                    AppException.Raise("bad dimension: " + text);
                }
                // A name that appears twice has its exponents added together.
                r[k] += e;
            }
            return Make(r);
        }

        /// <summary>
        /// The object casts keep this operator from calling itself.
        /// </summary>
        public static bool operator ==(Dim a, Dim b) { return (object)a == (object)b; }

        public static bool operator !=(Dim a, Dim b) { return (object)a != (object)b; }

        public override bool Equals(object o) { return (object)this == o; }

        /// <summary>
        /// The hash is built from the same joined exponents as the intern key, which agrees with
        /// reference equality.
        /// </summary>
        public override int GetHashCode() { return m_exp == null ? 0 : string.Join(",", m_exp).GetHashCode(); }

        public override string ToString()
        {
            if (m_exp == null) {
                return (object)this == (object)string_dim ? "Value {string}" : "Value {mixed}";
            }
            StringBuilder sb = new StringBuilder("Value {");
            string sep = "";
            for (int i = 0; i < m_exp.Length; i++) {
                // Zero exponents are left out, so identity prints "Value {}", which Parse turns
                // back into identity.
                if (m_exp[i] != 0) {
                    sb.Append(sep).Append(Names[i]).Append(' ').Append(m_exp[i]);
                    sep = " ";
                }
            }
            return sb.Append('}').ToString();
        }
    }
}
