using System;

namespace Valbeza
{
    public static partial class DebugTools
    {
        /// <summary>
        /// While set, a failed DevAssert throws DevAssertionException instead of stopping at the
        /// debugger's dialog: an unattended run (the UI test runner) records it and goes on.
        /// </summary>
        public static bool ReplaceAssertionWithException { get; set; }

        private static void ThrowIfReplaced(string message)
        {
            if (ReplaceAssertionWithException) throw new DevAssertionException(message ?? "Assertion failed");
        }
    }

    public class DevAssertionException : Exception
    {
        public DevAssertionException(string message) : base(message)
        {
        }
    }
}
