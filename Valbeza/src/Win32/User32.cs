using System;
using System.Runtime.InteropServices;

namespace Valbeza.Win32
{
    /// <summary>
    /// Window-menu calls of user32.dll.
    /// </summary>
    public static class User32
    {
        /// <summary>System-menu command identifiers.</summary>
        public enum SC : uint
        {
            SC_MINIMIZE = 0xF020,
            SC_MAXIMIZE = 0xF030,
            SC_RESTORE = 0xF120
        }

        /// <summary>How DeleteMenu reads its position argument.</summary>
        public enum MF : uint
        {
            MF_BYCOMMAND = 0x0000
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);
    }
}
