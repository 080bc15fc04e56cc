/*
 * Sets up the WPF application at startup and makes sure one instance owns the named mutex while it
 * creates its window and COM server. PrimeStartup runs first: it prepares the environment, default
 * properties and shared services, and then parses the command line into PrimeCommandLineArguments.
 * It then applies the requested culture and stores the first file path in OpenFileName. Last, it
 * competes for the mutex. A later instance blocks until the first one has released the mutex, then
 * tries to hand its file over. If that succeeds it exits; otherwise it builds its own window and
 * COM server.
 */
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.Wpf;
using Valbeza.ThirdParty;
using Valbeza.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using IParser = Valbeza.ThirdParty.Parser;

namespace Spirit
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Named system mutex shared by every running instance; whichever thread holds it is inside
        /// window and COM server setup.
        /// </summary>
        private Mutex _appInstanceMutex;
        /// <summary>
        /// Key under which OpenFileName is kept in Application.Properties.
        /// </summary>
        private const string openFileName = "OpenFileName";

        /// <summary>
        /// Startup handler. Services are registered before argument parsing so that any later step
        /// can use them.
        /// </summary>
        private void PrimeStartup(object sender, StartupEventArgs e)
        {
            RemoveDuplicatedEnvironmentVariables();
            LoadAppConfigurations();
            SetupServiceProviders();

            string[] commands = e.Args;
            var options = new PrimeCommandLineArguments();

            // Parser errors are appended here, each followed by a newline, so all of them appear
            // together in a single message box.
            var errorMessage = string.Empty;

            // Check if command line parsing was ok, and pass it to the ReportError function.
            if (!IParser.ParseArgumentsWithUsage(commands, options, error => errorMessage = errorMessage + error + Environment.NewLine))
            {
                MessageBox.Show(errorMessage);
                Environment.Exit(0); // Exit with zero because its not explorer.exe that started the app(explorer.exe dont like othews than 0)
                return;
            }

            // Runs before the splash screen is chosen, so the culture from -c decides which splash
            // image is loaded.
            SetupCultureInfo(options.Culture);

            if (options.SourcePaths.IsNotEmpty())
            {
                // Only the first path is kept; any further unnamed arguments are ignored.
                OpenFileName = options.SourcePaths.First();
            }

            bool connectedToExistingApp;
            ConnectToExistingAppOrInitializeNewWithMutex(options.Embedding, options.EmbeddingObsolete, out connectedToExistingApp);
            if (connectedToExistingApp)
            {
                Environment.Exit(0);   // Exit with zero because its not explorer.exe that started the app(explorer.exe dont like othews than 0)
                return;
            }
        }

        /// <summary>
        /// The mutex name depends on the EmbeddingObsolete flag, so the two modes never wait on
        /// each other. The first instance creates the mutex with initial ownership. Any other
        /// instance blocks in WaitOne until the owner releases it in its finally block, which
        /// happens only after the window is up and the COM server is marked ready. Only then does
        /// the waiting instance try to open its file in the running instance. If that fails, or if
        /// no file was given, it continues and builds its own window.
        /// </summary>
        private void ConnectToExistingAppOrInitializeNewWithMutex(bool isEmbedding, bool isEmbeddingObsolete, out bool connectedToExistingApp)
        {
            bool lockObtained = false;
            connectedToExistingApp = false;
            try
            {
                string instanceUID = isEmbeddingObsolete ? "A3E4E622-5CFF-4973-96EB-1E3EAB5151C8" : "A00E8B95-D415-433F-A04E-D298A54A7BB7";
                bool createdNew;
                _appInstanceMutex = new Mutex(true, instanceUID, out createdNew);

                if (!createdNew)
                {
                    lockObtained = _appInstanceMutex.WaitOne();
                }
                else
                {
                    lockObtained = true;
                }

                // A file is handed over only when another instance already owns the mutex and a
                // path was actually supplied.
                if ((createdNew == false) && OpenFileName.IsNotEmpty())
                {
                    connectedToExistingApp = AttemptOpeningFileInAnotherAppInstance();
                }

                if (connectedToExistingApp == false)
                {
                    ShowWindowAndInitializeComServer(isEmbedding, isEmbeddingObsolete);
                }
            }
            catch (Exception e)
            {
                // Any failure, including failures in window setup, is reported as an assertion and
                // not rethrown, so startup goes on.
                DebugTools.FailAssertion(e.Message);
            }
            finally
            {
                // ReleaseMutex throws when the thread does not own the mutex, so it is called only
                // after ownership was actually gained.
                if (lockObtained)
                {
                    _appInstanceMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The splash screen is skipped when running embedded. The COM server is initialized first,
        /// and it is marked ready only after the main window exists.
        /// </summary>
        private void ShowWindowAndInitializeComServer(bool isEmbedding, bool isEmbeddingObsolete)
        {
            if (isEmbedding == false)
            {
                // The image name includes the culture name, for example "de-DE" gives
                // ..._de-DE.png. An invariant culture gives an empty name part.
                string imagename = string.Format("images/mathcad_prime_splashscreen_{0}.png", Thread.CurrentThread.CurrentCulture.Name);
                ShowSplashScreen(imagename);
            }

            MathcadPrimeComServerManager.Instance.Initialize(true, isEmbeddingObsolete);  // -> isEmbbedding always true here

            // Initialize the window.
            MainWindow = new SpiritMainWindow(isEmbedding)
            {
                IsComInstance = true
            };

            MainWindow.Show();

            // The embedded window is shown once so it gets created, then hidden, so it is never
            // visible on screen.
            if (isEmbedding) 
            {
                MainWindow.Hide();
            }

            MathcadPrimeComServerManager.Instance.SetComServerReady();
        }

        /// <summary>
        /// The created object is thrown away at once; any effect comes from its constructor.
        /// </summary>
        private static void RemoveDuplicatedEnvironmentVariables()
        {
            new XmlSerializerCreationWrapper();
        }

        private static void SetupServiceProviders()
        {
            // Exception messages and critical errors both go to ShowError; critical warnings go to
            // ShowWarning.
            var messageManager = new Spirit.MessageBoxes.MessageBoxManager();
            messageManager.ShowExceptionMessage = (msg) => messageManager.ShowError(msg);
            messageManager.ShowCriticalErrorMessage = messageManager.ShowError;
            messageManager.ShowCriticalWarningMessage = messageManager.ShowWarning;

            AppServiceRegistry.AddService<IMessageBoxManager>(messageManager);
            AppServiceRegistry.AddService<IDialogManager>(new DialogManager());
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider());
            AppServiceRegistry.AddService<IApplicationLogger>(new ApplicationLogger());
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger());
            AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger());
            AppServiceRegistry.AddService<IMouseFacade>(new MouseFacade());
            
            AppServiceRegistry.AddService<IFrameworkElementFacade>(new FrameworkElementFacade());
            AppServiceRegistry.AddService<IApplicationBehaviorOptions>(new ApplicationBehaviorOptions()
            {
                CollectInputOutputStatesTimeout = -1
            });

            var regionCollectionCreator = new RegionCollectionWithPropertyCreator();
            AppServiceRegistry.AddService<IRegionCollectionWithPropertyCreator>(regionCollectionCreator);
        }

        /// <summary>
        /// Show(false) keeps the splash screen open after startup. Instead, a close is queued at
        /// ApplicationIdle priority, so it runs only once the dispatcher has finished
        /// higher-priority startup work.
        /// </summary>
        private void ShowSplashScreenOnDispatcherThread(string imagename)
        {
            SplashScreen screen = new SplashScreen(imagename);
            screen.Show(false);

            Delegate0 closeSplashScreen = () =>
            {
                try
                {
                    // Tries a 0.3 second fade first; if that throws, it closes at once, and any
                    // second failure is ignored.
                    screen.Close(TimeSpan.FromSeconds(0.3));
                }
                catch
                {
                    try
                    {
                        screen.Close(TimeSpan.Zero);
                    }
                    catch
                    {
                    }
                }
            };

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, closeSplashScreen);
        }


        /// <summary>
        /// If the culture-specific image cannot be shown, the en-US image is used instead. A
        /// failure of that fallback is not caught here.
        /// </summary>
        private void ShowSplashScreen(string imagename)
        {
            try
            {
                ShowSplashScreenOnDispatcherThread(imagename);
            }
            catch
            {
                ShowSplashScreenOnDispatcherThread("images/mathcad_prime_splashscreen_en-US.png");
            }
        }

        /// <summary>
        /// The environment variable value 744 overrides whatever culture was passed. With a null or
        /// empty culture the thread cultures stay as they are. An unknown culture name makes
        /// CultureInfo throw, which shows a message and leaves the cultures unchanged.
        /// </summary>
        private static void SetupCultureInfo(string culture)
        {
            var runMode = Environment.GetEnvironmentVariable("VALBEZA_WGM_UIRUNMODE");
            if (runMode == "744") culture = "hr-HR";


            if (string.IsNullOrEmpty(culture))
            {
                return;
            }

            try
            {
                var cultureInfo = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // Since we dont allow the changing of language at runtime, we do not have to add event handlers
                // that update string values when the CurrentCulture has changed.

                // every string in the runtime that uses localized values are not updated.
                // Workaround above is therefore no use in our case.
                IList<Uri> resources=new List<Uri>();
                
                // The merged dictionaries are recorded, cleared and rebuilt from the same Source
                // URIs, so each one is loaded again after the culture change.
                Application.Current.Resources.MergedDictionaries.Each(d=>resources.Add(d.Source));

                Application.Current.Resources.MergedDictionaries.Clear();

                resources.Each(r=>Application.Current.Resources.MergedDictionaries
                    .Add( new ResourceDictionary(){Source = r}));
            }
            catch
            {
                MessageBox.Show("Unsupported culture string. Using default value.");
            }
        }

        /// <summary>
        /// Backed by Application.Properties, so it is shared by everything that can reach
        /// Application.Current. It returns null until a path is set.
        /// </summary>
        public static string OpenFileName
        {
            get { return Application.Current.Properties[openFileName] as string; }
            set { Application.Current.Properties[openFileName] = value; }
        }

        private void LoadAppConfigurations()
        {
            // Default print-dialog flags, read elsewhere through Application.Properties.
            this.Properties["ShowPrintInProgressDialog"] = true;
            this.Properties["CancelPrintInProgress"] = false;
        }
    }

    /// <summary>
    /// The parser fills these public fields from their attributes; fields with no matching argument
    /// keep their initial values.
    /// </summary>
    public class PrimeCommandLineArguments
    {
        [Argument(ArgumentType.AtMostOnce, ShortName = "e", LongName = "Embedding",
            DefaultValue=false, HelpText = "The application will run as a COM service.")]
        public bool Embedding = false;

        /// <summary>
        /// Collects every argument given without a switch, in order.
        /// </summary>
        [DefaultArgument(ArgumentType.Multiple, HelpText = "Optional file to open")]
        public string[] SourcePaths;

        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture",
            HelpText = "The culture to use for localization purposes.")]
        public string Culture;

        /// <summary>
        /// Besides its parser meaning, this flag also selects a separate mutex name and is passed
        /// on to the COM server initialization.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "o", LongName = "EmbeddingObsolete",
            DefaultValue = false, HelpText = "The application will run as a COM service for special COM Clients only, like Creo Analysis Features.")]
        public bool EmbeddingObsolete = false;
    }
}
