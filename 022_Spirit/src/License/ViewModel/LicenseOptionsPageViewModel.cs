/*
 * View model for the license options page that exposes whether license data was modified and
 * forwards requests to open the license wizard to a license manager. Both fields are static, so
 * every instance shares the same flag and the manager passed to the most recent constructor.
 */
using Valbeza.Controls.Core;
using Valbeza.License;

namespace Spirit.License.ViewModel
{
	class LicenseOptionsPageViewModel : ViewModelBase, ILicenseOptionsPageViewModel
	{
		#region Private Fields
		private static ILicenseManager _licenseManager;
		private static bool _isLicenseDataModified;
		#endregion

		#region Public Properties
		/// <summary>
		/// Names of the properties that raise change notifications.
		/// </summary>
		public static class PropertyNames
		{
			public const string IsLicenseDataModified = "IsLicenseDataModified";
		}

		/// <summary>
		/// Get/Set IsLicenseDataModified.
		/// </summary>
		public bool IsLicenseDataModified
		{
			get
			{
				return _isLicenseDataModified;
			}
			set
			{
				// Notifies only on an actual change, so setting the same value twice raises no
				// event.
				if(_isLicenseDataModified!=value)
				{
					_isLicenseDataModified = value;
					FirePropertyChanged(PropertyNames.IsLicenseDataModified);
				}
			}
		}
		#endregion

		#region LifeCycle
		public LicenseOptionsPageViewModel(ILicenseManager licenseManager)
		{
			_licenseManager = licenseManager;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Launch the license wizard
		/// </summary>
		public  void LaunchLicenseWizard()
		{
			_licenseManager.LaunchLicenseWizard();
		}
		#endregion

		#region Private Methods
		private void FirePropertyChanged( string propertyName)
		{
			OnPropertyChanged(propertyName);
		}
		#endregion
	}
}
