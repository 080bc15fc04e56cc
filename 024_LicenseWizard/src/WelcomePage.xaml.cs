/*
 * Lets the user pick how to license the product and reports the pick to the main window through
 * SequenceType, whose setter raises a change notification on every assignment. Each radio handler
 * stores a fixed route key ("puchased", "trial", "free", "configure"), and the main window matches
 * those keys exactly. Option visibility comes from the command-line flags. Error reports missing
 * administrator rights when an installed product needs them.
 */
using System.Linq;
using System.Windows;
using LicenseWizard.Model;
using Valbeza.License;

namespace LicenseWizard
{
    public partial class WelcomePage
    {
        private readonly string _productName;
        private string _sequenceType;

        public WelcomePage()
        {
            // Joins the two parts with one space to form the displayed product name.
            _productName = string.Join(" ", new[] { "VALBEZA Mathcad", "Prime 4.0" });
            InitializeComponent();
        }

        /// <summary>
        /// Null means there is no problem; otherwise this is the localized not-admin text from the
        /// page resources.
        /// </summary>
        public string Error
        {
            get
            {
                if (!HasAdminRighsIfNeeded)
                {
                    return Resources["error.not.admin"] as string;
                }

                return null;
            }
        }

        public string ProductName
        {
            get { return _productName;}
        }

        public string SequenceType
        {
            get { return _sequenceType; }
            set
            {
                _sequenceType = value;
                // Notifies even when the value is unchanged, so choosing the same route again
                // still rebuilds it.
                FirePropertyChanged("SequenceType");
            }
        }

        public void SetupOptions(bool includeNoLicenseOption, bool includeTrialLicenseOption)
        {
            NoLicenseChoice.Visibility = includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            TrialLicenseChoice.Visibility = includeTrialLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            NoLicenseChoiceInfoButton.Visibility = includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            TrialLicenseChoiceInfoButton.Visibility = includeTrialLicenseOption ? Visibility.Visible : Visibility.Collapsed;
            // The shared label is shown when at least one of the two optional choices is visible.
            MathcadExpressLabel.Visibility = includeTrialLicenseOption || includeNoLicenseOption ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Admin rights are needed only if some installed product has the ProductName member tested
        /// below and still needs a license; otherwise this returns true without checking elevation.
        /// </summary>
        static bool HasAdminRighsIfNeeded
        {
            get
            {
                var needsAdminRights = ProductSpy.InstalledProducts.Any(product => product.Name == Model.ProductName.MathcadClassic && product.NeedsLicense);
                if (!needsAdminRights)
                {
                    return true;
                }

                return LicenseManager.IsRunningAsAdmin();
            }
        }

        void PurchasedLicenseChoiceChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // This spelling matches the main window's switch case exactly; changing only one side
            // would stop the purchased route from being selected.
            SequenceType = "puchased";
        }

        void TrialLicenseChoiceChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            SequenceType = "trial";
        }

        void NoLicenseChoiceChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            SequenceType = "free";
        }

        internal override void NextPageExecuted(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Records the trial choice in the shared user data before the base handler moves on.
            UserData.IsTrialRequest = SequenceType == "trial";

            base.NextPageExecuted(target, e);
        }

        void ShowPurchasedLicenseInfo(object sender, System.Windows.RoutedEventArgs e)
        {
            PurchasedLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ShowTrialLicenseChoiceInfo(object sender, System.Windows.RoutedEventArgs e)
        {
            TrialLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ShowNoLicenseChoiceInfo(object sender, System.Windows.RoutedEventArgs e)
        {
            NoLicenseChoiceInfoPopup.IsOpen = true;
        }

        void ConfigureExistingChoiceChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            SequenceType = "configure";
        }

        void ShowConfigureExistingChoiceInfo(object sender, System.Windows.RoutedEventArgs e)
        {
            ConfigureExistingChoiceInfoPopup.IsOpen = true;
        }
    }
}
