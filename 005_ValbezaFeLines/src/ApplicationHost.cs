/*
 * Hosts one WPF Application on its own STA thread so that test code on another thread can create
 * one control or window at a time and drive it through an API object. Each New...Api method stores
 * a window factory and then either starts the UI thread on first use, blocking until the window
 * exists, or reruns window setup on the existing dispatcher. It then returns the static
 * _apiUnderTest that the factory set. The application, the resource-loaded flags and the current
 * API are static and shared by every host instance. In FastMode the main application window and
 * the converter window are hidden and reused instead of closed.
 */
namespace Valbeza.FeLines
{
  using System;
  using System.Diagnostics;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Media;
  using System.Windows.Media.Effects;
  using System.Windows.Threading;
  using Valbeza.Calculation;
  using Valbeza.Controls;
  using Valbeza.Controls.Core;
  using Valbeza.SpiritAutomation;
  using Valbeza.Wpf;
  using Spirit;
  using Spirit.Controls;
  using WorkSheetConverterControl.View;

  public class ApplicationHost : IApplicationHost
  {
    /// <summary>
    /// SetupApplicationWindow sets this once the new window is the main window, before the
    /// dispatcher loop starts. InitializeApplication resets it and waits on it, so the caller
    /// cannot read _apiUnderTest before the factory has assigned it.
    /// </summary>
    private static readonly System.Threading.ManualResetEvent _uiAppCreated = new System.Threading.ManualResetEvent(false);

    /// <summary>
    /// Static, so one Application serves every host for the life of the process; WPF allows only
    /// one Application per AppDomain.
    /// </summary>
    private static Application _app;

    /// <summary>
    /// These handlers start as empty delegates so they can be invoked without null checks, even
    /// when no subscriber was added.
    /// </summary>
    private Action<DispatcherUnhandledExceptionEventArgs> _unhandledDispatcherExceptionHandler = delegate { };

    private Action<Exception> _unhandledAppExceptionHandler = delegate { };

    private Action<string, Exception> _showMessage = delegate { };

    /// <summary>
    /// Runs on the UI thread inside SetupApplicationWindow. It must assign _apiUnderTest and return
    /// the window that becomes MainWindow. CloseOldWindow also compares it with known factories to
    /// decide whether a saved window is kept for reuse.
    /// </summary>
    private DelegateFunction0<Window> CreateControlToBeTested;

    /// <summary>
    /// Guards so that the resource dictionaries are merged into the shared application resources
    /// only once per process.
    /// </summary>
    private static bool _appResourcesLoaded;

    private static bool _worksheetResourcesLoaded;

    /// <summary>
    /// Replaced by every factory and by both reuse paths. The New...Api methods cast it to the type
    /// their factory creates.
    /// </summary>
    private static object _apiUnderTest;

    /// <summary>
    /// The saved window and API fields are filled only in FastMode. The windows' Closing handlers
    /// clear them, so a closed window is never shown again.
    /// </summary>
    private SpiritApplicationApi _savedSpiritApplicationApi;

    private SpiritMainWindow _savedSpiritMainWindow;

    private Window _savedConverterWindow;

    private WorksheetConverterControlApi _savedConverterApi;

    public bool FastMode { private get; set; }

    public CultureInfo CurrentCulture { get; set; }

    public event Action<DispatcherUnhandledExceptionEventArgs> UnhandledDispatcherExceptionHandler
    {
      add { _unhandledDispatcherExceptionHandler += value; }
      remove { _unhandledDispatcherExceptionHandler -= value; }
    }

    public event Action<Exception> UnhandledAppExceptionHandler
    {
      add { _unhandledAppExceptionHandler += value; }
      remove { _unhandledAppExceptionHandler -= value; }
    }

    public event Action<string, Exception> ShowMessage
    {
      add { _showMessage += value; }
      remove { _showMessage -= value; }
    }

    public Dispatcher UiDispatcher
    {
      get
      {
        // Null until the first New...Api call has created the application.
        return _app != null ? _app.Dispatcher : null;
      }
    }

    private static object ApiUnderTest
    {
      get
      {
        return _apiUnderTest;
      }
    }

    /// <summary>
    /// Picks the element to capture in this order: the main application's active region, the
    /// worksheet control's active region, then the main window content. Returns an empty string
    /// when no element is found or when rendering fails.
    /// </summary>
    public string SerializeImageOfControlUnderTest
    {
      get
      {
        FrameworkElement frameworkElement = null;
        var spiritApplicationApi = ApiUnderTest as SpiritApplicationApi;
        var api = ApiUnderTest as WorksheetControlApi;
        if (spiritApplicationApi != null)
        {
          frameworkElement = spiritApplicationApi.GetUnwrappedActiveRegion();
        }
        else if (api != null)
        {
          frameworkElement = api.GetUnwrappedActiveRegion();
        }
        else if (_app != null && _app.MainWindow != null)
        {
          frameworkElement = _app.MainWindow.Content as FrameworkElement;
        }

        return frameworkElement != null ? SerializeImageOfFrameworkElement(frameworkElement) : string.Empty;
      }
    }

    public EquationControlApi NewEquationControlApi()
    {
      SetupApplicationForTesting(CreateEquationControl);
      return (EquationControlApi)ApiUnderTest;
    }

    public SpiritApplicationApi NewSpiritApplicationApi()
    {
      SetupApplicationForTesting(CreateSpiritApplication);
      //Prevent the operating system clipboard from trying to consume rtf whose image content exceeds available memory.
      RtfDocConstructor.IsRtfCopyEnabled = false;
      return (SpiritApplicationApi)ApiUnderTest;
    }

    public SpecTableControlApi NewSpecTableControlApi()
    {
      SetupApplicationForTesting(CreateSpecTableControl);
      return (SpecTableControlApi)ApiUnderTest;
    }

    public WorksheetControlApi NewWorksheetControlApi()
    {
      SetupApplicationForTesting(CreateWorsheetControl);
      return (WorksheetControlApi)ApiUnderTest;
    }

    public WorksheetConverterControlApi NewWorksheetConverterApi()
    {
      SetupApplicationForTesting(CreateWorksheetConverter);
      return (WorksheetConverterControlApi)ApiUnderTest;
    }

    /// <summary>
    /// Runs synchronously on the UI thread. It closes the main application without saving, closes
    /// the main window, disposes the calculation controller and stops the dispatcher. Stopping the
    /// dispatcher makes the Run call in RunNewApplication return on the UI thread.
    /// </summary>
    public void Shutdown()
    {
      if (_app != null)
      {
        _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
          {
            var api = _apiUnderTest as SpiritApplicationApi;
            if (api != null)
            {
              api.CloseWithoutSave();
            }

            if (_app.MainWindow != null)
            {
              _app.MainWindow.Close();
            }

            CalculationController.Dispose();
            _app.Shutdown();
          }));
      }

      ReportMemoryUsage("after shutdown");
    }

    /// <summary>
    /// The first call starts an STA thread, which WPF requires, to run SetupApplicationWindow and
    /// then block in Run; this thread waits on the event meanwhile. Later calls run
    /// SetupApplicationWindow synchronously on the existing dispatcher, where isNewApp is false, so
    /// Run is not entered again.
    /// </summary>
    private void InitializeApplication()
    {
      if (_app == null)
      {
        // because we are spinning off the app in another thread and highly influenced by sequencing,
        // this is necessary to avoid intermittent race conditions in initializing anything using SolveFileApi
        var runThread = new System.Threading.Thread(SetupApplicationWindow);
        runThread.SetApartmentState(System.Threading.ApartmentState.STA);
        _uiAppCreated.Reset();
        runThread.Start();
        _uiAppCreated.WaitOne();
        // Invoke from this thread blocks until the dispatcher loop, started right after the event
        // is set, executes the clear.
        ClearClipboard();
      }
      else
      {
        _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(SetupApplicationWindow));
      }
    }

    private void SetupApplicationForTesting(DelegateFunction0<Window> factory)
    {
      ReportMemoryUsage("before init");
      CreateControlToBeTested = factory;
      InitializeApplication();
      ReportMemoryUsage("after init");
    }

    /// <summary>
    /// Divides byte counts by 2^20 to print megabytes; for example, 157286400 private bytes prints
    /// as 150. GetTotalMemory(false) does not force a collection first. The finally block restores
    /// the console colour even if writing fails.
    /// </summary>
    public void ReportMemoryUsage(string operation)
    {
      var prevColor = Console.ForegroundColor;
      try
      {
        Console.ForegroundColor = ConsoleColor.White;
        Console.WriteLine("Memory in use " + operation + " : {0:0.##} MB total, {1:0.##} MB managed",
                          Process.GetCurrentProcess().PrivateMemorySize64 / Math.Pow(2, 20),
                          GC.GetTotalMemory(false) / Math.Pow(2, 20));
      }
      finally
      {
        Console.ForegroundColor = prevColor;
      }
    }

    /// <summary>
    /// The order matters here. The event must be set before RunNewApplication, because Run blocks
    /// until shutdown and the waiting test thread would otherwise never resume.
    /// </summary>
    private void SetupApplicationWindow()
    {
      var isNewApp = CreateNewApplication();

      try
      {
        // A failure while closing the old window is reported but does not stop the new window from
        // being created.
        CloseOldWindow();
      }
      catch (Exception e)
      {
        _showMessage(
          "An exception occurred when attempting to close the old window. This is usually a non-fatal error.",
          e);
      }

      // Assigning MainWindow replaces the old window as the target of later close, hide and
      // capture calls.
      if (CreateControlToBeTested != null)
      {
        // ReSharper disable PossibleNullReferenceException
        _app.MainWindow = CreateControlToBeTested();
        // ReSharper restore PossibleNullReferenceException
      }

      _uiAppCreated.Set();
      if (_app.MainWindow != null)
      {
        _app.MainWindow.Activate();
      }

      if (isNewApp)
      {
        RunNewApplication();
      }
    }

    /// <summary>
    /// OnExplicitShutdown keeps the application alive when a test closes the main window, so only
    /// Shutdown ends the loop. An exception that escapes Run has already ended the loop, so it is
    /// reported through the app-exception handler as fatal.
    /// </summary>
    private void RunNewApplication()
    {
      try
      {
        _app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        _app.Dispatcher.UnhandledException += (sender, args) => _unhandledDispatcherExceptionHandler(args);
        _app.Run();
      }
      catch (Exception e)
      {
        var msg = string.Join(
          Environment.NewLine,
          "Catastrophic badness in the ApplicationHost. An error occurred in the app that did not happen as a direct result of a FeLines command.{0}",
          e.Message,
          e.StackTrace,
          "Application has been shutdown and is no longer available for testing.");

        Console.WriteLine(msg);

        var err = new Exception(msg, e);
        _unhandledAppExceptionHandler(err);
      }
    }

    /// <summary>
    /// In normal mode, the main application is closed through its API without saving, and any other
    /// window is closed. In FastMode, ordinary windows are closed. The converter and main
    /// application windows are only hidden, and only when the next factory differs from theirs. A
    /// window whose factory comes next stays as it is, for the factory to reuse.
    /// </summary>
    private void CloseOldWindow()
    {
      if (_app.MainWindow == null)
      {
        return;
      }

      var api = _apiUnderTest as SpiritApplicationApi;
      var converterApi = _apiUnderTest as WorksheetConverterControlApi;
      if (FastMode == false)
      {
        if (api != null)
        {
          api.CloseWithoutSave();
        }
        else
        {
          _app.MainWindow.Close();
        }
      }
      else
      {
        // A new delegate to the same instance method on this host compares equal to the stored
        // one, so these checks test which factory is about to run.
        if (api == null)
        {
          if (converterApi == null)
          {
            _app.MainWindow.Close();
          }
          else
          {
            // Hide main window if CreateWorksheetConverter is not to be called
            if (CreateControlToBeTested != new DelegateFunction0<Window>(CreateWorksheetConverter))
            {
              _app.MainWindow.Hide();
            }
          }
        }
        else
        {
          // Hide main window if CreateSpiritApplication is not to be called
          if (CreateControlToBeTested != new DelegateFunction0<Window>(CreateSpiritApplication))
          {
            api.CloseWorksheetWithoutSave();
            _app.MainWindow.Hide();
          }
        }
      }
    }

    /// <summary>
    /// This runs on the new STA thread, so the Application and its dispatcher belong to that
    /// thread. The Startup handler fires only once Run begins. CurrentCulture applies only when it
    /// was set before the first window was created.
    /// </summary>
    private bool CreateNewApplication()
    {
      var isNewApp = _app == null;
      if (isNewApp)
      {
        _app = new Application();
        _app.Startup += (param0, param1) =>
        {
          try
          {
            // Suppress the finalzer for this syncronized lazily instanted object
            // That has a bug in the dispose octet, and would otherwise throw a lock not released exception
            GC.SuppressFinalize(Activator.CreateInstance(typeof(System.Windows.Media.Imaging.BitmapImage).Assembly.GetType("System.Windows.Media.FactoryMaker"), true));
          }
          catch (Exception e)
          {
            _showMessage("Error when trying to suppress finalization of FactoryMaker", e);
          }
        };

        if (CurrentCulture != null)
        {
          _app.Dispatcher.Thread.CurrentCulture = CurrentCulture;
          _app.Dispatcher.Thread.CurrentUICulture = CurrentCulture;
        }
      }

      return isNewApp;
    }

    /// <summary>
    /// The 1.5 scale renders the control at 150 percent, and SizeToContent fits the window around
    /// the scaled size. Focus is called after Show so that keyboard input reaches the control.
    /// </summary>
    private static Window CreateEquationControl()
    {
      var w = new Window();
      var eqControl = new EquationControl
        {
          LayoutTransform = new ScaleTransform(1.5, 1.5)
        };
      w.Content = eqControl;
      w.SizeToContent = SizeToContent.WidthAndHeight;
      w.Title = "Equation Control Test Window";
      w.Show();
      eqControl.Focus();

      _apiUnderTest = new EquationControlApi(eqControl);
      return w;
    }

    /// <summary>
    /// Tries the saved window first and builds a new one when resurrection returns null. The RSS
    /// setting is turned off and persisted before the window initializes. The Closing handler
    /// disposes the saved event listener and clears the saved fields, so a closed window is never
    /// resurrected.
    /// </summary>
    private Window CreateSpiritApplication()
    {
      if (_savedSpiritMainWindow != null)
      {
        var window = ResurrectSavedMainWindow();
        if (window != null)
        {
          return window;
        }
      }

      LoadAppResources();

      var spiritApplication = new SpiritMainWindow(false);
      Spirit.Properties.Settings.Default.EnableRssFeed = false;
      Spirit.Properties.Settings.Default.Save();
      spiritApplication.InitializeComponent();
      spiritApplication.Show();

      _apiUnderTest = new SpiritApplicationApi(spiritApplication);
      if (FastMode)
      {
        _savedSpiritMainWindow = spiritApplication;
        _savedSpiritApplicationApi = _apiUnderTest as SpiritApplicationApi;
      }

      spiritApplication.Closing += (sender, args) =>
      {
        _savedSpiritMainWindow = null;
        if (_savedSpiritApplicationApi != null)
        {
          _savedSpiritApplicationApi.EventListener.Dispose();
        }

        _savedSpiritApplicationApi = null;
      };

      return spiritApplication;
    }

    /// <summary>
    /// Resets the saved API's event listener and opens a fresh worksheet on it. Only
    /// DevAssertionException is caught: it is reported, and null is returned so the caller builds a
    /// new window. Any other exception propagates.
    /// </summary>
    private Window ResurrectSavedMainWindow()
    {
      if (_savedSpiritMainWindow == null)
      {
        return null;
      }

      try
      {
        _savedSpiritApplicationApi.EventListener.Reset();
        _savedSpiritApplicationApi.NewWorksheet();
      }
      catch (DevAssertionException e)
      {
        _showMessage(
          "An exception occurred when attempting to resurrect the saved window. This is usually a non-fatal error.", e);
        return null;
      }

      _apiUnderTest = _savedSpiritApplicationApi;
      _savedSpiritMainWindow.Show();
      return _savedSpiritMainWindow;
    }

    /// <summary>
    /// Same layout as the equation window, except that focus is handed on through DelegateFocus.
    /// </summary>
    private static Window CreateSpecTableControl()
    {
      var w = new Window();
      var specTableControl = new SpecTableControl
        {
          LayoutTransform = new ScaleTransform(1.5, 1.5)
        };
      w.Content = specTableControl;
      w.SizeToContent = SizeToContent.WidthAndHeight;
      w.Title = "SpecTable Control Test Window";
      w.Show();
      specTableControl.DelegateFocus();

      _apiUnderTest = new SpecTableControlApi(specTableControl);
      return w;
    }

    /// <summary>
    /// Builds a worksheet without the main application window, so only the smaller resource set is
    /// loaded. The background is null when the resource is missing or is not a LinearGradientBrush.
    /// This window is never saved, and its control is disposed when the window closes.
    /// </summary>
    private static Window CreateWorsheetControl()
    {
      LoadWorksheetResources();

      var window = new Window();
      SpiritMainWindow.SetupMainWindowDimensions(window);
      var control = new EngineeringDocument((DocumentReadonlyOptions)null);
      control.InitializeCalculationOptionsAndSystemVariables();
      control.IsEnabled = true;
      window.Background = control.TryFindResource("WorksheetBackgroundBrush") as LinearGradientBrush;

      var scrollViewGrid = new ScrollViewerGrid(control);

      window.Content = scrollViewGrid;
      window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
      window.VerticalContentAlignment = VerticalAlignment.Stretch;
      window.Title = "Worksheet Control Test Window";
      window.Show();
      control.ActivateWorksheet();

      _apiUnderTest = new WorksheetControlApi(control);
      window.Closing += (sender, args) => { control.Dispose(); };
      return window;
    }

    /// <summary>
    /// The reuse path removes every worksheet from the saved converter before showing it again. The
    /// Closing handler on a new window disposes the control and clears the saved fields.
    /// </summary>
    private Window CreateWorksheetConverter()
    {
      if (_savedConverterWindow != null)
      {
        _savedConverterApi.RemoveAllWorksheets();
        _apiUnderTest = _savedConverterApi;
        _savedConverterWindow.Show();
        return _savedConverterWindow;
      }
      else
      {
        // Setup the window
        var window = new Window();

        // Setup the converter
        var control = new WorksheetConverterControl();

        window.Closing += (sender, args) =>
          {
            control.Dispose();
            _savedConverterWindow = null;
            _savedConverterApi = null;
          };

        window.Content = control;
        window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
        window.VerticalContentAlignment = VerticalAlignment.Stretch;
        window.Title = "Worksheet Converter Control Test Window";
        window.Show();

        _apiUnderTest = new WorksheetConverterControlApi(control);
        if (FastMode)
        {
          _savedConverterWindow = window;
          _savedConverterApi = _apiUnderTest as WorksheetConverterControlApi;
        }

        return window;
      }
    }

    /// <summary>
    /// WPF searches merged dictionaries from last to first, so a key defined in a later file here
    /// overrides the same key from an earlier one.
    /// </summary>
    private static void LoadAppResources()
    {
      if (_appResourcesLoaded)
      {
        return;
      }

      LoadAppResource("ApplicationResources.xaml");
      LoadAppResource("Themes/Colors.xaml");
      LoadAppResource("Themes/Times.xaml");
      LoadAppResource("Themes/ScrollBars.xaml");
      LoadAppResource("Themes/StatusBars.xaml");
      LoadAppResource("RibbonStyles/ApplicationMenu.xaml");
      LoadAppResource("RibbonStyles/Qat.xaml");
      LoadAppResource("RibbonStyles/RibbonTab.xaml");
      LoadAppResource("RibbonStyles/ButtonDropDown.xaml");
      LoadAppResource("RibbonStyles/RibbonBar.xaml");
      LoadAppResource("RibbonStyles/QatCustomizeButton.xaml");
      LoadAppResource("RibbonStyles/Ribbon.xaml");
      LoadAppResource("RibbonStyles/RibbonBackgroundChrome.xaml");
      LoadAppResource("RibbonStyles/ButtonEx.xaml");
      LoadAppResource("RibbonStyles/GroupPanel.xaml");
      LoadAppResource("StatusBarStyles/TextBox.xaml");
      LoadAppResource("StatusBarStyles/Buttons.xaml");
      LoadAppResource("StatusBarStyles/Slider.xaml");
      LoadAppResource("RibbonStyles/DropDownSelectorItem.xaml");
      LoadAppResource("RibbonStyles/CheckableMenuButton.xaml");
      LoadAppResource("RibbonStyles/ComboBox.xaml");
      LoadAppResource("WorkAreaStyles/DialogTextBox.xaml");
      LoadAppResource("WorkAreaStyles/DialogButton.xaml");
      LoadAppResource("RibbonStyles/WindowButtons.xaml");
      LoadAppResource("WorkAreaStyles/ExcelControlStyles.xaml");
      LoadAppResource("RibbonStyles/CollapsedRibbonBarControl.xaml");
      LoadAppResource("RibbonStyles/HelpButton.xaml");
      LoadAppResource("WorkAreaStyles/WorksheetResources.xaml");
      LoadAppResource("WorkAreaStyles/DialogWindowResources.xaml");
      LoadAppResource("WorkAreaStyles/DockWindow.xaml");
      LoadAppResource("WorkAreaStyles/DockWindowGroup.xaml");

      _appResourcesLoaded = true;
    }

    /// <summary>
    /// Builds a pack URI to a XAML resource compiled into a referenced assembly, with path relative
    /// to that assembly's root, and merges it into the shared application resources.
    /// </summary>
    private static void LoadAppResource(string path)
    {
      var resource = new ResourceDictionary
        {
          Source = new Uri(string.Format("pack://application:,,,/MathcadPrime;component/{0}", path))
        };

      _app.Resources.MergedDictionaries.Add(resource);
    }

    /// <summary>
    /// Loads the subset the bare worksheet window needs. It has its own flag, separate from
    /// LoadAppResources.
    /// </summary>
    private static void LoadWorksheetResources()
    {
      if (_worksheetResourcesLoaded)
      {
        return;
      }

      LoadAppResource("Themes/Colors.xaml");
      LoadAppResource("Themes/Times.xaml");
      LoadAppResource("RibbonStyles.xaml");
      LoadAppResource("RibbonStyles/ButtonDropDown.xaml");
      LoadAppResource("WorkAreaStyles/WorksheetResourcesWithoutMainWindow.xaml");

      _worksheetResourcesLoaded = true;
    }

    /// <summary>
    /// Rendering of 3D plot viewports is switched off during the capture and restored in finally,
    /// even when saving fails. The PNG bytes are returned as Base64 text.
    /// </summary>
    private string SerializeImageOfFrameworkElement(FrameworkElement frameworkElement)
    {
      WpfUtils.DoEvents();

      using (var stream = new System.IO.MemoryStream())
      {
        var prevRenderingEnabed = PlotGraphViewport3D.RenderingEnabled;
        try
        {
          PlotGraphViewport3D.RenderingEnabled = false;
          ImageUtils.SavePngFromElementUsingScreenDpi(frameworkElement, stream);
        }
        catch (Exception e)
        {
          _showMessage(string.Format("An exception occured trying to produce image of {0}.", frameworkElement.GetType().Name), e);
          return string.Empty;
        }
        finally
        {
          PlotGraphViewport3D.RenderingEnabled = prevRenderingEnabed;
        }

        return Convert.ToBase64String(stream.ToArray());
      }
    }

    /// <summary>
    /// Does nothing before the first application has been created.
    /// </summary>
    public void PrepareForTesting()
    {
      if (_app != null)
      {
        ClearClipboard();
      }
    }

    /// <summary>
    /// Closes the current main window synchronously, then stores the culture so that a newly
    /// created application picks it up. The culture is also applied directly to the existing UI
    /// thread, so later windows there use it.
    /// </summary>
    public void SwitchCurrentCulture(CultureInfo cultureInfo)
    {
      if (_app != null)
      {
        _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(() =>
          {
            if (_app.MainWindow != null)
            {
              _app.MainWindow.Close();
            }
          }));
      }

      CurrentCulture = cultureInfo;
      if (UiDispatcher != null)
      {
        UiDispatcher.Thread.CurrentCulture = cultureInfo;
        UiDispatcher.Thread.CurrentUICulture = cultureInfo;
      }
    }

    private static void ClearClipboard()
    {
      // Clipboard access needs an STA thread, so the clear is marshalled onto the UI dispatcher
      // and this call waits for it.
      _app.Dispatcher.Invoke(DispatcherPriority.Normal, new Delegate0(Clipboard.Clear));
    }
  }
}
