using System;

namespace Valbeza.Controls
{
    public static class AddonsUtilities
    {
        /// <summary>True on a 64-bit Windows, where 32-bit add-on hosts (such as the print spooler's SplWow64) run apart.</summary>
        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
