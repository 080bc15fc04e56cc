/*
 * Decides whether the quality agent manager may send reports and keeps it updated. For license
 * types other than PRIME_MC and PrimeEducation the OptOutQualityAgent setting decides, while for
 * those two sending stays enabled. The decision is recomputed whenever the license manager's
 * LicenseType or that setting changes. DisableQualityAgentManager can force sending off without
 * losing the computed value.
 */
using System.ComponentModel;
using Valbeza.License;
using Valbeza.QualityAgentManager;
using Spirit.Properties;

namespace Spirit
{
    public class OptOutQualityAgentHandler
    {
        private readonly ILicenseManager _licenseManager;
        private readonly Settings _settings;

        private readonly IQualityAgentManager _qualityAgentManager;
        private bool _disableQualityAgentManager;
        /// <summary>
        /// Starts true, but the constructor overwrites it from the current license and setting
        /// before any handler is attached.
        /// </summary>
        private bool _isReportSendingEnabled = true;

        public OptOutQualityAgentHandler(IQualityAgentManager qualityAgentManager)
        {
            this._licenseManager = Valbeza.License.LicenseManager.Instance;
            this._settings = Settings.Default;
            this._qualityAgentManager = qualityAgentManager;

            UpdateIsReportSendingEnabled();
            BindToPropertyChange();
        }

        public bool IsReportSendingEnabled
        {
            get { return _isReportSendingEnabled; }
            private set
            {
                _isReportSendingEnabled = value;
                // While disabled the value is still recorded, so clearing
                // DisableQualityAgentManager later pushes the current decision.
                if(!DisableQualityAgentManager)
                {
                    _qualityAgentManager.IsReportSendingEnabled = _isReportSendingEnabled;
                }
            }
        }

        public bool DisableQualityAgentManager
        {
            private get
            {
                return _disableQualityAgentManager;
            }
            set
            {
                _disableQualityAgentManager = value;
                if (_disableQualityAgentManager)
                {
                    _qualityAgentManager.IsReportSendingEnabled = false;
                }
                else
                {
                    _qualityAgentManager.IsReportSendingEnabled = IsReportSendingEnabled;
                }
            }
        }

        private void BindToPropertyChange()
        {
            _licenseManager.PropertyChanged += OnPropertyChanged;
            _settings.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // && binds tighter than ||, so each sender is matched only with its own property name.
            if(sender == _licenseManager && e.PropertyName == "LicenseType" ||
                sender == _settings && e.PropertyName == "OptOutQualityAgent")
            {
                UpdateIsReportSendingEnabled();
            }
        }

        private void UpdateIsReportSendingEnabled()
        {
            // Example: with any other license and OptOutQualityAgent true, sending becomes false.
            bool shouldCheckOptOut = _licenseManager.LicenseType != LicenseType.PRIME_MC &&
                                     _licenseManager.LicenseType != LicenseType.PrimeEducation;

            if (shouldCheckOptOut)
            {
                IsReportSendingEnabled = !_settings.OptOutQualityAgent;
            }
            else
            {
                IsReportSendingEnabled = true;
            }
        }
    }
}
