using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using Valbeza.Controls;
using Valbeza.License;
using Valbeza.Wpf;
using System.ComponentModel;
using System.Windows.Markup;

namespace Spirit
{
	/// <summary>
	/// Contains routed commands used by the VALBEZA.Integration components.
	/// </summary>
	public class IntegrationCommands : DependencyObject, INotifyPropertyChanged
	{
        /// <summary>
        /// RoutedCommand to initiate check-in of the active document
        /// </summary>
        public static readonly RoutedUICommand AutoCheckIn = new RoutedUICommand();

        /// <summary>
        /// RoutedCommand to initiate check-in of the active document
        /// </summary>
        public static readonly RoutedUICommand CustomCheckIn = new RoutedUICommand();

        /// <summary>
        /// RoutedCommand to initiate opening of a document from an integrated version control repository
        /// </summary>
        public static readonly RoutedUICommand OpenFromWC = new RoutedUICommand(Valbeza.Controls.AddonsProperties.cmdTextOpenFromWC, "OpenFromWC", typeof(SpiritMainWindow));

        /// <summary>
        /// RoutedCommand to initiate Check out
        /// </summary>
        public static readonly RoutedUICommand CheckOut = new RoutedUICommand();

        /// <summary>
        /// Undo Check out
        /// </summary>
        public static readonly RoutedUICommand UndoCheckOut = new RoutedUICommand();

        /// <summary>
        /// RoutedCommand to initiate the WorkgroupManager
        /// </summary>
        public static readonly RoutedUICommand WorkgroupManager = new RoutedUICommand();

		/// <summary>
		/// RoutedCommand to display WC specific server info
		/// </summary>
		public static readonly RoutedUICommand ServerManagerWC = new RoutedUICommand();

		/// <summary>
		/// RoutedCommand to display WC event log
		/// </summary>
		public static readonly RoutedUICommand EventManager = new RoutedUICommand();

		/// <summary>
		/// RoutedCommand to go to WorkgroupManager help
		/// </summary>
		public static readonly RoutedUICommand WorkgroupManagerHelp = new RoutedUICommand();

        /// <summary>
        /// Identifying property for the VALBEZAPlacesEnable property.
        /// </summary>
        public static readonly DependencyProperty VALBEZAPlacesEnableProperty =
            DependencyProperty.Register(
                "VALBEZAPlacesEnable", typeof(bool), typeof(IntegrationCommands),
                new PropertyMetadata(false, ValbezaPlacesEnableChanged));
        /// <summary>
        /// Instance of IntegrationCommands for DependencyProperty binding.  Instance must be static, but does not need to be a
        /// Singleton.
        /// </summary>
        private static readonly IntegrationCommands _instance = new IntegrationCommands();
        /// <summary>
        /// Constructor is ONLY for creating static instance.
        /// </summary>
        private IntegrationCommands()
        {
            // Because the registered default is false, this fires ValbezaPlacesEnableChanged only when
            // the connection status is true.
            VALBEZAPlacesEnable = AddonsProperties.GetValbezaPlacesConnectionStatus();
            // Assigned to the field directly, bypassing WcEnable's setter, so no PropertyChanged
            // is raised while the static instance is being built.
            _wcEnable = VALBEZAPlacesEnable;
        }

        /// <summary>
        /// Indicates if VALBEZA Places actions are currently enabled.
        /// </summary>
        public bool VALBEZAPlacesEnable
        {
            // As a DependencyObject, this instance may only be read or written on the thread that
            // first touched the class and created it.
            get
            {
                return (bool) GetValue(VALBEZAPlacesEnableProperty);
            }
            set
            {
                SetValue(VALBEZAPlacesEnableProperty, value);
            }

        }

        /// <summary>
        /// When VALBEZAPlacesEnable property is changed, update enablement of other addons that host can't do by their own decission
        /// </summary>
        private static void ValbezaPlacesEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // When Addons is still null, the new value is dropped, and this class does not forward
            // it again later.
            if (d is IntegrationCommands && SpiritMainWindow.Addons != null)
            {
                SpiritMainWindow.Addons.CallAddonsToEnableValbezaPlaces((bool) e.NewValue);
            }
        }

        /// <summary>
        /// Gets the Singleton instance of Integration Commands.
        /// </summary>
        public static IntegrationCommands Instance { get { return _instance; } }

        #region WC

        /// <summary>
        /// Backing field for WcEnable. After construction it is independent of VALBEZAPlacesEnable, so
        /// changing one does not update the other.
        /// </summary>
        private bool _wcEnable;

        /// <summary>
        /// Enable WC
        /// </summary>
        public bool WcEnable
        {
            get
            {
                return _wcEnable;
            }

            set
            {
                WpfUtils.SetPropertyAndNotify(ref _wcEnable, value, this, PropertyChanged, "WcEnable"); 
            }
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged members
	}
}
