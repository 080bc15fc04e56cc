/*
 * Lets the user either sign in with an existing account or choose to create one. The radio buttons
 * set HaveAccount, which decides what Next needs. With an account, Next needs a username, a
 * password and an idle service, and it starts an asynchronous credential check. That check's
 * IsComplete notification later advances the wizard. Without an account, Next advances at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LicenseWizard.Model;
using System.ComponentModel;

namespace LicenseWizard
{
    public partial class LoginPage : BasePage
    {
        private bool _haveAccount = false;
        private LicenseService _licenseService = new LicenseService();

        public LoginPage()
        {
            InitializeComponent();
            this.LicenseService.Resources = this.Resources;
            this.LicenseService.PropertyChanged += new PropertyChangedEventHandler( LicenseServicePropertyChanged );            
        }

        public bool HaveAccount
        {
            get { return _haveAccount; }
            // Raises a change so that bindings on HaveAccount refresh.
            set { _haveAccount = value; FirePropertyChanged("HaveAccount"); }
        }

        public LicenseService LicenseService { get { return _licenseService; } }

        // watch until we get our success
        void LicenseServicePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName.Equals( "ErrorMessage" ) )
            {
                serviceError.ErrorMessage = this.LicenseService.ErrorMessage;
            }
            // Once the credential check completes, this handler advances the wizard. Calling base
            // avoids running the check again.
            if( e.PropertyName.Equals( "IsComplete" ) && this.LicenseService.IsComplete )
            {
                base.NextPageExecuted(this, null);
            }
        }

        /// <summary>
        /// On Logged Check Creditials for username
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        internal override void NextPageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Branches on the radio button itself, while NextPageCanExecute uses HaveAccount. The
            // checked handlers keep the two in step.
            if (this.haveAccoutRadioButton.IsChecked.Value)
            {
                PageModel p = (PageModel)this.DataContext;
                // The password is copied as a SecureString into UserData before the check starts.
                p.UserData.Password = this.PASSWORD.SecurePassword;
                LicenseService.BeginCheckCredentials(p.UserData);
            }
            else
            {
                base.NextPageExecuted(this, null);
            }

        }

        internal override void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts from the base page's result and only narrows it with &=, so these checks can
            // disable Next but never enable it.
            base.NextPageCanExecute(sender, e);
            if (HaveAccount)
            {
                e.CanExecute &= PASSWORD.SecurePassword.Length > 0 && USERNAME.Text.Length > 0 && !_licenseService.IsBusy;
            }
            else
            {
                e.CanExecute &= !_licenseService.IsBusy;
            }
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

        private void CreateAccountRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            HaveAccount = false;
        }

        private void HaveAccoutRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            HaveAccount = true;
        }

    }
}
