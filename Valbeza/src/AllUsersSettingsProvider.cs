using System;
using System.IO;

namespace Valbeza
{
    /// <summary>
    /// Settings shared by every user of the machine, kept under the common application data folder.
    /// </summary>
    public class AllUsersSettingsProvider
    {
        /// <summary>
        /// The machine-wide configuration folder of the Valbeza programs; created when missing.
        /// </summary>
        public static string ConfigFolderName
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valbeza");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
