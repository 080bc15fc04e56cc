/*
 * Maps Environment.OSVersion's platform and version numbers onto OSVersions values, and tells
 * whether Windows is below version 5.1.
 */
using System;

namespace Valbeza
{
    /// <summary>Which operating system the program runs on.</summary>
    public static class SystemInfo
    {
        public static OSVersions OSVersion
        {
            get
            {
                var os = Environment.OSVersion;
                if (os.Platform == PlatformID.Unix || os.Platform == PlatformID.MacOSX)
                    return OSVersions.Unix;
                if (os.Platform != PlatformID.Win32NT)
                    return OSVersions.Unknown;
                var v = os.Version;
                // Version 5.0 gives Windows2000; any other 5.x gives WindowsXP.
                if (v.Major == 5)
                    return v.Minor == 0 ? OSVersions.Windows2000 : OSVersions.WindowsXP;
                // Version 6.0 gives WindowsVista and 6.1 gives Windows7; 6.2 and every higher 6.x
                // give Windows8.
                if (v.Major == 6)
                    return v.Minor == 0 ? OSVersions.WindowsVista : v.Minor == 1 ? OSVersions.Windows7 : OSVersions.Windows8;
                // Any major version above 6 gives Windows10; a major below 5 gives Unknown.
                return v.Major > 6 ? OSVersions.Windows10 : OSVersions.Unknown;
            }
        }

        /// <summary>True on a Windows older than XP (whose file dialogs lack the newer features).</summary>
        public static bool OsBeforeXp()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version < new Version(5, 1);
        }
    }
}
