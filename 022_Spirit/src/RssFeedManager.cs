/*
 * Docks, opens and closes an RSS feed panel in the application's dock site, and builds the feed
 * URL from the UI culture and the current license state. The constructor subscribes to settings
 * and license-manager change events, and Dispose removes those subscriptions. The EnableRssFeed
 * setting decides whether the panel opens at startup and, for licensed users, whether it opens or
 * closes when the setting changes. For freemium or trial users, the panel cannot be closed until
 * one minute after it loads. Once loaded, the panel reloads its feed every fifteen minutes.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Valbeza.License;
using Spirit.Properties;
using System.Threading;

namespace Spirit
{
    using DevComponents.WpfDock;
    using System.Windows;

    public class RssFeedManager : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Static, so every instance shares one window, and each constructor call replaces it; the
        /// static OnTimerTick relies on this field.
        /// </summary>
        private static RssFeedWindow _rssFeedWindow;
        private readonly DockSite _appDockSite;
        private bool _rssFeedWindowInitialized;
        /// <summary>
        /// Runs the one-minute lock during which a freemium or trial user cannot close the panel.
        /// </summary>
        private readonly DispatcherTimer _timer;
        private readonly DispatcherTimer _reloadTimer;

        public const string EnableRssFeedPropetyName = "EnableRssFeed";

        private Settings Settings
        {
            get { return Settings.Default; }
        }

        private ILicenseManager LicenseManagerInstance
        {
            get { return Valbeza.License.LicenseManager.Instance; }
        }

        public RssFeedManager(DockSite appDockSite)
        {
            _appDockSite = appDockSite;
            _rssFeedWindowInitialized = false;
            _rssFeedWindow = new RssFeedWindow();
            _rssFeedWindow.DataContext = this;
            AddOrRemoveEventHandlers(true);

            // timer that will enforce min peek
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 60);

            _reloadTimer = new DispatcherTimer();
            _reloadTimer.Interval = new TimeSpan(0, 15, 0);
        }

        /// <summary>
        /// Freemium and trial users get EnableRssFeed forced to true and saved before the check, so
        /// for them the panel always opens at startup.
        /// </summary>
        public void OpenRssFeedOnPrimeStartup()
        {
            if (IsFreemiumOrTrial())
            {
                UpdateUserEnableRssFeedSetting(true);
            }

            if (Settings.EnableRssFeed)
                OpenRssFeed();
        }

        public string Url
        {
            get
            {
                // Two-letter codes are the default; for Chinese the full culture name is used
                // instead, so regional variants such as zh-CN and zh-TW get different feeds.
                string culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                if (culture.Equals("zh"))
                    culture = Thread.CurrentThread.CurrentUICulture.Name;

                string license = null;
                string daysLeft = null;
                if (LicenseManagerInstance.LicenseType == LicenseType.Trial)
                {
                    license = "trial license";
                    // Days are counted from now to the expiration date, and the fractional part is
                    // dropped, so 9.8 days gives "9 days left".
                    daysLeft = string.Format("{0} days left", (LicenseManagerInstance.ExpirationDate - DateTime.Now).Value.Days);
                }
                else if (LicenseManagerInstance.LicenseType == LicenseType.None)
                {
                    if (LicenseManagerInstance.ExpirationDate < DateTime.Now)
                        license = "expired trial";
                    else
                        license = "no license";
                }
                else
                    license = "purchased license";

                string feature = "Mathcad Prime 3.0 F000";

                string url = "http://blogs.example/feed/?taxonomy=feature_externally&term=mathcad-freemium-{0}&post_type=promotion&tag={1}";
                string feedtag = license;
                if (daysLeft != null)
                    feedtag += "," + daysLeft;
                feedtag += "," + feature;
                // Spaces and dots become hyphens, so a trial tag reads like
                // "trial-license,9-days-left,..." and the comma separators stay as they are.
                feedtag = feedtag.Replace(' ', '-');
                feedtag = feedtag.Replace('.', '-');
                string requestUrl = string.Format(url, culture, feedtag);
                
                return requestUrl;
            }
        }

        public void Dispose()
        {
            AddOrRemoveEventHandlers(false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OpenRssFeed()
        {
            // The flag is set from the docking result, so if docking fails the next open tries
            // again.
            if (!_rssFeedWindowInitialized)
            {
                InitializeRssFeed();
            }

            // Opening only when the panel is not already visible keeps repeated calls from
            // reopening it.
            if (_rssFeedWindow != null && _rssFeedWindow.Visibility != Visibility.Visible)
            {
                _rssFeedWindow.Open();
                _reloadTimer.Start();
            }
        }

        private void CloseRssFeed()
        {
            if (_rssFeedWindow != null && _rssFeedWindow.Visibility == Visibility.Visible)
            {
                _rssFeedWindow.Close();
                _reloadTimer.Stop();
            }
        }

        private void InitializeRssFeed()
        {
            // Add new panel for rss feed to Right side of app dock site.
            _rssFeedWindowInitialized = _appDockSite.DockWindow(_rssFeedWindow, eDockSide.Right);

            // Set width of rss feed
            DockSite.SetDockSize((_rssFeedWindow.ParentGroup as System.Windows.FrameworkElement).Parent as SplitPanel, 256d);

            // These handlers are attached here and not in the constructor, so they are added only
            // when the window is docked.
            _rssFeedWindow.Loaded += OnRssFeedWindowLoaded;
            _rssFeedWindow.Closing += OnRssFeedWindowClosing;
        }

        /// <summary>
        /// True when the license manager exists and either there is no valid license or the license
        /// is a trial.
        /// </summary>
        private bool IsFreemiumOrTrial()
        {
            return LicenseManagerInstance != null && 
                (!LicenseManagerInstance.HasValidLicense || 
                LicenseManagerInstance.LicenseType == LicenseType.Trial);
        }

        /// <summary>
        /// Saves only when the value actually changes, which avoids extra writes and extra
        /// PropertyChanged events.
        /// </summary>
        private void UpdateUserEnableRssFeedSetting(bool value)
        {
            if (Settings.EnableRssFeed != value)
            {
                Settings.EnableRssFeed = value;
                Settings.Save();
            }
        }

        private void AddOrRemoveEventHandlers(bool subscribe)
        {
            if (subscribe)
            {
                Settings.PropertyChanged += OnPropertyChanged;
                LicenseManagerInstance.PropertyChanged += OnLicenseManagerPropertyChanged;

            }
            else
            {
                Settings.PropertyChanged -= OnPropertyChanged;
                LicenseManagerInstance.PropertyChanged -= OnLicenseManagerPropertyChanged;
            }
        }

        private void OnRssFeedWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (IsFreemiumOrTrial())
            {
                // Blocks closing until OnTimerTick fires after the 60-second interval.
                _rssFeedWindow.CanClose = false;
                _timer.Tick += OnTimerTick;
                _timer.Start();
            }

            _reloadTimer.Tick += delegate { _rssFeedWindow.Reload(); };
            _reloadTimer.Start();
        }

        /// <summary>
        /// When the user closes the panel, the setting is saved as false so the panel stays closed
        /// on the next start unless the user is freemium or trial.
        /// </summary>
        private void OnRssFeedWindowClosing(object sender, CancelSourceRoutedEventArgs e)
        {
            UpdateUserEnableRssFeedSetting(false);
        }

        /// <summary>
        /// A one-shot tick: it allows the shared window to close, then stops the timer that raised
        /// it.
        /// </summary>
        private static void OnTimerTick(object sender, EventArgs e)
        {
            _rssFeedWindow.CanClose = true;
            if (sender != null && sender is DispatcherTimer)
            {
                ((DispatcherTimer)sender).Stop();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only licensed users can toggle the panel through the setting, since freemium and
            // trial users have it forced on.
            if (!IsFreemiumOrTrial() && sender == Settings && e.PropertyName == EnableRssFeedPropetyName)
            {
                if (Settings.EnableRssFeed)
                    OpenRssFeed();
                else
                    CloseRssFeed();
            }
        }
        /// <summary>
        /// Any license change can alter the tag and the days left, so Url is reported as changed
        /// and anything bound to it reads it again.
        /// </summary>
        private void OnLicenseManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs("Url"));
        }
    }
}
