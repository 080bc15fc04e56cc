using System.Globalization;
using System.Text;

namespace Engine
{
    public struct StringUtils
    {
        /// <summary>
        /// '%' and '_' are escaped so the '_' produced from a space stays distinguishable: "a b_c"
        /// becomes "a_b%_c".
        /// </summary>
        public static string MangleForXAML(string s)
	{
	    StringBuilder array = new StringBuilder();
	    int length = s.Length;
	    for (int i = 0; i < length; i++) {
		char c_1_ = s[i];
		if (c_1_ == ' ') {
		    array.Append('_');
		} else if (c_1_ == '%') {
		    array.Append("%%");
		} else if (c_1_ == '<') {
		    array.Append("%lt");
		} else if (c_1_ == '>') {
		    array.Append("%gt");
		} else if (c_1_ == '_') {
		    array.Append("%_");
		} else {
		    array.Append(c_1_);
		}
	    }
	    return array.ToString();
	}
        /// <summary>
        /// The boxed int, or long when out of int range, written by s; null when s is not a whole
        /// number.
        /// </summary>
        public static object ParseInt(string s)
	{
	    int i;
	    if (int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) {
		return i;
	    }
	    long l;
	    if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) {
		return l;
	    }
	    return null;
	}
    }
}
