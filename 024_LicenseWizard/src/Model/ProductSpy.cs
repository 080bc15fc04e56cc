using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using Valbeza;
using Valbeza.IO;
using Valbeza.License;
using Valbeza.Win32;

namespace LicenseWizard.Model
{
   /// <summary>
   /// Spies to find Selnozo products installed
   /// </summary>
   public static class ProductSpy
   {
      #region Constants
      private const string Mathcad15BaseKey = @"Software\Selnozo\Mathcad 14";
      #endregion // Constants
      #region Properties
      /// <summary>
      /// Every read rescans MSI and the license settings, and the result is not cached.
      /// </summary>
      public static ICollection<ProductInfo> InstalledProducts
      {
         get { return FindProducts(); }
      }
      
      #endregion // Properties
      #region Methods
      
      
      /// <summary>
      /// Finds the products.
      /// </summary>
      /// <returns></returns>
      private static ICollection<ProductInfo> FindProducts()
      {
         var products = new List<ProductInfo>();
     
         // Currently, we support the following products:

         // Mathcad Classic
         // Mathcad Prime

         // Use the "upgrade code" key because there may be multiple installations of the
         // product, e.g., the normal installation and the uselicense installation.  Each
         // installation has a different product code, but the upgrade code should be the
         // same.  For some reason the license installation doesn't have a product name
         // associated with it (but, we really do want to configure it as though it did,
         // therefore the need to iterate through all of the product installations).
         var allProductUpgradeCodes = new Dictionary<ProductName, Guid>()
            {
               {ProductName.MathcadClassic, MsiHelper.Mathcad15UpgradeCode},
               {ProductName.MathcadPrime, MsiHelper.MathcadPrimeUpgradeCode}
            };

         foreach (var kvpProduct in allProductUpgradeCodes)
         {
            var productName = kvpProduct.Key;
            var productUpgradeCode = kvpProduct.Value;

            var productCodes = MsiHelper.EnumRelatedProducts(productUpgradeCode);

            foreach (var productCode in productCodes)
            {
               var productNameString = MsiHelper.GetProductInfo(productCode, MsiHelper.InstallProperty.ProductName);
               // Installations without a product name are skipped. In debug builds they also raise
               // an assertion.
               if (productNameString.IsNotEmpty())
               {
                  var product = new ProductInfo(productName, productNameString)
                     {
                        HasLicense = CheckLicense(productName),
                        CanConfigure = (productName != ProductName.MathcadClassic || LicenseManager.IsRunningAsAdmin())
                     };
                  // A license is requested only for products that need one and can be configured
                  // here.
                  product.IsLicenseRequested = product.NeedsLicense && product.CanConfigure;
                  // Relies on ProductInfo equality to keep repeat installations of one product
                  // from appearing twice.
                  if (!products.Contains(product))
                  {
                     products.Add(product);
                  }
               }
               else
               {
                  DebugTools.FailAssertion("No product name for product code {0}, product {1}", productCode,
                                           productName);
               }
            }
         }

         products.Sort();

         return products;
      }

      /// <summary>
      /// Installs the license provided.
      /// </summary>
      /// <param name="product">The product.</param>
      /// <param name="licensePathForm"></param>
      /// <param name="licenseFile"></param>
      /// <param name="data"></param>
      public static void InstallLicense(ProductInfo product, LicenseUriType licensePathForm, string licenseFile, CollectedData data)
      {
         switch (product.Name)
         {
            case ProductName.MathcadClassic:
            {
               // The 32-bit registry view must match the one CheckMathcad15License reads. The key
               // must already exist, or the write fails.
               SetHKLMKeyValue(@"Software\Selnozo\Mathcad 14\FlexLM", "LicensePath", licenseFile, RegistryView.Registry32);
               break;
            }
            case ProductName.MathcadPrime:
            {
               UpdateConfigFile(licensePathForm, licenseFile, data);
               break;
            }
         }
      }

      /// <summary>
      /// Never overwrites an existing license. It picks the first free name: MathcadLicense.dat,
      /// then MathcadLicense.1.dat, MathcadLicense.2.dat and so on, creating the directory if
      /// needed. Returns the full path.
      /// </summary>
      public static string SaveLicense(string licenseContent)
      {

         if (!Directory.Exists(LicenseDirectory))
         {
            Directory.CreateDirectory(LicenseDirectory);
         }

         var fileName = Path.Combine(LicenseDirectory, "MathcadLicense.dat");
         var count = 1;
         while (File.Exists(fileName))
         {
            fileName = Path.Combine(LicenseDirectory, $"MathcadLicense.{count}.dat");
            count++;
         }

         using (var stream = new FileStream(fileName, FileMode.Create))
         {
            using (var writer = new StreamWriter(stream))
            {
               // WriteLine appends a line break. StreamWriter writes UTF-8 without a byte-order
               // mark.
               writer.WriteLine(licenseContent);
            }
            stream.Close();
         }
         return fileName;
      }

      public static string LicenseDirectory
      {
         get { return Path.Combine(ConfigurationDirectory, "license"); }
      }

      #region AppConfig handling for Mathcad Prime

      private static string ConfigurationDirectory
      {
         get
         {
            // Config file needs to go to the config folder.  Use valbeza version of this since
            // it creates the dir if it doesn't exist
            return AllUsersSettingsProvider.ConfigFolderName;
         }
      }

      /// <summary>
      /// On first use, copies the config template from this assembly's folder. If the template is
      /// missing, File.Copy throws.
      /// </summary>
      private static string ConfigurationFile
      {
         get
         {
            var configFileName = "MathcadPrime.exe.config";
            var configFile = Path.Combine(ConfigurationDirectory, configFileName);
            if (!File.Exists(configFile))
            {
               var exeFolder = FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly());
               var sourceFile = Path.Combine(exeFolder, configFileName);
               File.Copy(sourceFile, configFile);
            }
            return configFile;
         }
      }

      private static Configuration MathcadPrimeConfiguration
      {
         get
         {
            var configFileMap = new ExeConfigurationFileMap
                                   {
                                      ExeConfigFilename = ConfigurationFile
                                   };
            return ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
         }
      }
      /// <summary>
      /// Edits the config XML directly. Only the value children of the LicensePathForm and
      /// LicensePath settings are replaced. The Valbeza.Properties.Settings element must exist.
      /// </summary>
      private static void UpdateConfigFile(LicenseUriType licensePathForm, string licensePath, CollectedData data)
      {
         XmlDocument xmlDocument = new XmlDocument();
         // With no resolver, loading never fetches DTDs or external entities.
         xmlDocument.XmlResolver = null;
         xmlDocument.Load(ConfigurationFile);
         var settingNodeList = xmlDocument.GetElementsByTagName("Valbeza.Properties.Settings");
         XmlElement settings = settingNodeList.Item(0) as XmlElement;
         var settingsList = settings.ChildNodes;
         // Every child of the settings element must be an element. A comment node there would fail
         // the cast.
         foreach (XmlElement setting in settingsList)
         {
            var key = setting.GetAttribute("name");
            switch (key)
            {
               case "LicensePathForm":
                  UpdateSettingValue(xmlDocument, setting, licensePathForm.ToString());
                  break;
               case "LicensePath":
                  UpdateSettingValue(xmlDocument, setting, licensePath);
                  break;
            }
         }
         xmlDocument.Save(ConfigurationFile);
         // Hash codes are updated only for a file-based, non-trial license with a known product
         // code.
         if (licensePathForm == LicenseUriType.File && data.ProductCode != null && !data.IsTrialRequest)
         {
            //Now we have installed a new license file we need to update the machines hashcodes for 
            //all products on the machine with the product name.  This is order to track the
            //product in the Grocery Store and in the customer portal.
            var productCodeString = data.ProductCode.ToString();
            //Get the hashcodes from the new file
            IList<string> hashcodes = LicenseManager.GetLicenseHashCodesFromFile(licensePath);
            if (hashcodes.IsNotEmpty())
            {
               hashcodes.Each(code => LicenseConfigProvider.SetProductCode(code, productCodeString));   
            }
         }
      }
    

      /// <summary>
      /// Expects the setting to already have a value child, which is replaced rather than edited.
      /// </summary>
      private static void UpdateSettingValue(XmlDocument xmlDoc, XmlElement setting, string value)
      {
         //Create a new node with the value we want.
         var valueNodeList = setting.GetElementsByTagName("value");
         XmlElement valueElement = valueNodeList.Item(0) as XmlElement;
         XmlElement newValue = xmlDoc.CreateElement("value");
         newValue.InnerText = value;
         //Replace old value with the new value
         setting.ReplaceChild(newValue, valueElement);
      }

      /// <summary>
      /// Reads through System.Configuration and reopens the file on each call. A missing section
      /// group, section or key throws, and callers catch this.
      /// </summary>
      private static string GetConfigValue(string key)
      {
         var configuration = MathcadPrimeConfiguration;
         var sectionGroup = configuration.GetSectionGroup("userSettings");
         var clientSettingsSection = (ClientSettingsSection) sectionGroup.Sections["Valbeza.Properties.Settings"];
         var setting = clientSettingsSection.Settings.Get(key);
         var node = setting.Value.ValueXml; 
         return node.InnerText;
      }
   
      #endregion //AppConfig handling for Mathcad Prime
   
      #region License Check
      private static bool CheckLicense(ProductName product)
      {
         switch (product)
         {
            case ProductName.MathcadClassic:
               return CheckMathcad15License();
            case ProductName.MathcadPrime:
               return CheckMathcadPrimeLicense();
            default:
               DebugTools.FailAssertion(product.ToString());
               return false;
         }
      }
      /// <summary>
      /// Any failure, including a missing template or missing settings, counts as unlicensed.
      /// </summary>
      private static bool CheckMathcadPrimeLicense()
      {
         try
         {
            //Since there are many ways for a license to be set we will look at both the Forms
            //value and the Path value.

            var licensePath = GetConfigValue("LicensePath");
            var licenseForm = GetConfigValue("LicensePathForm");
            LicenseUriType formEnum;
            // TryParse is case-sensitive here and also accepts numeric text. For example, "File"
            // parses but "file" does not.
            if (!Enum.TryParse(licenseForm, out formEnum))
            {
               return false;
            }
            switch (formEnum)
            {
               case LicenseUriType.File:
                  return File.Exists(licensePath);
               case LicenseUriType.Hostname:
               case LicenseUriType.Lservdat:
                  // A hostname or server path cannot be checked locally, so any non-empty value
                  // counts.
                  return !string.IsNullOrEmpty(licensePath);
               default:
                  return false;
            }
         }
         catch (Exception)
         {
            return false;
         }
      }

      /// <summary>
      /// Reads with the same 32-bit view that InstallLicense writes with.
      /// </summary>
      private static bool CheckMathcad15License()
      {
         try
         {
            //Check local mchcadserver key
            string licensePath = GetHKLMKeyValue(@"Software\Selnozo\Mathcad 14\FlexLM", "LicensePath", RegistryView.Registry32);
            if (string.IsNullOrEmpty(licensePath))
            {
               return false;
            }
            // The LicensePath can be either a network path (12345@myserver) or
            // a local file (filename.dat).  If it is a file then we need to 
            // validate the file still exists.  If it is a network path we have
            // no way of verifying.
            if (licensePath.Contains(@"@"))
            {
               return true;
            }
            return File.Exists(licensePath);
         }
         catch (Exception)
         {
            return false;
         }
      }

      #endregion //License Check
      #region Registry Functions
      private static string GetHKLMKeyValue(string key, string name, RegistryView view)
      {
         // An empty machine name opens the local hive in the requested view. Returns null when the
         // key or value is absent. A non-string value fails the cast, which the callers catch.
         using (var baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, string.Empty, view))
         {
            using (var subKey = baseKey.OpenSubKey(key))
            {
               return subKey != null ? (string)subKey.GetValue(name) : null;
            }
         }
      }

      private static void SetHKLMKeyValue(string key, string name, string value, RegistryView view)
      {
         using (var baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, string.Empty, view))
         {
            // Opens the key for writing. This needs admin rights, and a missing key fails at
            // SetValue.
            using (var subKey = baseKey.OpenSubKey(key, true))
            {
               subKey.SetValue(name, value);
            }
         }
      }

      #endregion // Registry Functions
      #endregion // Methods
   }
}
