/*
 * Lets the user choose where a license comes from: a server, a file, or typed source text. On
 * Next, the chosen kind and a source string are built from the matching fields and installed for
 * each requested product. Install failures collect in Error, which blocks navigation. Next is
 * enabled only when at least one product is requested and the checked choice has valid input. The
 * radio buttons and their fields stay linked: focusing a field checks its radio, and checking a
 * radio focuses its field and greys out the others' text.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LicenseWizard.Model;

namespace LicenseWizard
{
	/// <summary>
	/// Interaction logic for ConfigureLicensePage.xaml
	/// </summary>
	public partial class ConfigureLicensePage
	{
		private Brush _textForegroundBrush;
		private string _errorMessage;

		public ConfigureLicensePage()
		{
			InitializeComponent();
			// The original text brush is saved so the active fields can get it back after being
			// greyed.
			_textForegroundBrush = LICENSE_SERVER.Foreground;
		}

		public string Error
		{
			get { return _errorMessage; }
			set
			{
				_errorMessage = value;
				FirePropertyChanged("Error");
			}
		}

        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
		{
			// TrialUse is the fallback when no choice is checked, with a null source string.
			global::Valbeza.License.LicenseUriType licUriType = global::Valbeza.License.LicenseUriType.TrialUse;
			string licSourceString = null;
			Error = null;

			if (SERVER_CHOICE.IsChecked == true)
			{
				licUriType = global::Valbeza.License.LicenseUriType.Server;
				// The server source is port@host; for example, port "27000" and server "lichost"
				// give "27000@lichost".
				licSourceString = LICENSE_PORT.Text + "@" + LICENSE_SERVER.Text;
			}
			else if (FILE_CHOICE.IsChecked == true)
			{
				licUriType = global::Valbeza.License.LicenseUriType.File;
				licSourceString = LICENSE_FILE.Text;
			}
            else if (SOURCE_CHOICE.IsChecked == true)
            {
                licUriType = global::Valbeza.License.LicenseUriType.Source;
                licSourceString = LICENSE_SOURCE.Text;
            }

			// A failure does not stop the loop, so Error ends up holding only the last failure
			// message.
			foreach (Model.ProductInfo productInfo in UserData.InstalledProducts.Where(productInfo => productInfo.IsLicenseRequested))
			{
				try
				{
					ProductSpy.InstallLicense(productInfo, licUriType, licSourceString, UserData);
				}
				catch (Exception ex)
				{
                    Error = string.Format(Resources["error.cannot.install.license"] as string, productInfo.FullName, ex.Message);
				}
			}

			// The product list is refreshed whether or not any install failed.
			UserData.InstalledProducts = ProductSpy.InstalledProducts;
			if (null == Error)
			{
                base.NextPageExecuted(target, e);
			}
		}

        override internal void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
		    base.NextPageCanExecute(sender, e);
            int requestedCount = UserData.InstalledProducts.Count(product => product.IsLicenseRequested);
            e.CanExecute = e.CanExecute && (requestedCount > 0);
			// ValidateInput runs only if the earlier checks already allowed Next.
			e.CanExecute = e.CanExecute && ValidateInput();
		}

		private bool ValidateInput()
		{
			// Each choice is null-checked, so validation returns false rather than throwing if it
			// runs before the named controls are assigned.
			if (null != SERVER_CHOICE)
			{
				if (SERVER_CHOICE.IsChecked == true)
				{
					if (null == LICENSE_SERVER.Text || LICENSE_SERVER.Text.Trim().Length < 1)
						return false;

					// The trimmed port needs at least four characters, so "80" fails and "8080"
					// passes; the characters are not checked to be digits.
					if (null == LICENSE_PORT.Text || LICENSE_PORT.Text.Trim().Length < 4)
						return false;

					return true;
				}
			}

			if (null != FILE_CHOICE)
			{
				if (FILE_CHOICE.IsChecked == true)
				{
					// The file must exist when checked, and its path is used untrimmed.
					if (null == LICENSE_FILE.Text || !File.Exists(LICENSE_FILE.Text))
						return false;

					return true;
				}
			}

            if (null != SOURCE_CHOICE)
            {
                if (SOURCE_CHOICE.IsChecked == true)
                {
                    if (null == LICENSE_SOURCE.Text || LICENSE_SOURCE.Text.Trim().Length < 1)
                        return false;

                    return true;
                }          
            }
			// With no choice checked, validation fails, so Next stays disabled.
			return false;
		}

        internal override void OnNavigated()
        {         
        }

		private void BrowseButtonClicked(object sender, RoutedEventArgs e)
		{
			string initialDirectory;
			// Empty or malformed path text can make GetDirectoryName throw; that case and a
			// missing directory both fall back to ProductSpy.LicenseDirectory.
			try
			{
				initialDirectory = Path.GetDirectoryName(LICENSE_FILE.Text);
				if (!Directory.Exists(initialDirectory))
				{
					initialDirectory = ProductSpy.LicenseDirectory;
				}
			}
			catch (Exception)
			{
				initialDirectory = ProductSpy.LicenseDirectory;
			}

			var dialog = new Microsoft.Win32.OpenFileDialog()
			{
                Title = (string)Resources["BrowseForLicense"],
                Filter = (string)Resources["LicenseFilesFilter"] + " (*.*)|*.*",
				InitialDirectory = initialDirectory
			};
			if (dialog.ShowDialog() == true)
			{
				LICENSE_FILE.Text = dialog.FileName;
				// Checking the radio runs FileChoiceChecked, which greys out the other fields.
				FILE_CHOICE.IsChecked = true;
			}
		}

		private void ServerChoiceChecked(object sender, RoutedEventArgs e)
		{
			// The field null check guards against the handler firing during InitializeComponent,
			// before the field is assigned.
			if (null != LICENSE_SERVER)
			{
				if (SERVER_CHOICE.IsChecked == true)
				{
					LICENSE_SERVER.Focus();
					LICENSE_SERVER.Foreground = _textForegroundBrush;
					LICENSE_PORT.Foreground = _textForegroundBrush;
					LICENSE_FILE.Foreground = Brushes.LightGray;
                    LICENSE_SOURCE.Foreground = Brushes.LightGray;
				}
			}
		}

		private void FileChoiceChecked(object sender, RoutedEventArgs e)
		{
			if (null != LICENSE_FILE)
			{
				if (FILE_CHOICE.IsChecked == true)
				{
					LICENSE_FILE.Focus();
					LICENSE_SERVER.Foreground = Brushes.LightGray;
					LICENSE_PORT.Foreground = Brushes.LightGray;
					LICENSE_FILE.Foreground = _textForegroundBrush;
                    LICENSE_SOURCE.Foreground = Brushes.LightGray;
				}
			}
		}

        private void SourceChoiceChecked(object sender, RoutedEventArgs e)
        {
            if (null != LICENSE_SOURCE)
            {
                if (SOURCE_CHOICE.IsChecked == true)
                {
                    LICENSE_SOURCE.Focus();
                    LICENSE_SERVER.Foreground = Brushes.LightGray;
                    LICENSE_PORT.Foreground = Brushes.LightGray;
                    LICENSE_FILE.Foreground = Brushes.LightGray;
                    LICENSE_SOURCE.Foreground = _textForegroundBrush;
                }
            }
        }

		private void LicenseServerGotFocus(object sender, RoutedEventArgs e)
		{
			if (null != SERVER_CHOICE)
			{
				// Focusing a server field checks its radio, whose handler focuses LICENSE_SERVER
				// and restores the active colors.
				SERVER_CHOICE.IsChecked = true;
			}
		}

		private void LicensePortGotFocus(object sender, RoutedEventArgs e)
		{
			if (null != SERVER_CHOICE)
			{
				SERVER_CHOICE.IsChecked = true;
			}
			// Selecting all the port text lets typing replace it.
			LICENSE_PORT.SelectAll();
		}

		private void LicenseFileGotFocus(object sender, RoutedEventArgs e)
		{
			if(null != FILE_CHOICE)
			{
				FILE_CHOICE.IsChecked = true;
			}
		}

        private void LicenseSourceGotFocus(object sender, RoutedEventArgs e)
        {
            if (null != SOURCE_CHOICE)
            {
                SOURCE_CHOICE.IsChecked = true;
            }
        }
	}
}
