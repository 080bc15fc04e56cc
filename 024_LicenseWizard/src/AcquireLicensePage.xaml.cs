/*
 * Fetches a license through a LicenseService when Next is pressed, then reacts to the service's
 * property notifications instead of navigating straight away. When the service reports completion,
 * the license text is saved to a file and that file is installed for every product marked as
 * requested; only then does the wizard move on. Failures become the service's ErrorMessage, which
 * is mirrored into the serviceError control. OnNavigated clears the service state so that a
 * revisit starts from nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LicenseWizard.Model;

namespace LicenseWizard
{
	/// <summary>
	/// Interaction logic for AcquireLicensePage.xaml
	/// </summary>
	public partial class AcquireLicensePage
	{
		private readonly LicenseService _licenseService = new LicenseService();

		public AcquireLicensePage()
		{
			InitializeComponent();

            LicenseService.Resources = Resources;
			LicenseService.PropertyChanged += LicenseServicePropertyChanged;
		}

        public LicenseService LicenseService
        {
            get { return _licenseService; }
        }

		void LicenseServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Every ErrorMessage change is copied to the control, including the null set by
			// OnNavigated, which clears any shown error.
			if (e.PropertyName.Equals("ErrorMessage"))
			{
				serviceError.ErrorMessage = LicenseService.ErrorMessage;
			}
			// Only a change to true triggers saving, so the reset to false in OnNavigated does
			// nothing here.
			if (e.PropertyName.Equals("IsComplete") && LicenseService.IsComplete)
			{
				// save the .lic file away in a well known place.

				try
				{
					string licFile = ProductSpy.SaveLicense(LicenseService.LicenseText);

					foreach (Model.ProductInfo product in UserData.InstalledProducts.Where(product => product.IsLicenseRequested))
					{
						try
						{
							// Every requested product is given the same saved file path.
							ProductSpy.InstallLicense(product, global::Valbeza.License.LicenseUriType.File, licFile, UserData);
						}
						catch (Exception ex)
						{
							// The product list is refreshed even on failure, so it shows what was
							// installed so far; the return skips the remaining products and
							// navigation.
							UserData.InstalledProducts = ProductSpy.InstalledProducts;
                            LicenseService.ErrorMessage = string.Format(Resources["error.cannot.install.license"] as string, product.FullName, ex.Message);
							return;
						}
					}

					UserData.InstalledProducts = ProductSpy.InstalledProducts;
					// This calls the base class directly because this class's own NextPageExecuted
					// starts a new license request instead of navigating.
					base.NextPageExecuted(this, null);
				}
				catch (Exception ex)
				{
					// This also catches failures from the refresh and navigation steps above, not
					// only from saving.
					UserData.InstalledProducts = ProductSpy.InstalledProducts;
                    LicenseService.ErrorMessage = string.Format(Resources["error.cannot.save.license"] as string, ex.Message);
				}
			}
		}

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
		{
			// DataContext must be a PageModel, or this throws a NullReferenceException.
			LicenseService.BeginGetLicense((DataContext as PageModel).UserData);
		}

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
            base.NextPageCanExecute(sender, e);
            // Next is disabled while the service is busy, and otherwise needs at least one
            // requested product; for example, three products with none requested give a count of
            // 0, which disables Next.
            e.CanExecute &= !LicenseService.IsBusy;
            if (e.CanExecute)
			{
				int requestCount = UserData.InstalledProducts.Count(product => product.IsLicenseRequested);
				e.CanExecute = (requestCount > 0);
			}
		}

        internal override void OnNavigated()
        {
            LicenseService.IsComplete = false;
            LicenseService.CurrentAction = null;
            LicenseService.ErrorMessage = null;
            LicenseService.LicenseText = null;
            LicenseService.ProgressPercentage = 0;
        }

        void CancelExecuted(object sender, ExecutedRoutedEventArgs e)
		{
            // The pending text is set before Cancel so it is showing while the cancellation runs.
            LicenseService.CurrentAction = Resources["action.cancel.pending"] as string; 
            LicenseService.Cancel();
		}

        void CancelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel stays enabled even when no request is running.
            e.CanExecute = true;
        }
    }
}
