using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Valbeza.Win32
{
    /// <summary>
    /// Queries of the Windows Installer (msi.dll) about installed products.
    /// </summary>
    public static class MsiHelper
    {
        /// <summary>
        /// The installers' upgrade codes are not in the files: these stand for them until they are
        /// set to the real ones.
        /// </summary>
        public static readonly Guid Mathcad15UpgradeCode = new Guid("E2E0B72A-CFFF-47BA-B6AB-B6B431996C59");
        public static readonly Guid MathcadPrimeUpgradeCode = new Guid("51626488-363C-435A-A00D-B28069CB576D");

        /// <summary>
        /// Installer property names, as MsiGetProductInfo takes them.
        /// </summary>
        public enum InstallProperty
        {
            ProductName
        }

        private const int ERROR_SUCCESS = 0;
        private const int ERROR_MORE_DATA = 234;

        /// <summary>
        /// The product codes of every installation that shares the upgrade code. A machine without
        /// the Windows Installer has none.
        /// </summary>
        public static IEnumerable<string> EnumRelatedProducts(Guid upgradeCode)
        {
            var productCodes = new List<string>();
            try
            {
                var buffer = new StringBuilder(39);
                for (var index = 0; MsiEnumRelatedProducts(upgradeCode.ToString("B").ToUpperInvariant(), 0, index, buffer) == ERROR_SUCCESS; index++)
                {
                    productCodes.Add(buffer.ToString());
                }
            }
            catch (DllNotFoundException)
            {
            }
            return productCodes;
        }

        /// <summary>
        /// The property's value for the installed product, or null when the product or the
        /// property is unknown.
        /// </summary>
        public static string GetProductInfo(string productCode, InstallProperty property)
        {
            var length = 256;
            var buffer = new StringBuilder(length);
            var result = MsiGetProductInfo(productCode, property.ToString(), buffer, ref length);
            if (result == ERROR_MORE_DATA)
            {
                buffer = new StringBuilder(++length);
                result = MsiGetProductInfo(productCode, property.ToString(), buffer, ref length);
            }
            return result == ERROR_SUCCESS ? buffer.ToString() : null;
        }

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiEnumRelatedProducts(string lpUpgradeCode, int dwReserved, int iProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref int pcchValueBuf);
    }
}
