using System;

namespace Valbeza
{
    public static class FileManager
    {
        /// <summary>True for the extensions of the program's own package format: worksheet (.mcdx) and template (.mctx).</summary>
        public static bool IsPrimeExtension(string extension)
        {
            return string.Equals(extension, ".mcdx", StringComparison.OrdinalIgnoreCase)
                || string.Equals(extension, ".mctx", StringComparison.OrdinalIgnoreCase);
        }
    }
}
