using System.Globalization;
using System.Text;
using Mpl.Run;

namespace EfiSymbolicsMuPadMap
{
    /// <summary>
    /// A worksheet name in the form that stands for a variable only (not a function).
    /// </summary>
    public class VariableOnly : Tag
    {
        public static VariableOnly singleton = new VariableOnly();
        public VariableOnly() : base(0) {}
        public override string ToString() { return "VariableOnly"; }
    }

    /// <summary>
    /// Worksheet names as MuPAD identifiers, and back: a name may hold any character, a MuPAD
    /// identifier only letters, digits and '_'.
    /// </summary>
    public class values
    {
        /// <summary>
        /// The name with each character other than an ASCII letter or digit written as _hex_, e.g.
        /// "x.1" gives "x_2e_1" and "a_b" gives "a_5f_b".
        /// </summary>
        public static object mangle_hex(object name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in (string)name) {
                if (c < 128 && char.IsLetterOrDigit(c)) sb.Append(c);
                else sb.Append('_').Append(((int)c).ToString("x", CultureInfo.InvariantCulture)).Append('_');
            }
            return sb.ToString();
        }

        /// <summary>
        /// The MuPAD identifier of a mangled name: variables (VariableOnly, the one kind) take the prefix mc_, which keeps them
        /// apart from MuPAD's own names (mc_x for x).
        /// </summary>
        public static object to_mupad(object kind, object mangled)
        {
            return "mc_" + (string)mangled;
        }

        /// <summary>
        /// The identifier as raw MuPAD input text.
        /// </summary>
        public static object hxraw(object identifier)
        {
            return (string)identifier;
        }
    }
}
