/*
 * Holds the CurrentDirection name as a string and as a prebuilt PropertyPath for bindings.
 */
using System.Windows;

namespace Spirit
{
    public static class PropertyNames
    {
        public const string CurrentDirection = "CurrentDirection";

        public static readonly PropertyPath CurrentDirectionPath = new PropertyPath("CurrentDirection");
    }
}
