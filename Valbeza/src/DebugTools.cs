using System.Diagnostics;

namespace Valbeza
{
    /// <summary>
    /// Assertions for developers: they stop a debug build where a condition that should hold fails,
    /// and cost nothing in a release build.
    /// </summary>
    public static class DebugTools
    {
        public static void DevAssert(bool condition, string message)
        {
            Debug.Assert(condition, message);
        }
    }
}
