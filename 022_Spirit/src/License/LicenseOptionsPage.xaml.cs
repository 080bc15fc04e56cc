/*
 * Shows and edits where the application gets its license: an enterprise server with a port, a
 * license file, or a source list, along with status, type and expiration. Values are copied from
 * the shared license manager into dependency properties that the page's text boxes are bound to.
 * Choosing a source or editing its text marks the data modified in the view model until Apply
 * hands the chosen source back to the manager. Apply, borrow and return show a wait cursor while
 * they call the manager. The page also copies a plain-text summary of its visible fields to the
 * clipboard, and reloads after the license wizard runs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using DevComponents.WpfRibbon;
using Microsoft.Win32;
using Valbeza.Controls;
using Valbeza.License;
using Spirit.License.ViewModel;
using System.Windows.Markup;

namespace Spirit.License
{
	public partial class LicenseOptionsPage : UserControl
	{
		public static readonly DependencyProperty LicenseURITypeProperty
			= DependencyProperty.Register("LicenseURIType", typeof(LicenseUriType), typeof(LicenseOptionsPage));

		public static readonly DependencyProperty LicenseServerAddressProperty
			= DependencyProperty.Register("LicenseServerAddress", typeof(string), typeof(LicenseOptionsPage));

		public static readonly DependencyProperty LicenseServerPortProperty
			= DependencyProperty.Register("LicenseServerPort", typeof(string), typeof(LicenseOptionsPage));

		public static readonly DependencyProperty LicenseFilePathProperty
			= DependencyProperty.Register("LicenseFilePath", typeof(string), typeof(LicenseOptionsPage));

        public static readonly DependencyProperty LicenseSourceListProperty
            = DependencyProperty.Register("LicenseSourceList", typeof(string), typeof(LicenseOptionsPage));

		/// <summary>
		/// The view model is created before InitializeComponent because the Checked and TextChanged
		/// handlers dereference ViewModel, and they may fire while the XAML is being loaded.
		/// </summary>
		public LicenseOptionsPage()
		{
			ConnectViewModel();

			InitializeComponent();
		}

		public override void EndInit()
		{
			// Loads the manager's data before the base completes initialization.
			InitConfiguration();
			base.EndInit();
		}

		private void SetIsLicenseDataModified(bool value)
		{
			ViewModel.IsLicenseDataModified = value;
		}

		private void InitConfiguration()
		{
			// Clears the modified flag first, then copies current values in; those assignments can
			// raise TextChanged and set the flag again.
			SetIsLicenseDataModified(false);
			UpdateDataFromLicenseManager();
		}

		private void UpdateDataFromLicenseManager()
		{
			// With no manager, the properties and text boxes keep whatever they already hold.
			if (LicenseManager != null)
			{
				LicenseServerAddress = LicenseManager.LicenseSourceInfo.Host;
				LicenseServerPort = LicenseManager.LicenseSourceInfo.Port.ToString();
				LicenseFilePath = LicenseManager.LicenseSourceInfo.FilePath;
				LicenseURIType = LicenseManager.LicenseSourceInfo.Type;
                LicenseSourceList = LicenseManager.LicenseSourceInfo.SourceList;
                licenseStatusTextBox.Text = (string)Resources[LicenseManager.HasValidLicense ? "LicenseStatusValid" : "LicenseStatusNotValid"];
                licenseTypeTextBox.Text = LicenseManager.LicenseType.ToString();
                // A null expiration date shows as an empty box rather than a date.
                licenseExpirationDateTextBox.Text = LicenseManager.ExpirationDate == null ? string.Empty : LicenseManager.ExpirationDate.Value.ToShortDateString();
			}			
		}

		public LicenseUriType LicenseURIType
		{
			get { return (LicenseUriType) GetValue(LicenseURITypeProperty); }
			set { SetValue(LicenseURITypeProperty, value); }
		}

		public string LicenseServerAddress
		{
			get { return (string) GetValue(LicenseServerAddressProperty); }
			set { SetValue(LicenseServerAddressProperty, value); }
		}

		public string LicenseServerPort
		{
			get { return (string) GetValue(LicenseServerPortProperty); }
			set { SetValue(LicenseServerPortProperty, value); }
		}

		public string LicenseFilePath
		{
			get { return (string) GetValue(LicenseFilePathProperty); }
			set { SetValue(LicenseFilePathProperty, value); }
		}

        public string LicenseSourceList
        {
            get { return (string)GetValue(LicenseSourceListProperty); }
            set { SetValue(LicenseSourceListProperty, value); }
        }

        public ILicenseOptionsPageViewModel ViewModel { get; private set; }

        /// <summary>
        /// This is the same shared instance that UpdateLicenseManager and the borrow and return
        /// handlers reach through Valbeza.License.LicenseManager.Instance.
        /// </summary>
        public ILicenseManager LicenseManager
        {
            get { return Valbeza.License.LicenseManager.Instance; }
        }

        /// <summary>
        /// Builds up to three groups: license details, then contract and order details, then the
        /// borrow date and the chosen source, with the status message last. A blank line follows
        /// each of the first two groups only if one of its labels was visible. For example, if only
        /// status and type are visible in the first group and nothing in the second, the text
        /// begins with two lines and a single blank line.
        /// </summary>
        public void CopyToClipboard()
        {
            StringBuilder sb = new StringBuilder();
            bool appended = false;
            AppendLine(licenseStatusLabel, licenseStatusTextBox, sb, ref appended);
            AppendLine(licenseTypeLabel, licenseTypeTextBox, sb, ref appended);
            AppendLine(licenseIssueDateLabel, licenseIssueDateTextBox, sb, ref appended);
            AppendLine(licenseExpirationDateLabel, licenseExpirationDateTextBox, sb, ref appended);
            AppendLine(licenseHostIdLabel, licenseHostIdTextBox, sb, ref appended);
            if (appended)
            {
                sb.AppendLine();
            }
            // Resets the flag so the second group's blank line depends only on its own labels.
            appended = false;
            AppendLine(serviceContractLabel, serviceContractBox, sb, ref appended);
            AppendLine(customerNumberLabel, customerNumberBox, sb, ref appended);
            AppendLine(saledOrderLabel, salesOrderBox, sb, ref appended);
            AppendLine(productCodeLabel, productCodeBox, sb, ref appended);
            if (appended)
            {
                sb.AppendLine();
            }
            if (licenseBorrowedUntilDateLabel.Visibility == Visibility.Visible && licenseBorrowedUntilDateLabel.Text != null)
            {
                sb.AppendLine(licenseBorrowedUntilDateLabel.Text);
            }
            // Only the checked source is written: the server as "label host:port", or the file as
            // "label path"; a source-list selection adds no line here.
            if (serverRadioButton.IsChecked == true)
            {
                sb.AppendLine(string.Format("{0} {1}:{2}", serverRadioButton.Content, serverAddressTextBox.Text, serverPortTextBox.Text));
            }
            else if (filePathRadioButton.IsChecked == true)
            {
                sb.AppendLine(string.Format("{0} {1}", filePathRadioButton.Content, filePathTextBox.Text));
            }
            sb.AppendLine();
            sb.AppendLine(string.Format("{0}", licenseStatusMessageTextBox.Text));

            Valbeza.WpfClipboard.Default.SetText(sb.ToString());
        }

        /// <summary>
        /// Writes "label text" only for a visible label; the flag is only ever set to true, so the
        /// caller must reset it between groups.
        /// </summary>
        private static void AppendLine(TextBlock label, TextBox text, StringBuilder sb, ref bool appended)
        {
            if (label.Visibility != Visibility.Visible)
            {
                return;
            }
            sb.AppendLine(string.Format("{0} {1}", label.Text, text.Text));
            appended = true;
        }

		private void UpdateLicenseManager()
		{
			bool update = false;

			switch (LicenseURIType)
			{
				case LicenseUriType.Enterprise:
					uint port;
					// Text that is empty, negative, non-numeric or larger than uint.MaxValue fails
					// to parse, so the server is set with port 0 and the box is rewritten to "0".
					if (!uint.TryParse(LicenseServerPort, out port))
					{
						port = 0;
						LicenseServerPort = "0";
					}
					update = Valbeza.License.LicenseManager.Instance.SetEnterpriseLicenseServer(LicenseServerAddress, port);
					break;

				case LicenseUriType.File:
					update = Valbeza.License.LicenseManager.Instance.SetLicenseFile(LicenseFilePath);
					break;

                case LicenseUriType.SourceList:
                    update = Valbeza.License.LicenseManager.Instance.SetLicenseSourceList(LicenseSourceList);
                    break;
			}

			// The flag changes only when the manager reports that the source was set. It then
			// stays set only if the license is still invalid, so a source that yields a valid
			// license clears it.
			if (update)
			{
				SetIsLicenseDataModified(!Valbeza.License.LicenseManager.Instance.HasValidLicense);
			}
		}

		private void ConnectViewModel()
		{
			ViewModel = new LicenseOptionsPageViewModel(LicenseManager);
		}

		private void Browse_Clicked(object sender, RoutedEventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Title = (string) Resources["BrowseForLicense"];

			// The resource text becomes the visible filter name, and the part after the pipe
			// matches every file.
			fd.Filter = (string) Resources["LicenseFilesFilter"] + " (*.*)|*.*";

            // The current path is given as the starting folder; when it names a file, the dialog
            // receives that full path.
            fd.InitialDirectory = LicenseFilePath;
			if (fd.ShowDialog() == true)
			{
				LicenseFilePath = fd.FileName;
				LicenseURIType = LicenseUriType.File;
				// Picking a file also switches the source to File, so Apply uses the new path.
				SetIsLicenseDataModified(true);
			}
		}

		private void Apply_Clicked(object sender, RoutedEventArgs args)
		{
			// Moving focus to the button first makes a text box whose binding updates on lost
			// focus commit its edit before the properties are read.
			if (Keyboard.FocusedElement != _applyButton)
			{
				_applyButton.Focus();
			}
    
			var currentCursor = Cursor;
            Cursor = Cursors.Wait;

            try
            {
            	UpdateLicenseManager();
            }
            finally
            {
                // The cursor is restored in finally, so it returns to normal even when the manager
                // throws.
                Cursor = currentCursor;
            }
		}

		private void Borrow_Click(object sender, RoutedEventArgs e)
		{
			var currentCursor = Cursor;
			Cursor = Cursors.Wait;
			try
			{
                var licenseManager = Valbeza.License.LicenseManager.Instance;
                // Borrowing happens only from the not-borrowed state; any other status leaves the
                // manager untouched.
                if (licenseManager.LicenseBorrowStatus == LicenseBorrowStatus.NotBorrowed)
				{
					// Borrow license for a week
					licenseManager.BorrowLicense(DateTime.Now + TimeSpan.FromDays(7));
				}
			}
			finally
			{
				Cursor = currentCursor;
			}
		}

		private void Return_Clicked(object sender, RoutedEventArgs e)
		{
			var currentCursor = Cursor;
			Cursor = Cursors.Wait;
			try
			{
                var licenseManager = Valbeza.License.LicenseManager.Instance;
                // Returning is attempted only when the status is Borrowed.
                if (licenseManager.LicenseBorrowStatus == LicenseBorrowStatus.Borrowed)
				{
					// Return the borrowed license
					licenseManager.ReturnLicense();
				}
			}
			finally
			{
				Cursor = currentCursor;
			}
		}

		/// <summary>
		/// This and the other Checked handlers choose the source that Apply sets; they and the TextChanged handlers flag unapplied edits. The bound text
		/// boxes also raise TextChanged when the code sets their properties.
		/// </summary>
		private void server_Checked(object sender, RoutedEventArgs e)
		{
			LicenseURIType = LicenseUriType.Enterprise;
			SetIsLicenseDataModified(true);
		}

		private void file_Checked(object sender, RoutedEventArgs e)
		{
			LicenseURIType = LicenseUriType.File;
			SetIsLicenseDataModified(true);
		}

		private void sourceListLicensePath_Checked(object sender, RoutedEventArgs e)
		{
			LicenseURIType = LicenseUriType.SourceList;
			SetIsLicenseDataModified(true);
		}

		private void filePathTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			SetIsLicenseDataModified(true);
		}

		private void serverPortTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			SetIsLicenseDataModified(true);
		}

		private void serverAddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			SetIsLicenseDataModified(true);
		}

		private void extendedLicensePathTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
            SetIsLicenseDataModified(true);
		}

        private void GetLicense_Clicked(object sender, RoutedEventArgs e)
		{
		    ViewModel.LaunchLicenseWizard();
		    // Reloads from the manager so the page reflects any license the wizard installed.
		    InitConfiguration();
		}

		private void CopyAll_Clicked(object sender, RoutedEventArgs e)
		{
			CopyToClipboard();
		}

		private void ShowLicenseErrorInfo(object sender, RoutedEventArgs e)
		{
			LicenseErrorInfoPopup.IsOpen = true;
		}

		private void HyperlinkNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// Opens the link's absolute URI with the shell; any exception from starting the
				// process is caught and ignored.
				System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
			}
			catch (Exception)
			{
			}
		}
	}
}
