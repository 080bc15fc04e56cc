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
            if (!condition) ThrowIfReplaced(message);
            Debug.Assert(condition, message);
            return new AssertionResult(condition);
        }

        /// <summary>Writes the message to the trace listeners; the program goes on.</summary>
        public static void LogError(string message)
        {
            Trace.TraceError(message);
        }

        public static void LogAssert(bool condition, string message)
        {
            if (!condition) LogError(message);
        }

        /// <summary>
        /// Reports a state that should never be reached: stops a debug build with the formatted
        /// message; a release build goes on.
        /// </summary>
        public static void FailAssertion(string format = null, params object[] args)
        {
            Debug.Fail(format == null ? "Assertion failed" : args.Length == 0 ? format : string.Format(format, args));
        }

        /// <summary>True in a debug build of the program.</summary>
        public static bool IsDebug
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>AssertNotNull as a plain method, for callers that import DebugTools with using static.</summary>
        public static AssertionResult AssertNotNull(object value)
        {
            return AssertNotNull(value, null);
        }
    }
}
