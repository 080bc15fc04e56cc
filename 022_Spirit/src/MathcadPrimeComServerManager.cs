using System;
using System.Threading;
using System.Windows;
using Valbeza.MathcadPrime.Automation;
using Valbeza.Services;
using Valbeza.Wpf;
using static Valbeza.DebugTools;

namespace Spirit
{
    /// <summary>
    /// Process-wide manager that registers the COM class factory, owns its registration cookie and
    /// sends COM calls to the UI thread.
    /// </summary>
    internal class MathcadPrimeComServerManager
    {
        private static readonly object _syncRoot = new object();
        private static MathcadPrimeComServerManager _instance = null;

        private static uint _cookie = 0;
        private static bool _isRegistered = false;

        private App _primeApp;
        private SpiritMainWindow _primeWindow;

        private MathcadPrimeComServerManager(){}

        // Thread-safe singleton pattern (https://msdn.microsoft.com/fr-fr/library/ff650316.aspx)
        public static MathcadPrimeComServerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MathcadPrimeComServerManager();
                        }
                    }
                }

                return _instance;
            }
        }

        public System.Windows.Application PrimeApp
        {
            get
            {
                // Cached on first non-null result; a null result is not cached, so later reads try
                // again.
                return _primeApp ?? (_primeApp = System.Windows.Application.Current as App); // Implicit deferred initialization
            }
        }

        public SpiritMainWindow PrimeWindow
        {
            get
            {
                // Depends on PrimeApp being non-null; the window is cached only once MainWindow is
                // a SpiritMainWindow.
                return _primeWindow ?? (_primeWindow = PrimeApp.MainWindow as SpiritMainWindow); // Implicit deferred initialization
            }
        }

        public bool IsInitialized()
        {
            return PrimeApp != null && PrimeWindow != null;
        }

        // Calls coming from COM clients are marshalled to the application's dispatcher thread and executed there
        public object InvokeDelegate(Delegate methodDelegate, System.Windows.Threading.DispatcherPriority priority = System.Windows.Threading.DispatcherPriority.Normal)
        {
            // Ensure that we don't process foreign requests when we are not actually ready yet
            // If we get requests we will hold them until the Server Object is fully initialized
            // Doing so allow to give to the client from the very beginning the control of the current application instance
            if( !_isComServerReady )
            {
                while( !_isComServerReady )
                {
                    Thread.Sleep(100);
                }
            }

            // Synchronous: the COM caller waits until the delegate has run on the dispatcher
            // thread and gets back its return value.
            return PrimeApp.Dispatcher.Invoke(priority, methodDelegate);
        }

        public void Initialize(bool isComServer, bool isApplicationObsolete)
        {
            if (isComServer == false)
            {
                return;
            }

            // Repeat calls are ignored, so Exit is subscribed only once per registration.
            if (_isRegistered)
            {
                return;
            }

            // Register the class factory for mcPA_Application and bind mcPA_Application to the class factory described above
            RegisterMathcadPrimeComServer(isApplicationObsolete);

            // Unregistration is tied to application exit; no other path revokes the class object.
            PrimeApp.Exit += OnApplicationExit;
        }

        private void OnApplicationExit(object sender, ExitEventArgs e)
        {
            PrimeApp.Exit -= OnApplicationExit;
            //Server is only unregistered when Prime exits
            UnRegisterMathcadPrimeComServer();
        }

        private static void RegisterMathcadPrimeComServer(bool isApplicationObsolete)
        {
            if (_isRegistered)
            {
                return;
            }

            // convert Prime CLSID to C# Guid type
            var cLSID_ApplicationunGuid = new Guid(isApplicationObsolete ? "A3E4E622-5CFF-4973-96EB-1E3EAB5151C8" : "A00E8B95-D415-433F-A04E-D298A54A7BB7");

            // This class lets Mathcad Prime register its class objects with the OLE Service Control Manager
            var classFactory = isApplicationObsolete ? (IClassFactory)new MathcadPrimeClassFactoryObsolete() : new MathcadPrimeClassFactory();

            // Multiple-use local server: one registration serves every client, and the cookie is
            // kept for the later revoke.
            var result = ComNativeExternalApi.CoRegisterClassObject(cLSID_ApplicationunGuid,
                                                                    classFactory,
                                                                    ComInteropEnums.CLSCTX.CLSCTX_LOCAL_SERVER,
                                                                    ComInteropEnums.REGCLS.REGCLS_MULTIPLEUSE,
                                                                    ref _cookie);

            if (!HRESULT.Succeeded((int)result))
            {
                // A failed registration throws before the flag is set, so a later Initialize call
                // can try again.
                throw new ApplicationException("CoRegisterClassObject failed with error 0x" + ((int)result).ToString("X"));
            }

            _isRegistered = true;
        }

        private static void UnRegisterMathcadPrimeComServer()
        {
            if (!_isRegistered)
            {
                return;
            }

            // A zero cookie means nothing to revoke; the flag is still cleared below.
            if (_cookie != 0)
            {
                try
                {
                    var result = ComNativeExternalApi.CoRevokeClassObject(_cookie);

                    // Si le retour n'est pas "Ok" et que Prime est en cours de fermeture c'est que cote client,
                    // les anciennes classes factory ne sont pas clôturées correctement pour permettre à Prime de s'arrêter.
                    // Quand Prime est accédé via le CommServer, il se met dans un état où il a besoin de ses classes factory, d'où le problème
                    if (!HRESULT.Succeeded((int)result))
                    {
                        FailAssertion("Mathcad Prime COM Server unregistration failed with error 0x" + ((int)result).ToString("X"));
                    }
                }
                catch
                {
                    FailAssertion("Mathcad Prime COM Server unregistration failed with exception.");
                }
            }

            _isRegistered = false;
        }

        public void SetComServerReady()
        {            
            _isComServerReady = true;
        }

        /// <summary>
        /// Set once to true and never reset here; InvokeDelegate polls it without a lock.
        /// </summary>
        static bool _isComServerReady = false;

        /// <summary>
        /// Acts only when interactive UI is disabled; otherwise message boxes are left as they are.
        /// </summary>
        public void EnableMessageBoxManager(bool isUiInteractiveModeDisabled)
        {
            if (!isUiInteractiveModeDisabled)
                return;

            var messageBoxManager = AppServiceRegistry.GetService<IMessageBoxManager>();
            if (messageBoxManager != null)
            {
                messageBoxManager.IsDisabled = false;
            }
        }

        public void DisableMessageBoxManager(bool isUiInteractiveModeDisabled)
        {
            if (!isUiInteractiveModeDisabled)
                return;

            var messageBoxManager = AppServiceRegistry.GetService<IMessageBoxManager>();
            if (messageBoxManager != null)
            {
                messageBoxManager.IsDisabled = true;
            }
        }
    }
}
