using Microsoft.Win32;

namespace Valbeza.Controls
{
    /// <summary>
    /// What the add-on integration shows and reads: its command texts and whether VALBEZA Places
    /// is connected (the per-user value HKCU\Software\VALBEZA\Places, Connected, nonzero when it is).
    /// </summary>
    public static class AddonsProperties
    {
        public const string cmdTextOpenFromWC = "Open from VALBEZA Places";

        public static bool GetValbezaPlacesConnectionStatus()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\VALBEZA\Places"))
            {
                return key != null && key.GetValue("Connected") is int connected && connected != 0;
            }
        }
    }
}
