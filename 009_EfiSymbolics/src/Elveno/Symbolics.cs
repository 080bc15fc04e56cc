using System;
using System.Globalization;
using System.Text;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    /// <summary>
    /// The symbolic bridge's glue: worksheet values as MuPAD text, the symbolic matrices, and the
    /// calls into the symbolic engines (the MuPAD kernel and the Axiom interpreter, outside
    /// programs; see stubs/SymbolicEngine). An engine's error comes back as an AppException.
    /// </summary>
    public static class Symbolics
    {
        public static object mc_mupad_eval(object text)
        {
            try {
                return MuPadKernel.Evaluate((string)text);
            } catch (Exception e) {
                return AppException.Raise(e.Message);
            }
        }

        /// <summary>
        /// The transcript of the Axiom step that runs text.
        /// </summary>
        public static object mc_axiom_eval(object text)
        {
            try {
                return AxiomInterpreter.Run((string)text);
            } catch (Exception e) {
                return AppException.Raise(e.Message);
            }
        }

        static string Number(double x)
        {
            return x.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A worksheet value as MuPAD text: a number (a + b*I when complex), a string, or a matrix
        /// matrix([[...], ...]) of its elements.
        /// </summary>
        public static string to_symbolic_string(object v)
        {
            NumVal n = v as NumVal;
            if ((object)n != null) {
                string re = Number(n.Data.rp);
                return n.Data.ip == 0 ? re : "(" + re + " + " + Number(n.Data.ip) + "*I)";
            }
            StrVal s = v as StrVal;
            if ((object)s != null) {
                return "\"" + _mupad_escape(s.m_string) + "\"";
            }
            MatVal m = v as MatVal;
            if ((object)m != null) {
                StringBuilder sb = new StringBuilder("matrix([");
                for (int i = 0; i < m.Rows; i++) {
                    sb.Append(i == 0 ? "[" : ", [");
                    for (int j = 0; j < m.Cols; j++) {
                        sb.Append(j == 0 ? "" : ", ").Append(to_symbolic_string(m.get(i, j)));
                    }
                    sb.Append("]");
                }
                return sb.Append("])").ToString();
            }
            return (string)AppException.Raise("no symbolic form for " + v);
        }

        /// <summary>
        /// The value text times the unit: (v)*mc_unit, the unit named as a variable.
        /// </summary>
        public static object unitMonomial(object value, string unit)
        {
            return "(" + (string)value + ")*" + (string)EfiSymbolicsMuPadMap.values.to_mupad(EfiSymbolicsMuPadMap.VariableOnly.singleton, EfiSymbolicsMuPadMap.values.mangle_hex(unit));
        }

        /// <summary>
        /// The text with '\' and '"' escaped, as it stands between the quotes of a MuPAD string.
        /// </summary>
        public static string _mupad_escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// True for the text of a nonzero number.
        /// </summary>
        public static bool to_bool(string s)
        {
            return Core.parse_number(s) != 0;
        }

        public static object _sym_new_matrix(int rows, int cols)
        {
            return new MatVal(rows, cols);
        }

        /// <summary>
        /// The matrix grown to hold rows by cols (it never shrinks), new cells set to fill.
        /// </summary>
        public static object _sym_ensure_size(MatVal m, int rows, int cols, object fill)
        {
            if (m.Rows >= rows && m.Cols >= cols) {
                return m;
            }
            return _sym_realloc(m, rows, cols, fill);
        }

        /// <summary>
        /// A copy of the matrix of at least rows by cols, its cells kept and new cells set to fill.
        /// </summary>
        public static object _sym_realloc(MatVal m, int rows, int cols, object fill)
        {
            int r = Math.Max(rows, m.Rows), c = Math.Max(cols, m.Cols);
            MatVal b = new MatVal(r, c);
            for (int i = 0; i < r; i++) {
                for (int j = 0; j < c; j++) {
                    b.set(i, j, i < m.Rows && j < m.Cols ? m.get(i, j) : fill);
                }
            }
            return b;
        }
    }
}
