/*
 * Exposes the license state of LicenseManager.Instance to bindings and re-raises its property
 * changes under the same names. It also offers a command that opens the license wizard. The
 * upgrade address comes from the vcard's SafeUrl, with a fixed fallback.
 */
using System.ComponentModel;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.License;

namespace Spirit.License.ViewModel
{
    /// <summary>
    /// A view model for the license error.
    /// </summary>
    public class LicenseErrorViewModel : ViewModelBase
    {
        private readonly ILicenseManager _licenseManager;
        private ICommand _activateLicenseCommand;

        public LicenseErrorViewModel()
        {
            _licenseManager = Valbeza.License.LicenseManager.Instance;
            // The handler is attached only when a manager instance exists.
            if (null != _licenseManager)
            {
                _licenseManager.PropertyChanged += LicensePropertyChanged;
            }
        }

        /// <summary>
        /// Only these three names are forwarded; changes to any other manager property are not
        /// relayed.
        /// </summary>
        private void LicensePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case PropertyNames.HasValidLicense:
                    OnPropertyChanged(PropertyNames.HasValidLicense);
                    break;
                case PropertyNames.DaysLeft:
                    OnPropertyChanged(PropertyNames.DaysLeft);
                    break;
                case PropertyNames.LicenseType:
                    OnPropertyChanged(PropertyNames.LicenseType);
                    break;
            }
        }

        public static string UpgradeLicenseSiteUrl
        {
            get
            {
                var url = Valbeza.VCard.VCardFactory.GetInstance().SafeUrl;
                // The fixed address is used when SafeUrl is null or empty.
                return string.IsNullOrEmpty(url) ? "http://www.upgrade.example/go/expressupgrade" : url;
            }
        }

        public bool HasValidLicense { get { return _licenseManager.HasValidLicense; } }

        public int? DaysLeft { get { return _licenseManager.DaysLeft; } }

        public LicenseType LicenseType { get { return _licenseManager.LicenseType; } }

        public ICommand ActivateLicenseCommand
        {
            // The command is created on first access and reused afterwards.
            get { return _activateLicenseCommand ?? (_activateLicenseCommand = new RelayCommand(ActivateLicense)); }
        }

        private void ActivateLicense(object obj)
        {
            _licenseManager.LaunchLicenseWizard();
        }

        /// <summary>
        /// These constants equal the names of the properties above, so re-raised notifications
        /// reach bindings to those properties.
        /// </summary>
        public static class PropertyNames
        {
            public const string HasValidLicense = "HasValidLicense";
            public const string DaysLeft = "DaysLeft";
            public const string LicenseType = "LicenseType";
        }
    }
}
