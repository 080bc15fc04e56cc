// Stand-in for the licence client library's message texts (see LicenseImpl.cs): the refusals it gives.
using System.Collections.Generic;
using Valbeza.License;

namespace ValbezaLicensePlpf
{
    public class LicenseMessageDictionary : ILicenseMessageDictionary
    {
        public const string LicenseServerRefused = "LicenseServerRefused";
        public const string LicenseFileRefused = "LicenseFileRefused";

        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            { LicenseServerRefused, "The licence server refused the request: no licence is available." },
            { LicenseFileRefused, "The licence file holds no licence for this product." },
        };

        /// <summary>The text of the key; the key itself when it has none.</summary>
        public string GetMessage(string key)
        {
            string text;
            return key != null && Messages.TryGetValue(key, out text) ? text : key;
        }
    }
}
