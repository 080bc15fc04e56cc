/*
 * Hosts the license wizard as a navigation window over a fixed set of page instances and keeps two
 * parallel views of the route: each page's NextPage link and the ordered PageSequence collection.
 * The welcome page's SequenceType choice rebuilds both views for the purchased, trial, no-license
 * or configure route. The login page's HaveAccount flag splices the account-creation page in after
 * the login page, or takes it out again. Every page gets its own PageModel over one shared
 * CollectedData. The Next command is forwarded to whichever page is showing, and each navigation
 * refreshes the window header from that page.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;
using LicenseWizard.Model;

namespace LicenseWizard
{
    public partial class MainWindow
    {
        /// <summary>
        /// These are the Win32 message for a non-client left-button press and the hit-test value
        /// for the caption, which MoveWindow sends to start a window drag.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;
        private const int HT_CAPTION = 2;

        /// <summary>
        /// Ordered pages of the current route; each Setup method rebuilds it, and it must stay in
        /// step with the NextPage chain.
        /// </summary>
        private readonly ObservableCollection<Page> _pageSequence = new ObservableCollection<Page>();
        private readonly WelcomePage _welcomePage = new WelcomePage();
        private readonly LoginPage _loginPage = new LoginPage();
        private readonly CreateVALBEZAAccountPage _createValbezaAccountPage = new CreateVALBEZAAccountPage();
        private readonly ProvideInfoPage _provideInfoPage = new ProvideInfoPage();
        private readonly AcquireLicensePage _acquireLicensePage = new AcquireLicensePage();
        private readonly ConfigureLicensePage _configureLicensePage = new ConfigureLicensePage();
        private readonly DonePage _donePage = new DonePage();

        public MainWindow()
        {
            // One CollectedData is shared by all page models, so values entered on one page are
            // visible on later pages.
            var dataModel = new CollectedData {InstalledProducts = ProductSpy.InstalledProducts};

            var welcomeModel = new PageModel(dataModel);
            var loginModel = new PageModel(dataModel);
            var createValbezaAccountModel = new PageModel(dataModel);
            var provideInfoModel = new PageModel(dataModel);
            var acquireLicenseModel = new PageModel(dataModel);
            var configureLicenseModel = new PageModel(dataModel);
            var doneModel = new PageModel(dataModel);

            // The purchased route is the starting route and is wired before the user makes any
            // choice.
            SetupPurchasedLicenseSequence();

            _welcomePage.DataContext = welcomeModel;
            _welcomePage.SetupOptions(((App)Application.Current).IncludeNoLicenseOption, ((App)Application.Current).IncludeTrialLicenseOption);
            _welcomePage.PropertyChanged += HandlePagePropertyChanged;
            // Only the exact value "trial" checks the trial option.
            _welcomePage.TrialLicenseChoice.IsChecked = ((App)Application.Current).DefaultLicenseType == "trial";

            _loginPage.DataContext = loginModel;
            _loginPage.PropertyChanged += HandlePagePropertyChanged;

            _createValbezaAccountPage.DataContext = createValbezaAccountModel;

            _provideInfoPage.DataContext = provideInfoModel;
            _provideInfoPage.SetPreferredHostId(((App)Application.Current).PreferredHostId);
            _provideInfoPage.SetProductCode(((App)Application.Current).InitialProductCode);
            
            _acquireLicensePage.DataContext = acquireLicenseModel;
            
            _configureLicensePage.DataContext = configureLicenseModel;
            
            _donePage.DataContext = doneModel;

            InitializeComponent();
            // The Navigated handler is attached before the first Navigate, so the welcome page's
            // header is applied too.
            NavigationService.Navigated += NavigationServiceNavigated;

            Navigate(_welcomePage);
        }

        /// <summary>
        /// Reacts to change notifications from the welcome and login pages; other senders and
        /// property names are ignored.
        /// </summary>
        void HandlePagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is WelcomePage)
            {
                if (e.PropertyName == "SequenceType")
                {
                    // Values other than the four listed leave the current route as it is.
                    switch ((sender as WelcomePage).SequenceType.ToLower())
                    {
                        case "trial":
                            SetupTrialLicenseSequence();
                            break;
                        case "puchased":
                            SetupPurchasedLicenseSequence();
                            break;
                        case "free":
                            SetupNoLicenseSequence();
                            break;
                        case "configure":
                            SetupConfigureLicenseSequence();
                            break;
                    }

                    // Each Setup method clears the sequence, which also drops the account page, so
                    // it is re-added here when the user has no account. Example: "trial" with no
                    // account gives Welcome, Login, Acquire, Done, and the account page is then
                    // inserted at index 2, between Login and Acquire. On the free and configure
                    // routes the login page is absent, so the insert does nothing.
                    if (!_loginPage.HaveAccount)
                    {
                        InsertCreateAccountPage();
                    }
                }
            }
            else if (sender is LoginPage)
            {
                if (e.PropertyName == "HaveAccount")
                {
                    if (!((sender as LoginPage).HaveAccount))
                    {
                        InsertCreateAccountPage();
                    }
                    else
                    {
                        RemoveCreateAccountPage();
                    }
                }
            }
        }

        void SetupPurchasedLicenseSequence()
        {
            _welcomePage.NextPage = _loginPage;
            _loginPage.NextPage = _provideInfoPage;
            _provideInfoPage.NextPage = _acquireLicensePage;
            _acquireLicensePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_loginPage);
            _pageSequence.Add(_provideInfoPage);
            _pageSequence.Add(_acquireLicensePage);
            _pageSequence.Add(_donePage);
        }

        void SetupTrialLicenseSequence()
        {
            _welcomePage.NextPage = _loginPage;
            _loginPage.NextPage = _acquireLicensePage;
            _acquireLicensePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_loginPage);
            _pageSequence.Add(_acquireLicensePage);
            _pageSequence.Add(_donePage);
        }

        void SetupNoLicenseSequence()
        {
            _welcomePage.NextPage = _donePage;

            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_donePage);
        }

        void SetupConfigureLicenseSequence()
        {
            _welcomePage.NextPage = _configureLicensePage;
            _configureLicensePage.NextPage = _donePage;
            
            _pageSequence.Clear();
            _pageSequence.Add(_welcomePage);
            _pageSequence.Add(_configureLicensePage);
            _pageSequence.Add(_donePage);
        }

        /// <summary>
        /// Splices the account page in directly after the login page and hands it the login page's
        /// old successor. If the login page is not on the current route, nothing changes.
        /// </summary>
        void InsertCreateAccountPage()
        {
            var loginPageIndex = GetPageIndex(_loginPage);
            if (loginPageIndex < 0)
            {
                return;
            }

            var nextPage = _loginPage.NextPage;
            _loginPage.NextPage = _createValbezaAccountPage;
            _createValbezaAccountPage.NextPage = nextPage;

            _pageSequence.Insert(loginPageIndex + 1, _createValbezaAccountPage);
        }

        /// <summary>
        /// Links the page before the account page straight to the account page's successor, then
        /// drops the account page from the list. It expects the account page to be in the sequence
        /// with a BasePage ahead of it.
        /// </summary>
        void RemoveCreateAccountPage()
        {
            var nextPage = _createValbezaAccountPage.NextPage;
            var beforePage = _pageSequence[GetPageIndex(_createValbezaAccountPage)-1] as BasePage;
            
            beforePage.NextPage = nextPage;
            _pageSequence.Remove(_createValbezaAccountPage);
        }

        /// <summary>
        /// Searches linearly by reference and returns the zero-based position, or -1 when the page
        /// is not in the sequence.
        /// </summary>
        int GetPageIndex(Page page)
        {
            var index = -1;
            foreach (var item in _pageSequence)
            {
                index = index + 1;
                if (item == page)
                {
                    return index;
                }
            }

            return -1;
        }

        public static readonly DependencyProperty PageActionHeaderProperty = DependencyProperty.Register(
            "PageActionHeader", typeof (string), typeof (MainWindow));

        public string PageActionHeader
        {
            get { return (string) GetValue(PageActionHeaderProperty); }
            set { SetValue(PageActionHeaderProperty, value); }
        }

        /// <summary>
        /// Copies the shown page's header into PageActionHeader (null when the content is not a
        /// BasePage), then lets the page react to becoming active.
        /// </summary>
        void NavigationServiceNavigated(object sender, NavigationEventArgs e)
        {
            var activePage = NavigationService.Content as BasePage;
            
            PageActionHeader = activePage != null ? activePage.PageActionHeader : null;

            activePage.OnNavigated();
        }

        public ObservableCollection<Page> PageSequence
        {
            get { return _pageSequence; }
        }

        void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The routed Next command is handed to the page being shown. When no BasePage is showing,
        /// CanExecute keeps its default of false, so the command stays disabled.
        /// </summary>
        void NextPageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var target = NavigationService.Content as BasePage;
            if (target != null) target.NextPageExecuted(sender, e);
        }

        void NextPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var target = NavigationService.Content as BasePage;
            if (target != null) target.NextPageCanExecute(sender, e);
        }
        
        /// <summary>
        /// Releasing mouse capture and then sending a caption press makes Windows run its own
        /// title-bar drag, so the window can be moved from whatever element raises this handler.
        /// </summary>
        private void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            ReleaseCapture();
            SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();
    }
}
