using System.Diagnostics;

namespace Valbeza
{
    /// <summary>
    /// Assertions for developers: they stop a debug build where a condition that should hold fails,
    /// and cost nothing in a release build.
    /// </summary>
    public static partial class DebugTools
    {
        public static AssertionResult DevAssert(bool condition, string message = null)
        {
            Debug.Assert(condition, message);
            return new AssertionResult(condition);
        }
    }
}
