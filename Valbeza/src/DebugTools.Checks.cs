using System.Diagnostics;

namespace Valbeza
{
    public static partial class DebugTools
    {
        /// <summary>Asserts that value is set; the result tells callers whether to go on.</summary>
        public static AssertionResult AssertNotNull(this object value, string message = null)
        {
            return DevAssert(value != null, message ?? "Unexpected null value.");
        }

        /// <summary>Asserts that condition does not hold.</summary>
        public static AssertionResult FailAssertionIf(bool condition, string message = null)
        {
            return DevAssert(!condition, message);
        }
    }
}
