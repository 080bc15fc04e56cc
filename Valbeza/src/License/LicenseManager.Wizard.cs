using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace Valbeza.License
{
    /// <summary>
    /// The members that the licence wizard calls.
    /// </summary>
    public partial class LicenseManager
    {
        /// <summary>
        /// True when the process runs with the administrators' role, which machine-wide licence
        /// settings need.
        /// </summary>
        public static bool IsRunningAsAdmin()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// One hash code per FEATURE or INCREMENT entry of a licence file: the hex SHA-1 of the entry
        /// with its continuation lines joined and its white space collapsed, so layout changes do
        /// not change it. An empty list when the file holds no entry.
        /// </summary>
        public static IList<string> GetLicenseHashCodesFromFile(string licenseFile)
        {
            var text = Regex.Replace(File.ReadAllText(licenseFile), @"\\\r?\n", " ");
            var hashCodes = new List<string>();
            using (var sha1 = SHA1.Create())
            {
                foreach (var line in text.Split('\n'))
                {
                    var entry = Regex.Replace(line, @"\s+", " ").Trim();
                    if (entry.StartsWith("FEATURE ") || entry.StartsWith("INCREMENT "))
                    {
                        var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(entry));
                        var hex = new StringBuilder();
                        foreach (var b in hash)
                        {
                            hex.Append(b.ToString("X2"));
                        }
                        hashCodes.Add(hex.ToString());
                    }
                }
            }
            return hashCodes;
        }
    }
}
