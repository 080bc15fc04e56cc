/*
 * Reads the wizard's startup options from the command line, applies the requested culture to the
 * UI thread, and keeps the option values in read-only properties. The main window reads those
 * properties through Application.Current. Parsing goes through Parser.ParseArgumentsWithUsage into
 * LicenseWizardCommandLineArguments, whose attributes declare the option names and defaults. The
 * culture is applied before the other values are copied.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Valbeza.ThirdParty;

namespace LicenseWizard
{
    public partial class App
    {
        private void LicenseWizardStartup(object sender, StartupEventArgs e)
        {
            var commandLineParameters = e.Args;

            var commandLineArguments = new LicenseWizardCommandLineArguments();
            string errorMessage = "";
            // Each parser error is appended with a newline, so several problems appear together in
            // one message box.
            bool valid = Parser.ParseArgumentsWithUsage(commandLineParameters, commandLineArguments, error => errorMessage = errorMessage + error + Environment.NewLine);
            if (!valid)
            {
                MessageBox.Show(errorMessage);
                // Invalid arguments end the process with exit code 0 before any culture or
                // property is set, so the wizard window never opens.
                Environment.Exit(0);
            }

            SetupCultureInfo(commandLineArguments.Culture);

            PreferredHostId = commandLineArguments.HostId;
            InitialProductCode = commandLineArguments.ProductCode;
            DefaultLicenseType = commandLineArguments.DefaultLicenseType;
            IncludeNoLicenseOption = commandLineArguments.IncludeNoLicenseOption;
            IncludeTrialLicenseOption = commandLineArguments.IncludeTrialLicenseOption;
        }        

        /// <summary>
        /// A null or empty culture keeps the thread's current culture. A name that CultureInfo
        /// rejects throws before either assignment runs, so both cultures stay unchanged and only a
        /// notice is shown.
        /// </summary>
        static void SetupCultureInfo(string culture)
        {
            if (string.IsNullOrEmpty(culture))
            {
                return;
            }
            try
            {
                var cultureInfo = new CultureInfo(culture);
                // Culture and UI culture are both set so that formatting and localized resource
                // lookup use the same culture.
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (Exception)
            {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }

        public string PreferredHostId { get; private set; }
        public string InitialProductCode { get; private set; }
        public string DefaultLicenseType { get; private set; }
        public bool IncludeNoLicenseOption { get; private set; }
        public bool IncludeTrialLicenseOption { get; private set; }
    }

    /// <summary>
    /// Fields are filled by the parser according to their Argument attributes; DefaultValue gives
    /// the value meant for an option that is not supplied.
    /// </summary>
    public class LicenseWizardCommandLineArguments
    {
        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture", HelpText = "The culture to use for localization purposes.")]
        public string Culture;

        [Argument(ArgumentType.AtMostOnce, ShortName = "h", LongName = "hostId", HelpText = "The preferred host ID.")]
        public string HostId;

        /// <summary>
        /// The main window compares this value only with "trial", so any other text, including the
        /// default "purchased", leaves the trial choice unchecked.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "l", LongName = "licenseType", HelpText = "Default license option ('trial' or 'purchased').", DefaultValue = "purchased")]
        public string DefaultLicenseType;

        [Argument(ArgumentType.AtMostOnce, ShortName = "p", LongName = "productCode", HelpText = "Product code to prepopulate. Use with /l:purchased")]
        public string ProductCode;

        [Argument(ArgumentType.AtMostOnce, ShortName = "n", LongName = "includeNoLicenseOption", HelpText = "Include no license option to exit.", DefaultValue=false)]
        public bool IncludeNoLicenseOption;

        [Argument(ArgumentType.AtMostOnce, ShortName = "t", LongName = "includeTrialLicenseOption", HelpText = "Include trial license option.", DefaultValue = true)]
        public bool IncludeTrialLicenseOption;
    }
}
