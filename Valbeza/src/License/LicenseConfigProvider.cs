using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Valbeza.License
{
    /// <summary>
    /// The machine's licence configuration: which product code each installed licence (by hash
    /// code) belongs to, in LicenseConfig.xml of the all-users configuration folder.
    /// </summary>
    public static class LicenseConfigProvider
    {
        private static string ConfigFile
        {
            get { return Path.Combine(AllUsersSettingsProvider.ConfigFolderName, "LicenseConfig.xml"); }
        }

        /// <summary>
        /// Records the product code for the licence with this hash code, replacing an earlier one.
        /// </summary>
        public static void SetProductCode(string hashCode, string productCode)
        {
            var file = ConfigFile;
            var document = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("licenses"));
            var license = document.Root.Elements("license").FirstOrDefault(e => (string)e.Attribute("hashCode") == hashCode);
            if (license == null)
            {
                license = new XElement("license", new XAttribute("hashCode", hashCode));
                document.Root.Add(license);
            }
            license.SetAttributeValue("productCode", productCode);
            document.Save(file);
        }
    }
}
