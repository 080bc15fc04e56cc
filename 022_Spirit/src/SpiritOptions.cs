/*
 * Settings object shared through one static instance, holding switches for the Integration and
 * Getting Started tabs. Both start on. Each setter goes through WpfUtils.SetPropertyAndNotify with
 * its public name constant, so bound UI hears of changes via PropertyChanged.
 */
namespace Spirit
{
    #region

    using System.ComponentModel;

    using Valbeza.Wpf;

    #endregion

    /// <summary>
    /// Holds a set of values that drive Spirit behavior.
    /// </summary>
    public class SpiritOptions : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// The constructor is public, so separate instances can exist beside Instance; they do not
        /// share its values.
        /// </summary>
        public SpiritOptions()
        {
            _EnableIntegrationTab = true;
            _EnableGettingStartedTab = true;
        }

        #endregion

        #region Private Data

        // Integration Behavior Options
        public const string EnableIntegrationTabPropertyName = "EnableIntegrationTab";
        /// <summary>
        /// These names must match the property names, or listeners that filter PropertyChanged by
        /// name will miss updates.
        /// </summary>
        public const string EnableGettingStartedTabPropertyName = "EnableGettingStartedTab";

        private bool _EnableIntegrationTab;
        private bool _EnableGettingStartedTab;

        #endregion

        #region Static instance

        // this instance is a singleton
        private static readonly SpiritOptions _instance = new SpiritOptions();

        #endregion

        #region Public properties

        /// <summary>
        /// The singleton instance of the SpiritOptions class.
        /// </summary>
        public static SpiritOptions Instance
        {
            // The object is created once when the type is initialized and is reused by every
            // caller.
            get
            {
                return _instance;
            }
        }

        public bool EnableIntegrationTab
        {
            get
            {
                return this._EnableIntegrationTab;
            }
            set
            {
                // The event's delegate is read at call time, so only handlers attached before this
                // set are passed along.
                WpfUtils.SetPropertyAndNotify(ref this._EnableIntegrationTab, value, this, this.PropertyChanged, EnableIntegrationTabPropertyName);
            }
        }

        public bool EnableGettingStartedTab
        {
            get
            {
                return this._EnableGettingStartedTab;
            }
            set
            {
                WpfUtils.SetPropertyAndNotify(ref this._EnableGettingStartedTab, value, this, this.PropertyChanged, EnableGettingStartedTabPropertyName);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
