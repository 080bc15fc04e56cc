/*
 * Collects the details for a new account, checks them as the user types, and sends them to
 * LicenseService to create the account. Next works in two steps. The NextPageExecuted override
 * copies the form into the page model's UserData and starts BeginCreateAccount. Only when the
 * service later reports IsComplete does LicenseServicePropertyChanged call the base
 * NextPageExecuted to move on. The chosen country decides which state, province or prefecture
 * picker is shown and which one supplies UserData.State.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LicenseWizard.Model;
using System.ComponentModel;
using System.Threading;

namespace LicenseWizard
{
    public partial class CreateVALBEZAAccountPage : BasePage
    {
        private static readonly char[] at = { '@' };
        /// <summary>
        /// Set when PASSWORD2 first loses focus and never cleared here. From then on, any
        /// difference between the passwords shows the mismatch message, whatever their lengths.
        /// </summary>
        private bool checkPassword;
        /// <summary>
        /// Set when EMAIL first loses focus. Until then an invalid address still blocks Next, but
        /// no message is shown.
        /// </summary>
        private bool checkEmail;
        private LicenseService _licenseService = new LicenseService();

        public CreateVALBEZAAccountPage()
        {
            InitializeComponent();

            // Select  current locality
            string[] cultureParts = Thread.CurrentThread.CurrentUICulture.Name.Split('-');
            // Takes the region part of the UI culture name, so "en-US" gives "us" and a name with
            // no dash such as "en" gives an empty code. The first Locality whose Code matches,
            // ignoring case, is selected.
            string code = cultureParts.Length > 1 ? cultureParts[1].ToLower() : string.Empty;
            foreach (Locality temp in COUNTRY.Items)
            {
                if (code == temp.Code.ToLower())
                {
                    COUNTRY.SelectedValue = temp;
                    break;
                }
            }
            // Runs after the country is chosen so the matching region picker is visible from the
            // start. With no match, SelectedValue stays null and the method changes nothing.
            SetProvinceStateSelection();
            this.LicenseService.Resources = this.Resources;
            this.LicenseService.PropertyChanged += new PropertyChangedEventHandler( LicenseServicePropertyChanged );
        }

        public LicenseService LicenseService { get { return _licenseService; } }

        // watch until we get our success
        void LicenseServicePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName.Equals( "ErrorMessage" ) )
            {
                serviceError.ErrorMessage = this.LicenseService.ErrorMessage;
            }
            // This is the second step of Next. Once the creation started in NextPageExecuted
            // reports completion, the base implementation advances the wizard. Calling base rather
            // than this override avoids starting another creation.
            if( e.PropertyName.Equals( "IsComplete" ) && this.LicenseService.IsComplete )
            {
                base.NextPageExecuted(this, null);
            }
        }

        /// <summary>
        /// On Complte set Data and Call create user account service
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            PageModel p = (PageModel)this.DataContext;
            p.UserData.Password = PASSWORD1.SecurePassword;
            // Country is stored in lower case. The switch reads State from the picker that
            // SetProvinceStateSelection made visible. US and Canadian codes are upper-cased,
            // Japanese codes are kept as written, and any other country sets State to null.
            p.UserData.Country = (COUNTRY.SelectedValue as Locality).Code.ToLower();
            switch (p.UserData.Country)
			{
                case "us":
                    p.UserData.State = (USSTATES.SelectedValue as Locality).Code.ToUpper();
                    break;
                case "ca":
                    p.UserData.State = (CAPROVINCESS.SelectedValue as Locality).Code.ToUpper();
                    break;
                case "jp":
                    p.UserData.State = (JPPERFECTURES.SelectedValue as Locality).Code;
                    break;
                default:
                    p.UserData.State = null;
                    break;
			}
            // This only starts the request; the page moves on later, when IsComplete turns true.
            LicenseService.BeginCreateAccount(p.UserData);
        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Before PASSWORD2 loses focus, the mismatch message appears only once PASSWORD2 is at
            // least as long as PASSWORD1. With "abcd" and "ab" nothing shows, but "abcd" and
            // "abce" show it. The mismatch check comes first, so at most one message is shown.
            if ((checkPassword || PASSWORD1.Password.Length <= PASSWORD2.Password.Length)
                && PASSWORD1.Password != PASSWORD2.Password)
            {
                this.dataFormatError.ErrorMessage = this.Resources["error.password.mismatch"] as string;
            }
            else if (checkEmail && !IsEmail(EMAIL.Text))
            {
                this.dataFormatError.ErrorMessage = this.Resources["error.email.invalid"] as string;
            }
            else
            {
                this.dataFormatError.ErrorMessage = null;
            }
            // Enabling Next is decided apart from the message above. The service must be idle, the
            // passwords must match and be non-empty, the email must pass IsEmail, and every listed
            // field must hold text.
            e.CanExecute = !this.LicenseService.IsBusy;
            e.CanExecute &= this.PASSWORD1.Password.Equals(this.PASSWORD2.Password);
            e.CanExecute &= this.PASSWORD1.Password.Length > 0;            
            e.CanExecute &= this.FIRSTNAME.Text.Length > 0;
            e.CanExecute &= this.LASTNAME.Text.Length > 0;
            e.CanExecute &= IsEmail(this.EMAIL.Text);
            e.CanExecute &= this.TITLE.Text.Length > 0;
            e.CanExecute &= this.COMPANY.Text.Length > 0;
            e.CanExecute &= this.ADDRESS.Text.Length > 0;
            e.CanExecute &= this.CITY.Text.Length > 0;            
            e.CanExecute &= this.ZIPCODE.Text.Length > 0;
            e.CanExecute &= this.COUNTRY.Text.Length > 0;
            e.CanExecute &= this.PHONE.Text.Length > 0;
        }

        internal override void OnNavigated()
        {
            // Prefills the email field from the username already held in UserData each time the
            // page is shown.
            this.EMAIL.Text = (this.DataContext as PageModel).UserData.Username;
        }

        private void CancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The pending-cancel text is set before Cancel so the status shows it while the
            // service stops.
            this.LicenseService.CurrentAction = this.Resources["action.cancel.pending"] as string;
            this.LicenseService.Cancel();
        }

        private void CancelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static bool IsEmail(string allegedEmail)
        {
            if (allegedEmail == null)
            {
                return false;
            }
            allegedEmail = allegedEmail.Trim();
            if (allegedEmail.Length < 3)
            {
                return false;
            }
            string[] temp = allegedEmail.Split(at);
            if (temp.Length != 2)
            {
                return false;
            }
            if (string.IsNullOrEmpty(temp[0]))
            {
                return false;
            }
            if (string.IsNullOrEmpty(temp[1]))
            {
                return false;
            }
            return true;
        }

        private void CountrySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetProvinceStateSelection();
        }

        private void SetProvinceStateSelection()
        {
            Locality country = COUNTRY.SelectedValue as Locality;
            if( country == null )
            {
                return;
            }
            // Each case shows one label and one picker and collapses the rest. Countries without a
            // list show the state label with NOSTATES instead of a picker.
            switch (country.Code.ToLower())
            {
                case "us":
                    STATE_LABEL.Visibility = Visibility.Visible;
                    PROVINCE_LABEL.Visibility = Visibility.Collapsed;
                    PERFECTURE_LABEL.Visibility = Visibility.Collapsed;
                    NOSTATES.Visibility = Visibility.Collapsed;
                    CAPROVINCESS.Visibility = Visibility.Collapsed;
                    JPPERFECTURES.Visibility = Visibility.Collapsed;
                    USSTATES.Visibility = Visibility.Visible;
                    break;
                case "ca":
                    STATE_LABEL.Visibility = Visibility.Collapsed;
                    PROVINCE_LABEL.Visibility = Visibility.Visible;
                    PERFECTURE_LABEL.Visibility = Visibility.Collapsed;
                    NOSTATES.Visibility = Visibility.Collapsed;
                    CAPROVINCESS.Visibility = Visibility.Visible;
                    JPPERFECTURES.Visibility = Visibility.Collapsed;
                    USSTATES.Visibility = Visibility.Collapsed;
                    break;
                case "jp":
                    STATE_LABEL.Visibility = Visibility.Collapsed;
                    PROVINCE_LABEL.Visibility = Visibility.Collapsed;
                    PERFECTURE_LABEL.Visibility = Visibility.Visible;
                    NOSTATES.Visibility = Visibility.Collapsed;
                    CAPROVINCESS.Visibility = Visibility.Collapsed;
                    JPPERFECTURES.Visibility = Visibility.Visible;
                    USSTATES.Visibility = Visibility.Collapsed;
                    break;
                default:
                    STATE_LABEL.Visibility = Visibility.Visible;
                    PROVINCE_LABEL.Visibility = Visibility.Collapsed;
                    PERFECTURE_LABEL.Visibility = Visibility.Collapsed;
                    NOSTATES.Visibility = Visibility.Visible;
                    CAPROVINCESS.Visibility = Visibility.Collapsed;
                    JPPERFECTURES.Visibility = Visibility.Collapsed;
                    USSTATES.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void PASSWORD2_LostFocus(object sender, RoutedEventArgs e)
        {
            checkPassword = true;
        }

        private void EMAIL_LostFocus(object sender, RoutedEventArgs e)
        {
            checkEmail = true;
        }
    }
}
