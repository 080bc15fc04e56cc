using System;
using System.Globalization;
using System.Linq;

namespace Valbeza.Services.Scripting
{
    /// <summary>Script values as the test scripts' reports show them.</summary>
    public static class ScriptValueFormatting
    {
        /// <summary>The items in brackets, comma-separated, nested arrays in their own brackets: [1, 2.5, [a, b]].</summary>
        public static string ToStringFormatted(this Array array)
        {
            return "[" + string.Join(", ", array.Cast<object>().Select(item =>
            {
                var nested = item as Array;
                return nested != null ? nested.ToStringFormatted() : Convert.ToString(item, CultureInfo.InvariantCulture);
            })) + "]";
        }
    }
}
