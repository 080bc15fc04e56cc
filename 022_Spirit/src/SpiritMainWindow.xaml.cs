/*
 * Hosts the main ribbon window that owns the open engineering documents, shows them in dock tabs,
 * and routes application commands such as new, open, save, print, find, help and input updates to
 * the active one. Documents enter through NewDocument, which builds or reuses a tab, adds the
 * document to OpenDocumentsList, makes it ActiveDocument and wires its events; CloseDocument and
 * RemoveTabAndDocument undo those steps, and a fresh document is created first when the last one
 * would close. Saves go through TrySaveFile, which can collect input/output states beforehand,
 * raises save and rename events, and reports failures through replaceable handler delegates.
 * Template folders, window bounds, working directory, zoom, thread count and toolbar layout
 * persist in the application settings, where the text DEFAULT marks a location still to be
 * computed. License state, add-on callbacks, unhandled exceptions and help lookups are coordinated
 * here as well.
 */
namespace Spirit
{
    using System;
    using System.Collections.Generic;    
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Printing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml;
    using DevComponents.WpfDock;
    using DevComponents.WpfRibbon;
    using Microsoft.Win32;
    using Freemium;  
    using Valbeza;
    using Valbeza.Controls.Plots;
    using Valbeza.IO;
    using Valbeza.Controls;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Core.Dialogs;
    using Valbeza.Controls.Core.IORegions;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.Controls.Worksheet;
    using Valbeza.FunctionalitiesLimitation;
    using Valbeza.Services;
    using Valbeza.Wpf;
    using Valbeza.Wpf.Printing;
    using Valbeza.IO.IOCustomExceptions;
    using Valbeza.Controls.IO;
    using DMPHelpServerUtility;
    using Automation;
    using License;
    using MessageBoxes;
    using MruFiles;
    using ValbezaLicensePlpf;
    using Valbeza.License;
    using Valbeza.QualityAgentManager;
    using Valbeza.Calculation;
    using Valbeza.Calculation.Core;
    using Valbeza.Undo;
    using LicenseManager = Valbeza.License.LicenseManager;
    using PageOrientation = Valbeza.Controls.Core.PageOrientation;

    /// <summary>
    /// Interaction logic for SpiritMainWindow.xaml
    /// </summary>
    public partial class SpiritMainWindow : RibbonWindow, INotifyPropertyChanged
    {
        #region IDs
        /// <summary>
        /// Resource keys rather than texts: each constant is passed to TryFindResource or
        /// FindResource, so the displayed string comes from the window's resource dictionaries and
        /// a missing key yields null from TryFindResource.
        /// </summary>
        public const string FileTypeNotSupportedKey = "Application.FileTypeNotSupported";
        
        public const string FileNotCompatibleKey = "Application.FileNotCompatibleKey";

        public const string LogFileIsLocatedAtKey = "Application.LogFileIsLocatedAt";

        public const string MathcadPrimeWorksheetSaveFilterKey = "Application.MathcadPrimeWorksheetSaveFilter";

        public const string MathcadPrimeTemplateSaveFilterKey = "Application.MathcadPrimeTemplateSaveFilter";

        public const string XPSDocumentSaveFilterKey = "Application.XPSDocumentSaveFilter";

        public const string RtfDocumentSaveFilterKey = "Application.RtfDocumentSaveFilter";

        public const string MathcadPrimeWorksheetsOpenFilterKey = "Application.MathcadPrimeWorksheetsOpenFilter";

        public const string MathcadPrimeTemplatesOpenFilterKey = "Application.MathcadPrimeTemplatesOpenFilter";

        public const string AllMathcadPrimeFilesOpenFilterKey = "Application.AllMathcadPrimeFilesOpenFilter";

        /// <summary>
        /// Although it has no Key suffix, this is also a resource key like the constants around it.
        /// </summary>
        public const string TabPrefixForTemplateFile = "Application.TabPrefixForTemplateFile";

        public const string FileOpenDialogForTemplatesTitleKey = "Application.FileOpenDialogForTemplatesTitle";

        public const string FileOpenDialogForOpenTemplatesTitleKey = "Application.FileOpenDialogForOpenTemplatesTitle";

        public const string UserTemplatesDefaultLocationKey = "Application.UserTemplatesDefaultLocation";

        public const string SharedTemplatesDefaultLocationKey = "Application.SharedTemplatesDefaultLocation";

        public const string BuiltInTemplatesDefaultLocationKey = "Application.BuiltInTemplatesDefaultLocation";

        /// <summary>
        /// Resource key of the warning shown by ChooseDefaultTemplateIfAnyForNewDocument when the
        /// user-chosen default template file cannot be found.
        /// </summary>
        public const string UserDefinedDefaultTemplateDoesNotExists = "Application.UserDefinedDefaultTemplateDoesNotExists";

        public const string DefaultTemplateFileOpenTitle = "Application.DefaultTemplateFileOpenTitle";

        /// <summary>
        /// Resource key of a format string; AskToSaveDocument fills its {0} with the document's
        /// display name unless the document supplies its own close prompt.
        /// </summary>
        public const string ApplicationSaveChangesRequestKey = "Application.DoYouWantToSaveTheChanges";

        public const string ApplicationSynchronizationEnabledKey = "Application.SynchronizationEnabled";

        public const string ApplicationCalculationProgressKey = "Application.CalculationProgress";

        public const string ApplicationWaitForCalculationFinishedKey = "Application.WaitForCalculationFinished";

        /// <summary>
        /// Resource key of the message shown by GenerateInputOutputStatesOnSave when calculations
        /// are disabled and no input/output states can be collected.
        /// </summary>
        public const string ApplicationValuesCouldNotBeSyncKey = "Application.ValuesCouldNotBeSync";

        public const string ApplicationSyncingInputOutputKey = "Application.SyncingInputOutput";

        public const string ApplicationInputsDoNotMatchKey = "Application.InputsDoNotMatch";

        public const string ApplicationInputAliasDuplicatedKey = "Application.InputAliasDuplicated";

        public const string ApplicationOutputAliasDuplicatedKey = "Application.OutputAliasDuplicated";

        /// <summary>
        /// The keys from here down are collected into TrySaveFile's message list and resolved to
        /// text only when the final save summary is displayed.
        /// </summary>
        public const string ApplicationSaveAndSyncCompletedKey = "Application.SaveAndSyncCompleted";

        public const string ApplicationSaveAndSyncCompletedWithConflictsKey = "Application.SaveAndSyncCompletedWithConflicts";

        public const string ApplicationSavedWithoutSyncKey = "Application.SavedWithoutSync";

        public const string ApplicationSaveAndSyncAbortedKey = "Application.SaveAndSyncAborted";

        public const string ApplicationSaveFailedButSyncComplete = "Application.SaveFailedButSyncComplete";

        /// <summary>
        /// File name of the built-in default template; the constructor combines it with the
        /// culture-specific built-in templates folder to form
        /// DefaultPathToDefaultTemplateForNewDocument.
        /// </summary>
        private const string DefaultTemplateName = "Default.mctx";
        #endregion IDs

        /// <summary>
        /// Map from a UI element Uid to a help topic id, loaded from HelpIdDictionary.xaml by
        /// InitializeHelpIds; it is an empty dictionary when loading fails, so lookups in
        /// DisplayTopicByID return null instead of throwing.
        /// </summary>
        private ResourceDictionary _helpIds;
        /// <summary>
        /// Instance for adding AddOns
        /// </summary>
        public static AddonsCollection Addons;

        /// <summary>
        /// Created in the constructor around appDock; HandleWindowLoaded asks it to open its feed
        /// and OnClosing disposes it.
        /// </summary>
        private readonly RssFeedManager _rssFeedManagerInstance;

        /// <summary>
        /// Built from the executable's folder in the constructor; OnClosing calls SendReport on it
        /// as one of the last shutdown steps.
        /// </summary>
        public readonly IQualityAgentManager QualityAgentManagerInstance;

        public readonly OptOutQualityAgentHandler OptOutQualityAgentHandler;

        /// <summary>
        /// Remembers the Visibility of each owned window while this window is hidden, so
        /// IsVisibleChangedEventHandler can restore the exact prior state rather than making them
        /// all visible.
        /// </summary>
        readonly Dictionary<Window, Visibility> _visibilityDictionary = new Dictionary<Window, Visibility>();

        /// <summary>
        /// Re-entrancy guard shared by both unhandled-exception handlers: while one is running, a
        /// second exception is marked handled (dispatcher) or ignored (domain) instead of starting
        /// another save-and-close sequence.
        /// </summary>
        private bool _handlingException;

        /// <summary>
        /// The ribbon's quick access toolbar layout as defined by XAML, captured in
        /// HandleWindowLoaded before the user's saved layout replaces it;
        /// OnFunctionalityServiceLicenseTypeChanged switches to it and back to force a
        /// re-evaluation.
        /// </summary>
        private string _defaultQuickAccessToolbarLayoutValue;

        /// <summary>
        /// Counter behind the Untitled tab names; GetUntitledHeader reads and advances it and
        /// ResetUntitledIndex sets it back to zero.
        /// </summary>
        private int _nextUntitledIndex;

        /// <summary>
        /// When true every new document gets its own tab; when false NewDocument swaps the document
        /// inside the single existing tab, and open commands ask to save the current document
        /// first.
        /// </summary>
        private bool _useDocumentTabs = true;

        private readonly FindUserProperties _findProperties = new FindUserProperties();

        /// <summary>
        /// Set in the constructor to the IntegrationCommands singleton.
        /// </summary>
        public IntegrationCommands IntegrationCommands { get; set; }

        public bool IsComInstance { get; set; }

        /// <summary>
        /// Cached registry value name used by SetupAdobeRegistry and ClearAdobeRegistry; it starts
        /// empty and is filled on the first PDF export, so ClearAdobeRegistry does nothing before
        /// that.
        /// </summary>
        private string InstallPath { get; set; }

        /// <summary>
        /// Fires when a document has been renamed.
        /// </summary>
        public event Action<string, string, string, string> DocumentRenamed = (param0, param1, param2, param3) => { };

        /// <summary>
        /// Fires when a document has been closed.
        /// </summary>
        public event Action<string, string> DocumentClosed = (param0, param1) => { };
        
        /// <summary>
        /// Raised by TrySaveFile after a successful save that is not a detached copy, so copies and
        /// exception-time rescue copies never trigger it.
        /// </summary>
        public event Action<IEngineeringDocument> DocumentSaved = param0 => { };

        /// <summary>
        /// Raised by OnDocumentModified for every IsDirtyChanged notification of a loaded document,
        /// whether it became dirty or clean.
        /// </summary>
        public event Action<IEngineeringDocument> DocumentModified = param0 => { };

        /// <summary>
        /// Forwarded from a document's InputOutputRegionManager.IORegionsSelected by
        /// HandleDocumentInputsOutputsSelected; the lists hold the selected input and output names.
        /// </summary>
        public event Action<IEngineeringDocument, List<string>, List<string>> DocumentInputsOutputsSelected = (param0, param1, param2) => { };

        /// <summary>
        /// Raised by TrySaveFile after the file write when states were collected; subscribers
        /// report problems by adding to the conflicts container, which decides between the plain
        /// and the with-conflicts completion message.
        /// </summary>
        public event Action<IEngineeringDocument, IInputOutputItemsStates, IInputOutputItemsConflicts> DocumentInputsOutputsStatesGeneratedWhenSave = (param0, param1, param2) => { };

        /// <summary>
        /// Raised by GenerateInputOutputStatesOnSave before the write, and only when
        /// duplicate-alias checking found no item errors; anything a subscriber adds to the
        /// container is shown in the error/warning dialog.
        /// </summary>
        public event Action<IEngineeringDocument, IInputOutputItemsStates, IInputOutputItemsConflicts> DocumentInputsOutputsStatesGeneratingBeforeSave = (param0, param1, param2) => { };

        /// <summary>
        /// Unlike the other events this has no empty default handler, so it is null until something
        /// subscribes; UpdateInputs asserts on that and returns early.
        /// </summary>
        public event Action<IEngineeringDocument, IValuesSetter> RequestToUpdateInputs;

        /// <summary>
        /// Keys are the resolved resource texts of the location keys, not the key constants
        /// themselves, so GetTemplateFileName can look a folder up by the tab header text passed as
        /// a command parameter.
        /// </summary>
        public Dictionary<String, String> TemplatesFolderLocations { get; private set; }

        public event Action OptionsAboutDialogOpening = () => { };

        /// <summary>
        /// Replaceable failure hooks with a private getter: the constructor installs
        /// HandleOpenFileFailure and HandleSaveFileFaliure, and outside code may substitute its own
        /// reporting.
        /// </summary>
        public Action<String, Exception> OpenFileExceptionHandler { private get; set; }

        public Action<IEngineeringDocument, String, Exception> SaveFileExceptionHandler { private get; set; }

        /// <summary>
        /// Looked up in AppServiceRegistry on every access, so whichever message box service is
        /// registered at that moment is used.
        /// </summary>
        protected IMessageBoxManager MessageBoxManager
        {
            get { return AppServiceRegistry.GetService<IMessageBoxManager>(); }
        }

        protected IDialogManager DialogManager
        {
            get { return AppServiceRegistry.GetService<IDialogManager>(); }
        }

        public CommandBinding HelpCommandBinding { get; private set; }

        /// <summary>
        /// Also resolved from AppServiceRegistry on each access; the open and save failure paths
        /// use it to write logs whose file path is then shown to the user.
        /// </summary>
        private static IExceptionLogger ExLogger { get { return AppServiceRegistry.GetService<IPrimeExceptionLogger>(); } }

        #region MainWindow variables
        /// <summary>
        /// Runs while a document prepares a snapshot: a wait cursor and a disabled ribbon and
        /// document stop user input until HandlePrepareSnapshotEnd reverses these steps.
        /// </summary>
        private void HandlePrepareSnapshotStart(object sender, RoutedEventArgs args)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            RibbonControl.IsEnabled = false;
            // SetCurrentValue disables the document without replacing any binding or style on
            // IsEnabled; the end handler's InvalidateProperty then lets the normal value be
            // recomputed.
            ActiveEngineeringDoc.SetCurrentValue(IsEnabledProperty, false);
        }

        private void HandlePrepareSnapshotEnd(object sender, RoutedEventArgs args)
        {
            Mouse.OverrideCursor = null;
            RibbonControl.IsEnabled = true;
            ActiveEngineeringDoc.InvalidateProperty(IsEnabledProperty);
        }
        #endregion


        /// <summary>
        /// Displays a message box for the application specified by the given message display delegate.
        /// </summary>
        /// <typeparam name="T">The message box's return type.</typeparam>
        /// <param name="messageDisplayDelegate">A delegate that displays a message box for the application.</param>
        /// <returns>An instance of <see cref="T"/> indicating how the dialog was closed.</returns>
        private T ShowMessage<T>(Func<Window, String, T> messageDisplayDelegate)
        {
            // Activating first brings this window forward so the dialog appears over it; the
            // delegate receives this window as owner and the application's full name as the title.
            Activate();
            T result = messageDisplayDelegate(this, WpfUtils.ApplicationFullName);
            return result;
        }
        

        /// <summary>
        /// Central list of open documents; its RangeChanged event drives OpenDocumentsListChanged,
        /// and GetOpenFilesList reads it for the exception logger.
        /// </summary>
        private readonly ObservableRangeCollection<IEngineeringDocument> _openDocumentsList = new ObservableRangeCollection<IEngineeringDocument>();
        public IList<IEngineeringDocument> OpenDocumentsList { get { return _openDocumentsList; } }
        #region DependencyProperty Definitions

        /// <summary>
        /// Changing this property runs OnActiveDocumentChanged, which selects the document's tab,
        /// switches the shared undo buffer and moves the find-state subscription; the document must
        /// already sit in a tab when it is assigned.
        /// </summary>
        public static DependencyProperty ActiveDocumentProperty =
            DependencyProperty.Register("ActiveDocument", typeof(IEngineeringDocument), typeof(SpiritMainWindow),
                                        new FrameworkPropertyMetadata(OnActiveDocumentChanged));

        /// <summary>
        /// Do not use GetValue on need to check License as this is updated at the correct moment (not accessible in design mode)
        /// </summary>
        public static readonly DependencyProperty ShowLicenseErrorProperty =
            DependencyProperty.Register("ShowLicenseError", typeof(Boolean), typeof(SpiritMainWindow));

        #endregion

        #region PropertyChanged
        /// <summary>
        /// Backing field for AnyDocumentRequestToUpdateInputsEnabled, only changed through its
        /// setter so PropertyChanged fires on real changes.
        /// </summary>
        private bool _anyDocumentRequestToUpdateInputsEnabled;

        public event PropertyChangedEventHandler PropertyChanged = (param0, param1) => { };

        /// <summary>
        /// Every handler registration stays valid because PropertyChanged starts with an empty
        /// delegate, so this never raises on null.
        /// </summary>
        private void FirePropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public bool AnyDocumentRequestToUpdateInputsEnabled
        {
            get { return _anyDocumentRequestToUpdateInputsEnabled; }
            // Raises PropertyChanged only when the value actually changes, so repeated
            // recalculations with the same result stay silent.
            private set
            {
                if (_anyDocumentRequestToUpdateInputsEnabled == value)
                {
                    return;
                }
                _anyDocumentRequestToUpdateInputsEnabled = value;
                FirePropertyChanged(PropertyNames.AnyDocumentRequestToUpdateInputsEnabled);
            }
        }

        /// <summary>
        /// True when at least one open document has RequestToUpdateInputsEnabled in its read-only
        /// options; an empty list gives false.
        /// </summary>
        void AnyDocumentRequestToUpdateInputsEnabledCheck()
        {
            AnyDocumentRequestToUpdateInputsEnabled =
                (OpenDocumentsList.Any(engineeringDocument => engineeringDocument.ReadonlyOptions.RequestToUpdateInputsEnabled));
        }

        /// <summary>
        /// Keeps a PropertyChanged subscription on exactly the documents in the list: removed ones
        /// are unsubscribed, added ones subscribed, and the aggregate flag is recomputed
        /// afterwards.
        /// </summary>
        private void OpenDocumentsListChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // A move only reorders the list, so subscriptions and the aggregate flag stay as they
            // are.
            if (eventArgs.Action == NotifyCollectionChangedAction.Move)
            {
                return;
            }
            if (eventArgs.OldItems != null)
            {
                foreach (IEngineeringDocument document in eventArgs.OldItems)
                {
                    document.PropertyChanged -= DocumentPropertyChanged;
                }
            }
            if (eventArgs.NewItems != null)
            {
                foreach (IEngineeringDocument document in eventArgs.NewItems)
                {
                    document.PropertyChanged += DocumentPropertyChanged;
                }
            }
            AnyDocumentRequestToUpdateInputsEnabledCheck();
            DebugTools.DevAssert(eventArgs.OldItems != null || eventArgs.NewItems != null);
        }

        /// <summary>
        /// Only a change of ReadonlyOptions can alter RequestToUpdateInputsEnabled, so other
        /// property names are ignored.
        /// </summary>
        private void DocumentPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == "ReadonlyOptions")
            {
                AnyDocumentRequestToUpdateInputsEnabledCheck();
            }
        }

        /// <summary>
        /// Holds the property name passed to PropertyChanged, so bindings and the setter share one
        /// spelling.
        /// </summary>
        public static class PropertyNames
        {
            public const string AnyDocumentRequestToUpdateInputsEnabled =
                "AnyDocumentRequestToUpdateInputsEnabled";
        }
        #endregion


        #region MainWindow Constructor        
        /// <summary>
        /// Order matters: settings are loaded before window bounds are applied, the license manager
        /// exists before InitializeComponent, and template defaults are computed last because
        /// HandleWindowLoaded relies on them; isEmbedding is only forwarded to the Loaded handler.
        /// </summary>
        public SpiritMainWindow(bool isEmbedding) :base()
        {            
            // Gives the exception logger a way to list open files; GetOpenFilesList returns a lazy
            // query, so the list is read when a log is written.
            AppServiceRegistry.GetService<IPrimeExceptionLogger>().OpenFilesListGetter = GetOpenFilesList;
            // Global handlers are installed only without an attached debugger, so under a debugger
            // exceptions reach it instead of the save-and-close handlers.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
                Application.Current.Dispatcher.UnhandledException += UnhandledDispatcherExceptionHandler;
            }

            // Must run before SetupWindowDimensions, which reads the bounds stored in these
            // settings.
            InitializeSettings();
            SetupWindowDimensions();

            SpiritOptions.Instance.EnableGettingStartedTab = Spirit.Properties.Settings.Default.EnableGettingstartedTab;
            SpiritOptions.Instance.EnableIntegrationTab = Spirit.Properties.Settings.Default.EnableIntegrationTab;

            //Create the Product instance with the license type. 
            if (LicenseManager.Instance == null)
            {
                // The license manager is a process-wide instance, so it is created only once; the
                // encryptor service registered next is built around that same instance.
                LicenseManager.CreateInstance(new LicenseImpl(),new LicenseMessageDictionary());            
                AppServiceRegistry.AddService<IEncryptor>(new Valbeza.Encryptor(LicenseManager.Instance));
            }

            // Named elements such as RibbonControl, appDock and MainDockWindowGroup exist only
            // after this call, so everything below that touches them has to follow it.
            InitializeComponent();

            // setup commands for integration
            InstallPath = String.Empty;
            // Integration commands use InstallPath only through the PDF export path; it starts
            // empty so SetupAdobeRegistry resolves it on first use.
            IntegrationCommands = IntegrationCommands.Instance;

            // Help for tooltips
            HelpCommandBinding = new CommandBinding(AppCommands.DisplayHelp, DisplayHelp);

            // Registers the window-level command handlers; HelpCommandBinding has to be created
            // beforehand because BindCommands adds it first.
            BindCommands();
            // Subscribed before any document is created, so the first document added in
            // HandleWindowLoaded is already tracked.
            _openDocumentsList.RangeChanged += OpenDocumentsListChanged;

            // The instance is used only for its registration call; it is not kept in a field.
            var extendedCommands = new ExtendedCommands();
            extendedCommands.RegisterCommands();

            // tooltip open, close events
            EventManager.RegisterClassHandler(typeof(ToolTip), System.Windows.Controls.ToolTip.OpenedEvent, new RoutedEventHandler(ToolTipOpened));
            // Class handlers fire for every ToolTip in the process, keeping
            // HelpDMPUtility.ActiveToolTipUid set while a tooltip is open so a help request can
            // use its Uid.
            EventManager.RegisterClassHandler(typeof(ToolTip), System.Windows.Controls.ToolTip.ClosedEvent, new RoutedEventHandler(ToolTipClosed));
            InitializeHelpIds();

            // Loading is deferred to the Loaded event because license startup, the first document
            // and the window message hook need a shown window with a handle.
            Loaded += (sender, args) => HandleWindowLoaded(isEmbedding);

            Unloaded += (sender, args) => HandleWindowUnloaded();            
            ((ButtonDropDown)RibbonControl.ApplicationMenu).PopupOpened += MruFileManager.Menu_Opened;
            // Addons is static, so the most recently constructed window replaces it; static
            // handlers such as OnCWDChanged read it through this field.
            Addons = new AddonsCollection(this);
            ((ButtonDropDown)RibbonControl.ApplicationMenu).PopupOpened += Addons.UpdateRibbonMenuItems;
            RibbonControl.ContextMenuOpening += ContextMenuOpeningEventHandler;
            IsVisibleChanged += IsVisibleChangedEventHandler;            
            SpiritOptions.Instance.PropertyChanged += SpiritOptionPropertyChanged;

            // Default failure reporting; callers may replace these delegates through the public
            // setters.
            OpenFileExceptionHandler =  HandleOpenFileFailure;
            SaveFileExceptionHandler = HandleSaveFileFaliure;
            // Both helpers use the folder of the executing assembly as the install directory.
            QualityAgentManagerInstance = new QualityAgentManager(GetMathcadPrimeInstallDirectoryLocalPath());
            OptOutQualityAgentHandler = new OptOutQualityAgentHandler(QualityAgentManagerInstance);
            _rssFeedManagerInstance = new RssFeedManager(appDock);

            // My templates default to a folder under local application data, shared templates to
            // one under the application configuration folder (see GetPathToTemplatesFolderByKey);
            // built-in templates live under the install folder.
            DefaultMyTemplatesLocation = GetFullPathForTemplatesLocationByKey(UserTemplatesDefaultLocationKey);
            DefaultSharedTemplatesLocation = GetFullPathForTemplatesLocationByKey(SharedTemplatesDefaultLocationKey);
            DefaultBuiltInTemplatesLocation = GetDefaultTemplatesLocation();
            DefaultPathToDefaultTemplateForNewDocument = Path.Combine(GetDefaultTemplatesLocation(), DefaultTemplateName);
        }
        #endregion

        #region default Document related
        /// <summary>
        /// The stored path may still be the text DEFAULT until InitializeTemplatesLocations has
        /// replaced it.
        /// </summary>
        public string GetPathToDefaultTemplateForNewDocument()
        {
            return Spirit.Properties.Settings.Default.PathToDefaultTemplateForNewDocument;
        }

        /// <summary>
        /// Saves immediately so the choice survives a crash.
        /// </summary>
        public void SetPathToDefaultTemplateForNewDocument(string filePath)
        {
            Spirit.Properties.Settings.Default.PathToDefaultTemplateForNewDocument = filePath;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The built-in Default.mctx in the culture-specific built-in templates folder, computed
        /// once in the constructor.
        /// </summary>
        public string DefaultPathToDefaultTemplateForNewDocument
        {
            get; 
            private set;
        }

    #endregion

        #region Default templates handling

        /// <summary>
        /// Combines install folder, the relative folder from the BuiltInTemplatesDefaultLocationKey
        /// resource and a culture folder; for example an en-US UI gives the en-US subfolder while
        /// de-DE gives the de subfolder.
        /// </summary>
        public string GetDefaultTemplatesLocation()
        {
            return Path.GetFullPath(Path.Combine(GetMathcadPrimeInstallDirectoryLocalPath(), (String) TryFindResource(BuiltInTemplatesDefaultLocationKey), GetCultureForDefaultTemplates()));
        }

        /// <summary>
        /// When this is false InitializeTemplatesLocations resets the default-template path to the
        /// built-in one at every load.
        /// </summary>
        public bool GetEnableCustomPathToDefaultTemplate()
        {
            return Spirit.Properties.Settings.Default.EnableCustomPathToDefaultTemplate;
        }

        /// <summary>
        /// Gets my templates location default value for current user based on OS.
        /// </summary>
        public String DefaultMyTemplatesLocation { get; private set; }

        /// <summary>
        /// Gets shared templates location default value for current user based on OS.
        /// </summary>
        public String DefaultSharedTemplatesLocation { get; private set; }

        /// <summary>
        /// Set once in the constructor from GetDefaultTemplatesLocation.
        /// </summary>
        public String DefaultBuiltInTemplatesLocation { get; private set; }

        /// <summary>
        /// Accessor used by InitializeTemplatesLocations to register the built-in folder in
        /// TemplatesFolderLocations.
        /// </summary>
        public String GetDefaultBuiltInTemplatesLocation()
        {
            return DefaultBuiltInTemplatesLocation;
        }

        /// <summary>
        /// Gets the optional settings "My templates location" from the settings.
        /// </summary> 
        // returned default value is set by user
        public String GetMyTemplatesLocation()
        {
            return Spirit.Properties.Settings.Default.MyTemplatesLocation;
        }

        /// <summary>
        /// First copies the currently stored location into TemplatesFolderLocations, then saves
        /// folderPath only if it differs ignoring case; callers passing the stored value itself, as
        /// UpdateTemplateLocationsIfNeeded does, only refresh the dictionary.
        /// </summary>
        public void SetMyTemplatesLocation(String folderPath)
        {          
            UpdateTemplatesFolderLocationForKey(UserTemplatesDefaultLocationKey, GetMyTemplatesLocation());
            if (String.Equals(GetMyTemplatesLocation(), folderPath,StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            Spirit.Properties.Settings.Default.MyTemplatesLocation = folderPath;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Gets the optional settings "Shared templates location" from the settings.
        /// </summary>     
        // returned default value is set by user
        public String GetSharedTemplatesLocation()
        {
          return Spirit.Properties.Settings.Default.SharedTemplatesLocation;
        }

        /// <summary>
        /// Same pattern as SetMyTemplatesLocation for the shared folder: the dictionary entry gets
        /// the value stored before the call, and the setting is saved only on a case-insensitive
        /// change.
        /// </summary>
        public void SetSharedTemplatesLocation(String folderPath)
        {
            UpdateTemplatesFolderLocationForKey(SharedTemplatesDefaultLocationKey, GetSharedTemplatesLocation());
            if (String.Equals(GetSharedTemplatesLocation(), folderPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            Spirit.Properties.Settings.Default.SharedTemplatesLocation = folderPath;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The resource for the key supplies a path relative to the folder chosen by
        /// GetPathToTemplatesFolderByKey; Path.GetFullPath normalizes the combination.
        /// </summary>
        private String GetFullPathForTemplatesLocationByKey(String templateKey)
        {
            String pathToTemplatesFolder = GetPathToTemplatesFolderByKey(templateKey);
            var pathFromSettings = TryFindResource(templateKey) as string;
            return Path.GetFullPath(Path.Combine(pathToTemplatesFolder, pathFromSettings));
        }

        /// <summary>
        /// Only the My templates key maps to local application data; every other key, including the
        /// shared one, maps to the application configuration folder.
        /// </summary>
        private String GetPathToTemplatesFolderByKey(String templateKey)
        {
            if (!IsGivenKeyMyTemplatesKey(templateKey))
            {
                return Valbeza.IO.FileUtils.GetAppConfigFolderPath();
            }
            return Valbeza.IO.FileUtils.GetLocalApplicationDataPath();
        }

        /// <summary>
        /// The dictionary key is the resource text of the given key, so TryFindResource must find
        /// it; a missing resource gives a null key, which Dictionary rejects.
        /// </summary>
        private void UpdateTemplatesFolderLocationForKey(String userTemplatesDefaultLocationKey, String templatesLocation)
        {
            TemplatesFolderLocations[(String) TryFindResource(userTemplatesDefaultLocationKey)] = templatesLocation;
        }

        /// <summary>
        /// Ordinal comparison against the constant; resource texts do not match here.
        /// </summary>
        public Boolean IsGivenKeyMyTemplatesKey(String templateKey)
        {
            return String.Equals(UserTemplatesDefaultLocationKey, templateKey);
        }

        /// <summary>
        /// Replaces the DEFAULT sentinel in settings with computed folders, then fills
        /// TemplatesFolderLocations with the My, shared and built-in locations; it must run after
        /// the constructor has computed the defaults.
        /// </summary>
        private void InitializeTemplatesLocations()
        {
            TemplatesFolderLocations = new Dictionary<String, String>();
            // The dictionary is created just above, so the dictionary updates inside these setters
            // already have a target.
            if (String.Equals(GetMyTemplatesLocation(), "DEFAULT"))
            {
                SetMyTemplatesLocation(DefaultMyTemplatesLocation);
            }
            if (String.Equals(GetSharedTemplatesLocation(), "DEFAULT"))
            {
                SetSharedTemplatesLocation(DefaultSharedTemplatesLocation);
            }
            // Without the custom-path option the built-in template is forced back as default at
            // every load, even if the stored path points elsewhere.
            if (!GetEnableCustomPathToDefaultTemplate() || String.Equals(GetPathToDefaultTemplateForNewDocument(), "DEFAULT"))
            {
                SetPathToDefaultTemplateForNewDocument(DefaultPathToDefaultTemplateForNewDocument);
            }
            // Re-registers both locations after any sentinel replacement so the dictionary holds
            // the values now saved.
            UpdateTemplatesFolderLocationForKey(UserTemplatesDefaultLocationKey, GetMyTemplatesLocation());

            UpdateTemplatesFolderLocationForKey(SharedTemplatesDefaultLocationKey, GetSharedTemplatesLocation());

            UpdateTemplatesFolderLocationForKey(BuiltInTemplatesDefaultLocationKey, GetDefaultBuiltInTemplatesLocation());
        }

        /// <summary>
        /// Only en-US, zh-CN and zh-TW get a region-specific folder; any other specific culture
        /// falls back to its two-letter language name, e.g. fr-CA gives fr.
        /// </summary>
        private String GetCultureForDefaultTemplates()
        {
            // A neutral culture such as zh has no region to keep, so it always takes the
            // language-name branch.
            if (!CultureInfo.CurrentUICulture.IsNeutralCulture && 
                ListOfNotNeutralCultures.Contains(CultureInfo.CurrentUICulture.Name))
            {
                return CultureInfo.CurrentUICulture.Name;
            }
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        #endregion

        #region MainWindow: Dimensions & Script related
       /// <summary>
       /// Instance wrapper so the constructor can apply stored bounds to this window.
       /// </summary>
       private void SetupWindowDimensions()
        {
            SetupMainWindowDimensions(this);
        }

        /// <summary>
        /// Applies only stored values that pass IsValid, then the maximized flag last so normal
        /// bounds are set before maximizing.
        /// </summary>
        internal static void SetupMainWindowDimensions(Window win)
        {
            var settings = Spirit.Properties.Settings.Default;
            if (settings.WinHeight.IsValid())
            {
                win.Height = settings.WinHeight;
            }
            if (settings.WinWidth.IsValid())
            {
                win.Width = settings.WinWidth;
            }
            // A stored position is used only if the window's far edge would lie past 10 pixels,
            // e.g. left -1200 with width 1000 gives -200 and the stored left is skipped.
            if (settings.WinLeft.IsValid() && settings.WinLeft + win.Width > 10)
            {
                win.Left = settings.WinLeft;
            }
            if (settings.WinTop.IsValid() && settings.WinTop + win.Height > 10)
            {
                win.Top = settings.WinTop;
            }
            if (settings.WinMaximized)
            {
                win.WindowState = WindowState.Maximized;
            }
        }

        #endregion

        /// <summary>
        /// Returns a deferred query over the live list, so each enumeration sees the documents open
        /// at that moment.
        /// </summary>
        private IEnumerable<string> GetOpenFilesList()
        {
            return OpenDocumentsList.Select(item => item.FilePath);
        }
        
        #region ExceptionHandlers

        /// <summary>
        /// Handles an exception escaping the UI dispatcher: logs it, tries to save a copy of the
        /// active document, then closes the window; the exception is always marked handled so the
        /// dispatcher does not rethrow it.
        /// </summary>
        private void UnhandledDispatcherExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // A second exception raised during this handling is swallowed so the sequence is not
            // started again.
            if (_handlingException)
            {
                e.Handled = true;
                return;
            }
            // Set before any work and cleared at the end, so exceptions raised by the logging, the
            // rescue save or Close hit the guard above.
            _handlingException = true;
            String[] messageArray = {
                "An Unhandled exception occurred on the dispatcher thread. See",
                "{0}",
                "for more information. Prime will attempt to save any modified files and close.",
                "Please restart the application."
            };

            // Another handler may already have handled the exception, in which case only the close
            // below runs.
            if (e.Handled == false)
            {
                try
                {
                    HandleException(e.Exception, String.Join(Environment.NewLine, messageArray));

                    // Only the active document is rescued; AttemptToSaveWorksheetCopy skips new or
                    // unmodified documents, and a document whose copy was saved is force-closed
                    // without a save prompt.
                    var doc = ActiveDocument;
                    if(AttemptToSaveWorksheetCopy(doc))
                    {
                        CloseDocument(doc, true);
                    }
                }
                catch(Exception exception)
                {
                    DebugTools.FailAssertion(exception.Message);
                }
            }
            e.Handled = true;
            Close();
            _handlingException = false;
        }

        // log the exception, and gather up any others it may contain (AggregateException)
        private void HandleException(Exception exception, string message)
        {
            // A null exception, for example a non-Exception object passed to the domain handler,
            // is neither logged nor shown.
            if (exception != null)
                {
                var logger = AppServiceRegistry.GetService<IPrimeExceptionLogger>();
                string fileName = logger.LogException(exception);
                try
                {
                    // Pumps pending dispatcher messages before the modal box; failures are only
                    // asserted so the message is still shown.
                    WpfUtils.DoEvents();
                }
                catch(Exception e)
                {
                    DebugTools.FailAssertion(e.Message);
                }
                // The message's {0} receives the log file name returned by the logger.
                MessageBoxManager.ShowExceptionMessage(String.Format(message, fileName));
            }
        }

        /// <summary>
        /// Attempts to save the current version of the worksheet. If the save succeeds, returns true. Updates the user.
        /// </summary>
        /// <param name="doc">The document to save</param>
        /// <returns>True if the engineering document was successfully saved. False otherwise.</returns>
        private bool AttemptToSaveWorksheetCopy(IEngineeringDocument doc)
        {
            // If the doc can't be saved or isn't dirty, there's nothing to save.
            if(doc.IsNew || !doc.IsDirty)
            {
                return false;
            }

            // Saves next to the original under a unique name, e.g. calc.mcdx becomes
            // calc-{timestamp}.mcdx, where the timestamp follows the yyyyMMdd_HHmmss pattern.
            var fileName = doc.FilePath;

            // compute new file name: we don't want to overwrite the original, which has the same error...so example.mcdx
            // becomes example-whatever.mcdx
            var directory = Path.GetDirectoryName(fileName) ?? string.Empty;
            var justFilename = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            var uniqueifier = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // Directory falls back to empty when GetDirectoryName returns null, so Path.Combine
            // yields just the generated file name.
            fileName = Path.Combine(directory, string.Format("{0}-{1}{2}", justFilename, uniqueifier, extension));

            // The handling-exception options skip add-on file name resolution and, being a
            // detached copy, also skip input/output states, MRU updates and the DocumentSaved
            // event.
            if(TrySaveFile(doc, fileName, DetachedCopyOptions.HandlingException))
            {
                this.ShowMessage(
                    (window, title) =>
                        MessageBoxManager.ShowInfo(window,
                                                   string.Format((String) TryFindResource("Application.OnSaveSuccess"), fileName), title));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Domain-level counterpart of the dispatcher handler: logs the exception and closes the
        /// window without a rescue save; Close must run on the UI thread, so it is posted there
        /// when this runs on another thread.
        /// </summary>
        private void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // Nested or concurrent calls return at once while one is in progress.
            if (_handlingException)
            {
                return;
            }

            _handlingException = true;
            String[] messageArray = {
                "An Unhandled exception occurred. See",
                "{0}",
                "for more information. Prime will attempt to save any modified files and close.",
                "Please restart the application."
            };

            // ExceptionObject need not be an Exception; the cast then yields null and
            // HandleException does nothing.
            var exception = args.ExceptionObject as Exception;

            HandleException(exception, String.Join(Environment.NewLine, messageArray));

            if (Dispatcher.CheckAccess())
            {
                Close();
            }
            else
            {
                // Send is the highest dispatcher priority, so the close runs ahead of other queued
                // work.
                Dispatcher.BeginInvoke(new Action(Close), DispatcherPriority.Send);
            }
            _handlingException = false;
        }        
        #endregion

        #region Script Stuff

        /// <summary>
        /// Mirrors two option flags into the application settings; the settings are saved on every
        /// option change, even for unrelated property names.
        /// </summary>
        private static void SpiritOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("EnableIntegrationTab"))
                Spirit.Properties.Settings.Default.EnableIntegrationTab = SpiritOptions.Instance.EnableIntegrationTab;

            else if (e.PropertyName.Equals("EnableGettingStartedTab"))
                Spirit.Properties.Settings.Default.EnableGettingstartedTab = SpiritOptions.Instance.EnableGettingStartedTab;

            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Owned windows follow this window's visibility: on hide their states are recorded and
        /// they are hidden; on show each gets its recorded state back, so a window that was already
        /// Collapsed stays Collapsed.
        /// </summary>
        private void IsVisibleChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                foreach (var win in _visibilityDictionary)
                {
                    win.Key.Visibility = win.Value;
                }
            }
            else
            {
                // Cleared before recording, so the map only ever holds the windows owned at the
                // latest hide.
                _visibilityDictionary.Clear();
                foreach (Window win in OwnedWindows)
                {
                    _visibilityDictionary[win] = win.Visibility;
                    win.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Removes the customize entry from the quick access toolbar's context menu when that menu
        /// opens; the first item with the matching name is removed and the handler returns.
        /// </summary>
        void ContextMenuOpeningEventHandler(object sender, ContextMenuEventArgs e)
        {
            var fe = e.Source as FrameworkElement;
            if (fe == null)
            {
                return;
            }
            
            var contextMenu = fe.ContextMenu;
            // Menus and items are recognized by their Name values, so other context menus pass
            // through untouched.
            if (contextMenu != null && contextMenu.Name == "SystemQatCustomizeContextMenu")
            {
                for (Int32 i = 0; i < contextMenu.Items.Count; i++)
                {
                    var item = contextMenu.Items.GetItemAt(i) as MenuItem;
                    if (item == null || item.Name != "SystemCustomizeQatMenuItem")
                    {
                        continue;
                    }
                    // RemoveAt is called inside the loop only once, immediately followed by
                    // return, so the index shift after removal never matters.
                    contextMenu.Items.RemoveAt(i);
                    ContextMenuOpening -= (ContextMenuEventHandler) ContextMenuOpeningEventHandler;
                    return;
                }
            }
        }        
        #endregion Script Stuff

        #region License

        /// <summary>
        /// Subscribes to license changes before InitLicense so events raised during initialization
        /// are not missed, then computes the initial ShowLicenseError value.
        /// </summary>
        private void StartLicense(Boolean isEmbedding)
        {
            LicenseManager.Instance.LicenseTypeChanged += OnLicenseStatusChanged;
            LicenseManager.Instance.PropertyChanged += OnLicensePropertyChanged;
            LicenseManager.Instance.InitLicense();
            if (!isEmbedding)
            {
                //DO NOT CACHE in embedding to avoid closing MCAD automation when keeping visible
                //the splash screen in excel 
                LicenseManager.Instance.LaunchLicenseWizardAtStartupIfNeeded();
            }
            // Called even when events fired during initialization, so the value is correct after
            // startup either way.
            UpdateShowLicenseErrorProperty();
        }

        /// <summary>
        /// Releases the license and removes the handlers that StartLicense added.
        /// </summary>
        private void StopLicense()
        {
            LicenseManager.Instance.ReleaseLicense();
            LicenseManager.Instance.LicenseTypeChanged -= OnLicenseStatusChanged;
            LicenseManager.Instance.PropertyChanged -= OnLicensePropertyChanged;
        }

        /// <summary>
        /// Only a change of DaysLeft affects the computed flag among the license manager's
        /// properties.
        /// </summary>
        private void OnLicensePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "DaysLeft")
            {
                UpdateShowLicenseErrorProperty();
            }
        }

        /// <summary>
        /// CLR wrapper over ShowLicenseErrorProperty.
        /// </summary>
        public bool ShowLicenseError
        {
            get { return (bool) GetValue(ShowLicenseErrorProperty); }
            set { SetValue(ShowLicenseErrorProperty,value); }
        }

        private void OnLicenseStatusChanged(object sender, EventArgs eventArgs)
        {
            UpdateShowLicenseErrorProperty();
        }

        /// <summary>
        /// Sets ShowLicenseError to true for commercial or subscription licenses or when DaysLeft
        /// is known and below 30, e.g. 12 days left gives true while 45 days on another license
        /// type gives false.
        /// </summary>
        private void UpdateShowLicenseErrorProperty()
        {
            // The licence manager reports from the thread that checked the licence out (after the wizard's exit, a pool thread).
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(UpdateShowLicenseErrorProperty));
                return;
            }
            // Calls from other threads are re-posted to the dispatcher before this point because
            // SetValue on a dependency property requires the UI thread.
            DependencyProperty property = ShowLicenseErrorProperty;
            bool license = LicenseManager.Instance.LicenseType == LicenseType.Commercial ||
                LicenseManager.Instance.LicenseType == LicenseType.Subscription ||
                (LicenseManager.Instance.DaysLeft != null &&
                LicenseManager.Instance.DaysLeft < 30);
            SetValue(property, license);
        }
        #endregion License

        #region EventHandler
        /// <summary>
        /// Startup after the window is shown: start licensing, set up template folders, create the
        /// first document (a blank one when a file is to be opened, since the file replaces its
        /// content), then open the requested file, restore the toolbar and hook window messages.
        /// </summary>
        private void HandleWindowLoaded(Boolean isEmbedding)
        {          
            StartLicense(isEmbedding);
            InitializeTemplatesLocations();
            IEngineeringDocument engineeringDoc;
            // For a file to open the document is created without advancing the untitled counter,
            // and its template flag follows a .mctx extension in any letter case.
            if (!String.IsNullOrEmpty(App.OpenFileName))
            {
                engineeringDoc = NewDocument(false,null, 
                    Path.GetExtension(App.OpenFileName).Equals(".mctx", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                engineeringDoc = NewDocument(null);
            }
            // Subscribed after the first document exists, so creating it does not reach
            // ActiveTabChanged.
            MainDockWindowGroup.SelectionChanged += ActiveTabChanged;

            // The DEFAULT sentinel is replaced by the user's Documents folder from the shell
            // folders registry value, and the first document's working directory is set to it as
            // well.
            if (Spirit.Properties.Settings.Default.CWD == "DEFAULT")
            {                
                var myDocsPath = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Personal", null) as String;
                Spirit.Properties.Settings.Default.CWD = myDocsPath;
                Spirit.Properties.Settings.Default.Save();
                engineeringDoc.DocCalculationVariables.CurrentWorkingDirectory = myDocsPath;
            }

            // Add-ons may rewrite the startup file name; an empty result opens nothing and a
            // missing file is reported through OpenFileExceptionHandler.
            if (!String.IsNullOrEmpty(App.OpenFileName))
            {
                var resolvedFileName = Addons.CallAddonsToGetResolvedFileNameForOpen(App.OpenFileName);
                if (!String.IsNullOrEmpty(resolvedFileName))
                {
                    if (File.Exists(resolvedFileName))
                    {
                        TryOpenFileInDocument(engineeringDoc, resolvedFileName);
                    }
                    else
                    {
                        OpenFileExceptionHandler(resolvedFileName,
                                                 new FileNotFoundException(String.Empty, resolvedFileName));
                    }
                }
            }

            // The XAML layout is captured before the saved layout is applied, so it can be used
            // later for the layout toggle.
            try
            {
                _defaultQuickAccessToolbarLayoutValue = RibbonControl.QuickAccessToolbarLayout;

                RibbonControl.QuickAccessToolbarLayout = Spirit.Properties.Settings.Default.QuickAccessToolbarLayout;
            }
            catch (SystemException)
            {
                // some of the pasted controls might not have been rendered
            }

            // QAT copies of functionality-wrapped buttons need their own command wrapper; see
            // OnRibbonControlBeforeAddToQat.
            RibbonControl.BeforeAddToQat += OnRibbonControlBeforeAddToQat;
            FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnFunctionalityServiceLicenseTypeChanged;

            // If opening the startup file failed, TryOpenFileInDocument has closed the document,
            // so it is no longer in the list and is left alone.
            if (_openDocumentsList.Contains(engineeringDoc))
            {
                engineeringDoc.IsDirty = false;
            }
            // Needs the window handle, which exists once the window is loaded.
            HookupWndProc();

            // Ends with a forced QAT re-evaluation so commands reflect the current license.
            _rssFeedManagerInstance.OpenRssFeedOnPrimeStartup();
            OnFunctionalityServiceLicenseTypeChanged();
        }

        /// <summary>
        /// Gives a button being copied into the quick access toolbar a new
        /// UIFunctionalityCommandWrapper built from the original wrapper and the copy, so the copy
        /// is tied to its own element.
        /// </summary>
        private static void OnRibbonControlBeforeAddToQat(object sender, QatOperationAddEventArgs e)
        {
            ButtonDropDown itemCopy = e.ItemCopy as ButtonDropDown;
            if (itemCopy != null && itemCopy.Command is UIFunctionalityCommandWrapper)
            {
                itemCopy.Command = new UIFunctionalityCommandWrapper((UIFunctionalityCommandWrapper)itemCopy.Command, itemCopy);
            }
        }

        /// <summary>
        /// Parameterless overload for the startup call, forwarding with no sender and empty
        /// arguments.
        /// </summary>
        private void OnFunctionalityServiceLicenseTypeChanged()
        {
            OnFunctionalityServiceLicenseTypeChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Posted at Background priority so the toggle runs after pending layout work; nothing
        /// happens until a default layout was captured and the current layout is non-empty.
        /// </summary>
        private void OnFunctionalityServiceLicenseTypeChanged(object sender, EventArgs e)
        {
            // Switching the QAT layout back and forth makes its commands be re-evaluated.
            Action action = null;
            // Any failure to post is ignored, and rendering errors inside the posted action are
            // ignored too.
            try
            {
                base.Dispatcher.BeginInvoke(DispatcherPriority.Background, action ?? (action = delegate
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(_defaultQuickAccessToolbarLayoutValue))
                        {
                            string quickAccessToolbarLayout = base.RibbonControl.QuickAccessToolbarLayout;
                            if (!string.IsNullOrEmpty(quickAccessToolbarLayout))
                            {
                                base.RibbonControl.QuickAccessToolbarLayout = _defaultQuickAccessToolbarLayoutValue;
                                base.RibbonControl.QuickAccessToolbarLayout = quickAccessToolbarLayout;
                            }
                        }
                    }
                    catch (SystemException)
                    {
                        // some of the pasted controls might not have been rendered
                    }
                }));
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Removes the window message hook installed in HandleWindowLoaded.
        /// </summary>
        private void HandleWindowUnloaded()
        {
            UnhookWndProc();
        }

        /// <summary>
        /// FromHwnd returns null when no HwndSource exists for the handle, in which case no hook is
        /// added.
        /// </summary>
        private void HookupWndProc()
        {
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null) source.AddHook(WndProc);
        }

        private void UnhookWndProc()
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // A zero handle means the window was never created or is gone, so there is no source
            // to unhook from.
            if(handle != IntPtr.Zero)
            {
                HwndSource source = HwndSource.FromHwnd(handle);
                if (source != null) source.RemoveHook(WndProc);
            }
        }

        /// <summary>
        /// Watches window messages for IME composition and repositions the IME for the focused
        /// element's nearest IImeClient; it never sets handled and returns zero, so every message
        /// continues through normal processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            const int WM_IME_COMPOSITION = 0x010F;
            // The focused element is looked up in this window's focus scope, then its ancestors
            // are searched, including itself, for an IImeClient.
            if (msg == WM_IME_COMPOSITION) 
            {
                DependencyObject scope = FocusManager.GetFocusScope(this);
                var focused = FocusManager.GetFocusedElement(scope) as DependencyObject;
                IImeClient imeClient = WpfUtils.TryFindAncestorIncludingSelf<IImeClient>(focused);
                if (imeClient != null)
                {
                    ImeHandler.PositioningIme(imeClient);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reload discards in-memory changes; the upgrade runs only while UpgradeSettings is true
        /// and the cleared flag is saved, so it happens once per settings store.
        /// </summary>
        private static void InitializeSettings()
        {
            Spirit.Properties.Settings.Default.Reload();
            if (Spirit.Properties.Settings.Default.UpgradeSettings)
            {
                Spirit.Properties.Settings.Default.Upgrade();
                Spirit.Properties.Settings.Default.UpgradeSettings = false;
                Spirit.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Loads the help id map from HelpIdDictionary.xaml beside the executing assembly; a
        /// missing or invalid file leaves an empty dictionary so help still falls back to the
        /// overview topic.
        /// </summary>
        private void InitializeHelpIds()
        {
            // GetXamlObject already turns load errors into null, so the catch here only covers
            // other failures such as the path building.
            String xamlFile = Path.Combine(FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly()), "HelpIdDictionary.xaml");
            ResourceDictionary resourceDictionary;
            try
            {
                resourceDictionary = GetXamlObject(xamlFile) as ResourceDictionary;
                DebugTools.AssertNotNull(resourceDictionary);
            }
            catch (Exception e)
            {
                resourceDictionary = null;
                DebugTools.FailAssertion(e.Message);
            }
            _helpIds = resourceDictionary ?? new ResourceDictionary();
        }

        /// <summary>
        /// Parses any XAML file into its root object and returns null on any failure, leaving
        /// callers to check the result.
        /// </summary>
        public Object GetXamlObject(String fileName)
        {
            Object xamlObject;
            try
            {
                using (XmlReader reader = XmlReader.Create(fileName))
                {
                    xamlObject = XamlReader.Load(reader);
                }
            }
            catch (Exception)
            {
                xamlObject = null;
            }
            return xamlObject;
        }
        #endregion

        #region Write Failure Handling
        /// <summary>
        /// When ClassifyWriteFailure recognizes the failure, the user is warned and then offered a
        /// Save As to .mcdx; returns false for anything else so the caller can report it
        /// differently.
        /// </summary>
        private bool HandleMissingWriteRightsOnSaveException(IEngineeringDocument doc, Exception exception, String fileName)
        {
            string displayedMessage = null;
            // displayedMessage is only filled when the classification returns true.
            bool handled = ClassifyWriteFailure(exception, ref displayedMessage, fileName);

            if (handled)
            {
                DisplayWarning(displayedMessage);
                HandleSaveDocumentAsMCDX(doc);
            }

            return handled;
        }

        /// <summary>
        /// Determines the best message based on the exception.
        /// </summary>
        private bool ClassifyWriteFailure(Exception exception, ref string displayedMessage, String fileName)
        {
            bool result;
            // A file in use normally gets the in-use message, but an inner IOException carrying
            // the disk-full text switches to a not-enough-space message with the file name.
            if (exception is FileIsUsedByAnotherProcessException)
            {
                displayedMessage = (String) TryFindResource("Application.InUseByAnother");
                if (exception.InnerException != null)
                {
                    var ioException = exception.InnerException;
                    // The comparison uses the exact message text, including its trailing line
                    // break, so differently worded IOExceptions keep the in-use message.
                    if (ioException is IOException && ioException.Message.Equals("There is not enough space on the disk.\r\n"))
                    {
                        displayedMessage = String.Format((String) TryFindResource("Application.NotEnoughSpaceToWrite"), fileName);
                    }
                }
                result = true;
            }
            else if (exception is UnauthorizedAccessException && IsReadonly(fileName))
            {
                displayedMessage = String.Format(@"{0} {1}", fileName, TryFindResource("Application.FileIsReadOnly"));
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Standard warning box over this window via ShowMessage.
        /// </summary>
        private void DisplayWarning(String displayedMessage)
        {
            this.ShowMessage((window, title) => MessageBoxManager.ShowWarning(window, displayedMessage, title));
        }

        /// <summary>
        /// Critical variant used for failures that come with a log file.
        /// </summary>
        private void DisplayCriticalWarning(String displayedMessage)
        {
            this.ShowMessage((window, title) => MessageBoxManager.ShowCriticalWarningMessage(window, displayedMessage, title));
        }
        #endregion
        
        #region Tabs management

        /// <summary>
        /// Culture names that get their own built-in templates folder; read by
        /// GetCultureForDefaultTemplates.
        /// </summary>
        private static readonly String[] ListOfNotNeutralCultures = new[] { "en-US", "zh-CN", "zh-TW" };
        /// <summary>
        /// The current active engineering docment.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public IEngineeringDocument ActiveDocument
        {
            get { return (IEngineeringDocument)GetValue(ActiveDocumentProperty); }
            set { SetValue(ActiveDocumentProperty, value); }
        }

        /// <summary>
        /// ActiveDocument narrowed to the concrete EngineeringDocument, or null when the active
        /// document is another implementation or unset.
        /// </summary>
        private EngineeringDocument ActiveEngineeringDoc
        {
            get
            {
                var doc = ActiveDocument as EngineeringDocument;
                return doc;
            }
        }

        /// <summary>
        /// The manager for the most recently used files.
        /// </summary>
        public MruFileManager MruFileManager { get { return _mruFileManager; } }

        /// <summary>
        /// Shared by the open, save and template paths, which add files only when the document's
        /// FileLocationHistoryEnabled option allows it.
        /// </summary>
        private readonly MruFileManager _mruFileManager = new MruFileManager();

        /// <summary>
        /// Exposes the _zoomControl element to other types in the assembly.
        /// </summary>
        internal Zoom ZoomControl
        {
            get { return _zoomControl; }
        }

        /// <summary>
        /// Binds each application command to its handler on this window, so commands routed from
        /// tabs, ribbon and dialogs all reach the same code; bindings with a CanExecute handler are
        /// enabled only while it allows.
        /// </summary>
        private void BindCommands()
        {
            // Help:
            CommandBindings.Add(HelpCommandBinding);

            // Command Bindings:
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayAbout, DisplayAboutDialog));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayHyperlink, DisplayHyperlink));
            CommandBindings.Add(new CommandBinding(AppCommands.NewEngineeringDocument, HandleNewDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenEngineeringDocument, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.Exit, ExitApplication));
            CommandBindings.Add(new CommandBinding(AppCommands.DisplayFreemiumAboutBox, DisplayFreemiumAboutBox));
            CommandBindings.Add(new CommandBinding(AppCommands.NewEngineeringDocumentFromExisting, HandleNewDocumentFromExisting));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenTemplateDocument, HandleOpenTemplateDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.MruOpenEngineeringDocWithoutCommandExtender, HandleOpenDocument));
            CommandBindings.Add(new CommandBinding(AppCommands.MruNewEngineeringDocWithoutCommandExtender, HandleNewDocumentFromExisting));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentWithoutInputsOutputs, HandleSaveDocumentWithoutInputsOutputsStates));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentWithInputsOutputs, HandleSaveDocumentWithInputsOutputsStates));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAs, HandleSaveDocumentAs));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentCopy, HandleSaveDocumentCopy));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsXPS, HandleSaveDocumentAsXPS));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsRtf, HandleSaveDocumentAsRtf));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsMCDX, HandleSaveDocumentAsMCDX));
            CommandBindings.Add(new CommandBinding(AppCommands.SaveEngineeringDocumentAsMCTX, HandleSaveDocumentAsMCTX));
            CommandBindings.Add(new CommandBinding(AppCommands.PrintEngineeringDocument, HandlePrintDocument));
            CommandBindings.Add(new CommandBinding(EquationCommands.ShowDebugPropertyWindow, HandleShowPropertyGrid));

            // Find commands are enabled only while the find text is non-empty.
            CommandBindings.Add(new CommandBinding(AppCommands.FindNext, HandleFindNext, CanFind));
            CommandBindings.Add(new CommandBinding(AppCommands.FindPrevious, HandleFindPrev, CanFind));
            CommandBindings.Add(new CommandBinding(AppCommands.ReplaceAndFindNext, HandleReplaceAndFindNext, CanReplaceAndFindNext));
            CommandBindings.Add(new CommandBinding(AppCommands.GoToFind, HandleGoToFind));
            CommandBindings.Add(new CommandBinding(AppCommands.ImportExcel, LaunchImportExcel));
            CommandBindings.Add(new CommandBinding(AppCommands.OpenInputOutputDesignationWindow, HandleOpenInputOutputDesignationWindow));
            CommandBindings.Add(new CommandBinding(AppCommands.CloseEnginneringDocument, HandleCloseEngineeringDocument));

            CommandBindings.Add(new CommandBinding(AppCommands.OpenFunctionBrowser, HandleOpenFuncitonBrowser));
            CommandBindings.Add(new CommandBinding(Spirit.IntegrationCommands.OpenFromWC, HandleOpenDocument));

            // Enabled according to LaunchConverterHelper, queried without user messages.
            CommandBindings.Add(new CommandBinding(AppCommands.LaunchConverter, HandleLaunchConverter, CanLaunchConverter));
            CommandBindings.Add(new CommandBinding(WorksheetCommands.SetNumberOfWorkerThreadsCommand, HandleSetNumberOfWorkerThreads));
            // Enabled only when the active document's read-only options allow input updates.
            CommandBindings.Add(new CommandBinding(IORegionCommands.UpdateInputs, UpdateInputs, CanUpdateInputs));
        }

        /// <summary>
        /// With no active document CanExecute keeps its default of false.
        /// </summary>
        private void CanUpdateInputs(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ActiveDocument != null)
            {
                e.CanExecute = ActiveDocument.ReadonlyOptions.RequestToUpdateInputsEnabled;
            }
        }

        /// <summary>
        /// True when every alias resolves to an input of the document, using its case-insensitive
        /// comparison option; an empty alias list also gives true.
        /// </summary>
        private Boolean AreAliasesValidForUpdateInputs(IEngineeringDocument doc, IEnumerable<String> aliases)
        {
            var result = aliases.Select(alias => doc.InputOutputRegionManager.Inputs.GetItem(alias, doc.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled))
                .All(ioItem => ioItem != null);
            return result;
        }

        /// <summary>
        /// Lets the RequestToUpdateInputs subscriber fill value setters for the active document,
        /// then applies them only if every alias names an existing input; otherwise nothing is
        /// changed and an error is shown.
        /// </summary>
        private void UpdateInputs(object sender, ExecutedRoutedEventArgs e)
        {
            if (DebugTools.AssertNotNull(RequestToUpdateInputs).Failed)
            {
                return;
            }

            var doc = ActiveDocument;
            // The setters come from the document's own IO manager, so values are applied against
            // that document's inputs.
            var valuesSetter = doc.InputOutputRegionManager.CreateScaledValueSettersCollection();
            RequestToUpdateInputs(doc, valuesSetter);
            
            Boolean validInputsCollectionForUpdateInputs = AreAliasesValidForUpdateInputs(doc, valuesSetter.Aliases);
            if (validInputsCollectionForUpdateInputs)
            {
                // The assertion after this call relies on the alias check above having ruled out
                // unknown inputs.
                var outcomeInputsIoResults = valuesSetter.SetValues(0).AllResults;
                DebugTools.DevAssert(!outcomeInputsIoResults.Contains(IOManagerErrorCode.InputOrOutputItemNotFound));
            }
            else
            {
                var msg = (String)TryFindResource(ApplicationInputsDoNotMatchKey);
                this.ShowMessage((window, title) =>
                                 MessageBoxManager.ShowError(window, msg, title));
            }
        }

        /// <summary>
        /// The function browser is created and docked on the right only once; later calls reopen
        /// the same instance, with a wait cursor meanwhile.
        /// </summary>
        private void HandleOpenFuncitonBrowser(object sender, ExecutedRoutedEventArgs e)
        {
            Cursor oldCursor = Cursor;
            Cursor = Cursors.Wait;

            if (_functionBrowserWindow == null)
            {
                _functionBrowserWindow = new FunctionBrowserWindow();
                appDock.DockWindow(_functionBrowserWindow, eDockSide.Right);
            }

            _functionBrowserWindow.Open();

            Cursor = oldCursor;
        }

        // HACK: This is being hacked together to spawn an External application. We may want to revisit
        // this later on when need arises to inter-operate within the application in a more seamless manner.
        private FunctionBrowserWindow _functionBrowserWindow;
        /// <summary>
        /// The one converter process this window started; it is reused, restarted after exit or
        /// brought to front, and dropped after a launch failure so the next attempt builds a new
        /// one.
        /// </summary>
        private Process _converterProcess;

        /// <summary>
        /// Starts the converter executable from the install folder with the current UI culture as
        /// argument and waits until it accepts input; a running instance is only brought to the
        /// foreground.
        /// </summary>
        private void HandleLaunchConverter(object sender, ExecutedRoutedEventArgs e)
        {
            if (!LaunchConverterHelper.IsConversionAvailable(true)) return;

            var oldCursor = Cursor;
            try
            {
                Cursor = Cursors.Wait;
                // First launch: the process object is configured once and kept, so later calls can
                // check HasExited.
                if (_converterProcess == null)
                {
                    _converterProcess = new Process
                    {
                        StartInfo =
                        {
                            FileName = Path.Combine(GetMathcadPrimeInstallDirectoryLocalPath() ?? string.Empty, "WorksheetConverter.exe"),
                            Arguments = string.Format("/culture:{0}", CultureInfo.CurrentUICulture.Name)
                        }
                    };
                    _converterProcess.Start();
                    _converterProcess.WaitForInputIdle();
                }
                else if (_converterProcess.HasExited)
                {
                    _converterProcess.Start();
                    _converterProcess.WaitForInputIdle();
                }
                else
                {
                    // The process is still running, so it is brought forward instead of started
                    // again.
                    SetForegroundWindow(_converterProcess.MainWindowHandle);
                }
            }
            catch (Exception)
            {
                // restore cursor
                Cursor = oldCursor;

                this.ShowMessage((window, title) =>

                    MessageBoxManager.ShowError(window, TryFindResource("Application.Error.CannotStartConverterApp") as String, title));
                // Clearing the field means the next command creates a new process object rather
                // than restarting the failed one.
                _converterProcess = null;
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        /// <summary>
        /// Native call used to bring the converter's main window to the foreground.
        /// </summary>
        [DllImport("user32.dll", SetLastError = false)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Static because it only asks LaunchConverterHelper, without showing messages, whether
        /// conversion is available.
        /// </summary>
        private static void CanLaunchConverter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = LaunchConverterHelper.IsConversionAvailable(false);
        }

        private void HandleCloseEngineeringDocument(object sender, ExecutedRoutedEventArgs e)
        {
            HandleCloseEngineeringDocument(ActiveDocument);
        }

        /// <summary>
        /// Returns false when the user cancels the save prompt, so the document stays open.
        /// </summary>
        internal bool HandleCloseEngineeringDocument(IEngineeringDocument doc)
        {
            return CloseDocument(doc);
        }

        /// <summary>
        /// Shows the import dialog owned by this window and, when it returns true, inserts a
        /// READEXCEL call for the chosen file and range into the active document.
        /// </summary>
        private void LaunchImportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            var importExcel = new ImportExcel
            {
                Owner = this
            };

            var result = importExcel.ShowDialog();
            // DialogResult is nullable, so both HasValue and Value must hold for an accepted
            // dialog.
            if (result.HasValue && result.Value)
            {
                InsertReadExcel(ActiveDocument, importExcel.FileName, importExcel.SelectedRange, e.OriginalSource as IInputElement);
            }
        }


        /// <summary>
        /// Created lazily by OpenWorksheetInputOutputWindow and kept for reuse.
        /// </summary>
        public InputOutputDesignationWindow WorksheetInputOutputWindow { get; set; }

        /// <summary>
        /// Static command handler; the sender is the window owning the binding, so the call is
        /// forwarded to that instance.
        /// </summary>
        private static void HandleOpenInputOutputDesignationWindow(object sender, ExecutedRoutedEventArgs args)
        {
            if(sender is SpiritMainWindow)
            {
                (sender as SpiritMainWindow).OpenWorksheetInputOutputWindow();
            }
        }

        /// <summary>
        /// Creates the designation window once, binds it to ActiveDocument so it follows the active
        /// document, and then opens, floats, focuses or slides it out depending on its state.
        /// </summary>
        private void OpenWorksheetInputOutputWindow()
        {           
            if(WorksheetInputOutputWindow == null)
            {
                WorksheetInputOutputWindow = new InputOutputDesignationWindow();
                SetBindingForWorksheetInputOutputWindowProperties();
                AddHandlersForWorksheetInputOutputWindowEvents(); 
            }

            // An auto-hidden window is only slid open; floating or refocusing does not apply to
            // it.
            if (WorksheetInputOutputWindow.IsAutoHide)
            {
                if (!WorksheetInputOutputWindow.AutoHideOpen)
                {
                    WorksheetInputOutputWindow.AutoHideOpen = true;
                }
                return;
            }
            
            // Not loaded means it is not shown yet, so it is floated and opened with the help
            // binding; otherwise it only gets focus.
            if(!WorksheetInputOutputWindow.IsLoaded)
            {
                appDock.FloatWindow(WorksheetInputOutputWindow);
                WorksheetInputOutputWindow.OpenWindow(HelpCommandBinding);
            }
            else
            {
                if (!WorksheetInputOutputWindow.IsFocused)
                    WorksheetInputOutputWindow.SetFocus();
            }
        }

        /// <summary>
        /// Detaches a closed dock window from appDock.
        /// </summary>
        private void HandleDockWindowClosedEvent(object sender, EventArgs args)
        {
            if (sender is DockWindow)
            {
                appDock.Detach(sender as DockWindow);
            }
        }

        /// <summary>
        /// Runs once, right after the window is created, so the handlers are not attached twice.
        /// </summary>
        private void AddHandlersForWorksheetInputOutputWindowEvents()
        {
            WorksheetInputOutputWindow.Closed += HandleDockWindowClosedEvent;
            appDock.AfterDocked += WorksheetInputOutputWindow.HandleAfterDockedEvent;
        }

        /// <summary>
        /// One-way from this window's ActiveDocument, so the designation window changes documents
        /// whenever the active tab changes.
        /// </summary>
        private void SetBindingForWorksheetInputOutputWindowProperties()
        {
            BindingOperations.SetBinding(WorksheetInputOutputWindow, InputOutputDesignationWindow.EngineeringDocumentProperty,
                                        new Binding
                                        {
                                            Source = this,
                                            Path = new PropertyPath(ActiveDocumentProperty)
                                        });
        }

        /// <summary>
        /// Inserts a READEXCEL call with the file path relative to the document's working directory
        /// and the range as arguments, routed through the insert-function command to the given
        /// element.
        /// </summary>
        private static void InsertReadExcel(IEngineeringDocument doc, String fileName, String range, IInputElement originalSource)
        {
            var cwd = doc.DocCalculationVariables.CurrentWorkingDirectory;
            // A relative path keeps the call valid when worksheet and file move together.
            var relativeFilePath = FileUtils.EvaluateRelativePath(cwd, fileName);
            var parameters = new[] { relativeFilePath, range };
            EquationCommands.InsertFunction.Execute(new InsertFunctionCommandParameter("READEXCEL", parameters), originalSource);
        }

        /// <summary>
        /// Finds a help id in this order: command parameter, the Uid of an open tooltip, the
        /// focused worksheet item, then the Uid of the element that raised the command; it then
        /// shows the topic through a local help host or the configured path.
        /// </summary>
        private void DisplayHelp(object sender, ExecutedRoutedEventArgs args)
        {
            // Note: attached property is set via style, which isn't in affect while the style is within a Tooltip
            // also note that the param may override the attached property
            var partitionKey = GetStringParameter(args);

            // A parameter takes precedence over the tooltip Uid, so buttons can name their topic
            // explicitly.
            var uidKey = partitionKey ?? HelpDMPUtility.ActiveToolTipUid;
            var selectedInputControl = args.Source as UIElement;

            // Without a parameter or tooltip, the focused item supplies the topic, but only when
            // nothing specific raised the command or that element contains the focused item.
            if (uidKey == null)
            {
                var inFocusElement = ActiveEngineeringDoc.Worksheet.ActiveItem;
                var uiElement = inFocusElement as UIElement;

                // The check to see if you are hovering over or near the current in focus element avoids defaulting the help to the last in focus item. 
                if (uiElement != null && (selectedInputControl == null || selectedInputControl.IsAncestorOf(uiElement)))
                {
                    // Input and output tags win over the item's own type, so a tagged equation
                    // shows help for the region toggles instead.
                    if (IOTag.HasInputTag(uiElement))
                    {
                        uidKey = "Ribbon.Tab.Document.MCAD.ToggleInputRegion.Tooltip";

                    }
                    else if (IOTag.HasOutputTag(uiElement))
                    {
                        uidKey = "Ribbon.Tab.Document.MCAD.ToggleOutputRegion.Tooltip";
                    }
                    else
                    {
                        var equation = inFocusElement as IEquationControl;
                        if (equation != null)
                        {
                            uidKey = HelpDMPUtility.BuildHelpUidKeyForMathNode(equation);
                        }
                        else
                        {
                            var plotControl = inFocusElement as PlotControl;
                            if (plotControl != null)
                            {
                                var focusedEquation = plotControl.ActivePlotEquation.FocusedEquation;
                                if (focusedEquation != null)
                                {
                                    uidKey = HelpDMPUtility.BuildHelpUidKeyForMathNode(focusedEquation);
                                }
                            }
                            else
                            {
                                var tableControl = inFocusElement as SpecTableControl;
                                if (tableControl != null 
                                    && tableControl.ActiveCell != null)
                                {
                                    uidKey = HelpDMPUtility.BuildHelpUidKeyForMathNode(tableControl.ActiveCell);
                                }
                            }
                        }
                    }
                }
            }
            // Last resort: the raising element's own Uid, or null when there is none.
            if (uidKey == null)
            {
                uidKey = selectedInputControl == null ? null : selectedInputControl.Uid;
            }
            // A local help host is launched only when its port is free, meaning it is not running
            // yet; otherwise the topic goes to the running host or to the configured path.
            if (Spirit.Properties.Settings.Default.HelpLocation == "local" && HelpDMPUtility.IsPortFree(HelpDMPUtility.xmlPortNum))
                LaunchHelpDmpHost(uidKey);
            else
            {
                DisplayTopicByID(uidKey);
            }
        }

        /// <summary>
        /// Starts the local help executable from the Help folder beside the assembly with the
        /// shared port, then waits on a background thread until the host answers before showing the
        /// topic.
        /// </summary>
        private void LaunchHelpDmpHost(String helpIdKey)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            
            // The port number is passed on the command line so the host listens where
            // HelpDMPUtility polls.
            startInfo.Arguments = "--l4j-no-splash -xmlRpcPort " + HelpDMPUtility.xmlPortNum;
            startInfo.FileName = Path.Combine(FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly()) , "Help\\MathcadPrime_help.exe");
            Process childProcess;
            try
            {
                childProcess = Process.Start(startInfo);
                HelpDMPUtility.HelpprocessId = childProcess.Id;
                
            }
            catch (Exception e)
            {
                DebugTools.DevAssert(false,e.Message);
            }
            // The wait runs below normal priority off the UI thread, so the UI stays responsive
            // during startup.
            var startThread = new Thread(WorkerStartMethod) { Priority = ThreadPriority.BelowNormal };
            startThread.Start(helpIdKey);
        }

        /// <summary>
        /// Polls the host once per second for up to 15 attempts, about 15 seconds, and shows the
        /// topic only if it answered; otherwise nothing is shown.
        /// </summary>
        private void WorkerStartMethod(Object helpId)
        {
            bool isRunning = false;
            // The check runs in the loop's increment step, after each one-second sleep.
            for (Int32 i = 0; !isRunning && i < 15; isRunning = HelpDMPUtility.isDMPRunning(HelpDMPUtility.xmlPortNum), i++)
            {
                Thread.Sleep(1000);
            }
            if (isRunning)
            {
                DisplayTopicByID(helpId as String);
            }
        }

        /// <summary>
        /// Maps a Uid to a help id through _helpIds; an unmapped or empty Uid falls back to the
        /// overview-1 topic, then the topic goes to the local host or the remote help path
        /// depending on the HelpLocation setting.
        /// </summary>
        private void DisplayTopicByID(String uId)
        {
            // maps a UID to a topic, then calls HelpProvider.DisplayTopic with the topic related to that ID
            try
            {
                var helpIdVal = String.Empty;
                // The indexer is read twice, once for the null check and once for the value.
                if (!String.IsNullOrEmpty(uId) && _helpIds[uId] != null)
                {
                    helpIdVal = _helpIds[uId].ToString();
                }
                if (String.IsNullOrEmpty(helpIdVal))
                {
                    // Reached for an empty Uid or for a non-null Uid with no mapping; the notice
                    // is shown and copied to the clipboard only when the DocOptionsEnabled setting
                    // is on.
                    if (uId == string.Empty || uId != null && helpIdVal == string.Empty)
                    {
                        // there is no entry for UID, indicating either no UID was set or the wrong UID was set
                        if (Spirit.Properties.Settings.Default.DocOptionsEnabled)
                        {
                            var text = String.Format("There is no Entry for: {0}UID: {1}{0}HELPID: {2}", Environment.NewLine, uId, helpIdVal);
                            MessageBox.Show(text);
                            WpfClipboard.Default.SetText(text);
                            HelpDMPUtility.ActiveToolTipUid = null;
                        }
                    }

                    // Set id to overview
                    helpIdVal = "overview-1";
                }

                // Any failure while showing the topic is only asserted, so help problems never
                // reach the user as exceptions.
                if (Spirit.Properties.Settings.Default.HelpLocation == "local")
                    HelpDMPUtility.ShowTopicLocal(helpIdVal);
                else
                    HelpDMPUtility.ShowTopicRemote(Spirit.Properties.Settings.Default.HelpPath, helpIdVal);

            }
            catch (Exception e)
            {
                DebugTools.DevAssert(false, e.Message);
            }
        }

        /// <summary>
        /// Class handler for every opened ToolTip; records its Uid so DisplayHelp can use it.
        /// </summary>
        private static void ToolTipOpened(object sender, RoutedEventArgs e)
        {
            var toolTip = e.Source as ToolTip;
            if (toolTip == null)
            {
                return;
            }
            HelpDMPUtility.ActiveToolTipUid = toolTip.Uid;
        }

        /// <summary>
        /// Clears the recorded Uid so a later help request does not reuse a tooltip that is gone.
        /// </summary>
        private static void ToolTipClosed(object sender, RoutedEventArgs e)
        {
            HelpDMPUtility.ActiveToolTipUid = null;
        }

        /// <summary>
        /// Opens a new debug property window on each request.
        /// </summary>
        private static void HandleShowPropertyGrid(object sender, ExecutedRoutedEventArgs e)
        {
            var dpWindow = new DebugPropertyWindow();
            dpWindow.Show();
        }

        /// <summary>
        /// Closes a document after an optional save prompt: add-ons are told, the tab selection
        /// moves or a replacement document is created, the tab and document are removed, and
        /// DocumentClosed is raised with the old path and name; returns false only when the prompt
        /// is cancelled.
        /// </summary>
        private bool CloseDocument(IEngineeringDocument doc, Boolean forceClose=false)
        {
            if (forceClose || AskToSaveDocument(doc))
            {
                var fileName = doc.FilePath;
                var docName = doc.DocumentName;

                Addons.CallAddonsWhenDocumentClosing(fileName);
                var tab = GetTabForDocument(doc);
                // With more than one document, leaving the selected tab switches to another first;
                // with only one, a new document is created first so a document always remains.
                if (OpenDocumentsList.Count > 1)
                {
                    if (tab == MainDockWindowGroup.SelectedItem)
                    {
                        MainDockWindowGroup.SelectDifferentTab();
                    }
                }
                else
                {
                    // NewDocument may clone the default template; without document tabs it takes
                    // over the single tab in place of the closing document.
                    NewDocument(null);
                }

                // Without tabs the document was already replaced inside the tab by NewDocument, so
                // there is no separate tab to remove.
                if (UseDocumentTabs)
                {                    
                    RemoveTabAndDocument(tab);
                }
                
                // Path and name were read before disposal so the event still carries them.
                DocumentClosed.Invoke(fileName, docName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops the tab's view updates, disposes the document and removes both the tab and the
        /// list entry; the list removal triggers OpenDocumentsListChanged, which drops the
        /// subscription.
        /// </summary>
        private void RemoveTabAndDocument(DockWindow dockWindow)
        {
            var scroller = dockWindow.Content as Controls.ScrollViewerGrid;
            if (scroller != null)
            {
                scroller.StopUpdates();
            }
            else
            {
                DebugTools.FailAssertion("ScrollViewerGrid is null.");
            }

            // The document is read from the tab content before the tab is removed, since the tab
            // content is the only link used here.
            var doc = GetDocumentForTab(dockWindow);
            doc.Dispose();
            MainDockWindowGroup.Items.Remove(dockWindow);
            var result = OpenDocumentsList.Remove(doc);
            DebugTools.DevAssert(result);
        }

        /// <summary>
        /// The parameter may carry read-only options for the new document; any other parameter
        /// gives null, meaning default options.
        /// </summary>
        private void HandleNewDocument(object sender, ExecutedRoutedEventArgs e)
        {
            var docOptions = e.Parameter as DocumentReadonlyOptions;
            NewDocument(docOptions);
        }

        /// <summary>
        /// A document being printed can be saved only after the user agrees to cancel or allows to
        /// continue through the print-in-progress dialog.
        /// </summary>
        private void HandleSaveDocumentWithExtension(IEngineeringDocument doc, String extension, IDocumentSaveOptions options)
        {
            if (doc.IsPrinting && !AskCancelPrintInProgressDialog())
            {
                return;
            }

            DoSaveAsDocumentWithNameAndExtension(doc, null, extension, options);
        }

        /// <summary>
        /// Shared Save As path: asks for a file name when none is given, sets the template flag
        /// from the final extension, and then saves through TrySaveFile; returns its result.
        /// </summary>
        private bool DoSaveAsDocumentWithNameAndExtension(IEngineeringDocument doc, String fileName, String extension, IDocumentSaveOptions options)
        {
            // Rescue saves come with a generated name and skip the add-on notification; ordinary
            // saves notify add-ons with the current path.
            if (options.IsHandlingException)
            {
                DebugTools.DevAssert(fileName.IsNotEmpty());
            }
            else
            {
                Addons.CallAddonsWhenDocumentSaving(doc.FilePath);                
            }
           
            // A cancelled dialog leaves fileName null, and TrySaveFile then returns false without
            // saving.
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = AskForSaveDefaultFileName(doc, extension);
            }

            // The chosen name's extension decides the format, falling back to the requested
            // extension, then to .mcdx. The template flag follows it case-insensitively, so
            // "calc.MCTX" is saved as a template. An XPS or RTF export leaves the document as it is.
            extension = Path.GetExtension(fileName) ?? extension ?? ".mcdx";
            if (!extension.Equals(".xps", StringComparison.OrdinalIgnoreCase) && !extension.Equals(".rtf", StringComparison.OrdinalIgnoreCase))
                doc.IsDocumentATemplate = extension.Equals(".mctx", StringComparison.OrdinalIgnoreCase);
            // All format decisions are made above; TrySaveFile only resolves the name, writes and
            // reports.
            bool result = TrySaveFile(doc, fileName, options);
            return result;
        }

        /// <summary>
        /// Export handlers differ only in the extension that preselects the dialog filter.
        /// </summary>
        private void HandleSaveDocumentAsXPS(object sender, ExecutedRoutedEventArgs e)
        {
            HandleSaveDocumentWithExtension(ActiveDocument, ".xps", RegularSaveOptions.Empty);
        }

        private void HandleSaveDocumentAsRtf(object sender, ExecutedRoutedEventArgs e)
        {
            HandleSaveDocumentWithExtension(ActiveDocument, ".rtf", RegularSaveOptions.Empty);
        }

        private void HandleSaveDocumentAsMCTX(object sender, ExecutedRoutedEventArgs e)
        {
            HandleSaveDocumentWithExtension(ActiveDocument, ".mctx", RegularSaveOptions.Empty);
        }

        private void HandleSaveDocumentAsMCDX(object sender, ExecutedRoutedEventArgs e)
        {
            HandleSaveDocumentAsMCDX(ActiveDocument);
        }

        /// <summary>
        /// Also used after a write-rights failure to let the user choose another location.
        /// </summary>
        private void HandleSaveDocumentAsMCDX(IEngineeringDocument doc)
        {
            HandleSaveDocumentWithExtension(doc, ".mcdx", RegularSaveOptions.Empty);
        }
        
        private void HandleSaveDocumentAs(object sender, ExecutedRoutedEventArgs e)
        {
            HandleSaveDocumentAs(ActiveDocument, e.Parameter as String);
        }

        /// <summary>
        /// A null or empty fileName opens the save dialog.
        /// </summary>
        internal bool HandleSaveDocumentAs(IEngineeringDocument doc, string fileName)
        {
            return DoSaveAsDocumentWithNameAndExtension(doc, fileName, null, RegularSaveOptions.Empty);
        }

        /// <summary>
        /// A detached copy leaves the document's path, MRU list and saved-state events untouched.
        /// </summary>
        private void HandleSaveDocumentCopy(object sender, ExecutedRoutedEventArgs e)
        {
            String fileName =  e.Parameter as String ;
            DoSaveAsDocumentWithNameAndExtension(ActiveDocument, fileName, null, DetachedCopyOptions.Empty);
        }

        /// <summary>
        /// Tri-state result: 1 asks for a file name, 0 saves under the current path, -1 cancels the
        /// save.
        /// </summary>
        private int ShouldPromptForFileNameOnSave(IEngineeringDocument doc)
        {
            // A new document has no path to reuse, so it always prompts.
            int shouldPrompt = doc.IsNew ? 1 : 0;
            if (shouldPrompt != 1 && !doc.CanBeSavedWithOriginalName)
            {
                shouldPrompt = 1;
                MessageBoxResult box = this.ShowMessage(
                    (window, title) =>
                    MessageBoxManager.ShowQuestion(window, (String)TryFindResource("Application.AskForDifferentFileName"), title, MessageBoxButton.OKCancel));
                
                // need save as, which won't have rights to overwrite original
                if (box != MessageBoxResult.OK)
                {
                    shouldPrompt = -1;
                }
            }

            return shouldPrompt;
        }

        /// <summary>
        /// Prepares a per-user printer job control registry value that directs print output to
        /// pdfFileName; the value name is InstallPath, resolved on first use, and false is returned
        /// when no name or key can be obtained.
        /// </summary>
        private bool SetupAdobeRegistry(string pdfFileName)
        {
            // Resolved only once; later exports reuse the cached value name.
            if (String.IsNullOrEmpty(InstallPath))
            {
                try
                {
                    // On 64-bit systems the value name is the SplWow64.exe path under the Windows
                    // directory, with a separator added when windir lacks a trailing one.
                    if (AddonsUtilities.Is64Bit())
                    {
                        String systemFolder = Environment.GetEnvironmentVariable("windir") ?? String.Empty;
                        if (!systemFolder.EndsWith("\\"))
                        {
                            systemFolder += Path.DirectorySeparatorChar;
                        }
                        // For example windir C:\Windows gives C:\Windows\SplWow64.exe.
                        InstallPath = String.Format("{0}SplWow64.exe", systemFolder);
                    }
                    else
                    {
                        RegistryKey mkKey;
                        try
                        {
                            // On 32-bit systems the name comes from an InstallPath value under a
                            // local machine key; a missing key ends the export with false.
                            mkKey = Registry.LocalMachine.OpenSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0");
                        }
                        catch (Exception)
                        {
                            mkKey = null;
                        }
                        if (mkKey == null)
                        {
                            return false;
                        }

                        // The stored path is used as a prefix, so it needs its own trailing
                        // separator.
                        String mkPath = mkKey.GetValue("InstallPath").ToString();
                        InstallPath = String.Format(@"{0}MathcadPrime.exe", mkPath);

                        mkKey.Close();
                    }
                }
                catch (Exception e)
                {
                    DebugTools.DevAssert(false, e.Message);
                }
            }
            // A resolution error leaves InstallPath empty, so the export stops here.
            if (String.IsNullOrEmpty(InstallPath))
            {
                return false;
            }
            RegistryKey baseKey;
            try
            {
                // Opens the key for writing, creating it when absent; failure in either leaves
                // null.
                baseKey = Registry.CurrentUser.OpenSubKey(@"Software\Adobe\Acrobat Distiller\PrinterJobControl", true) ??                           
                          Registry.CurrentUser.CreateSubKey(@"Software\Adobe\Acrobat Distiller\PrinterJobControl", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            catch (Exception)
            {
                baseKey = null;               
            }
                
            if (baseKey == null)
            {
                return false;
            }

            try
            {
                // Value name is the executable path and data the target PDF path; a write failure
                // is only asserted and true is still returned.
                baseKey.SetValue(InstallPath, pdfFileName);
            }
            catch (Exception e)
            {
                DebugTools.DevAssert(false, e.Message);
            }
            return true;
        }

        /// <summary>
        /// Deletes the value written by SetupAdobeRegistry; nothing happens when no name was
        /// resolved or the key is missing.
        /// </summary>
        private void ClearAdobeRegistry()
        {
            if (String.IsNullOrEmpty(InstallPath))
            {
                return;
            }

            var baseKey = Registry.CurrentUser.OpenSubKey(@"Software\Adobe\Acrobat Distiller\PrinterJobControl", true);
            if (baseKey == null)
            {
                return;
            }

            baseKey.DeleteValue(InstallPath);
        }

        /// <summary>
        /// Exports through a PDF print queue: the output file is registered in the registry, the
        /// queue is chosen by name, and all pages are printed without user interaction; returns
        /// false when setup fails, the document is printing or no queue matches.
        /// </summary>
        public bool SaveDocumentAsPDF(IEngineeringDocument doc, String pdfFileName)
        {
            // The registry value must exist before printing starts so the output goes to
            // pdfFileName.
            if (!SetupAdobeRegistry(pdfFileName))
            {
                return false;
            }

            if (doc.IsPrinting)
            {
                return false;
            }

            var localServer = new LocalPrintServer();
            var printers = localServer.GetPrintQueues();
            PrintQueue pdfPrinter = null;
            // Every queue is checked and the last one whose full name contains the searched text
            // is used.
            foreach (var printer in printers)
            {
                if (printer.FullName.Contains("Adobe"))
                {
                    pdfPrinter = printer;
                }
            }

            if (pdfPrinter == null)
            {
                return false;
            }

            
            // Prints all pages from 1 to the document's page count on the queue's default ticket,
            // with page ranges disabled.
            Valbeza.Wpf.Printing.PrintDialog printDlg = new Valbeza.Wpf.Printing.PrintDialog()
            {
                PrintQueue = pdfPrinter,
                PrintTicket = pdfPrinter.DefaultPrintTicket,
                PrintRange = Win32PrintRange.AllPages,
                UserPageRangeEnabled = false,                
                MaxPage = (UInt32)doc.PageCount,
                MinPage = UInt32.MinValue + 1
            };

            // Printing starts here; the method returns true without waiting for it to finish.
            doc.PrintDocument(printDlg);
            return true;
        }

        /// <summary>
        /// Regular Save: notifies add-ons, decides via ShouldPromptForFileNameOnSave whether to
        /// reuse the current path or ask for one, and saves when a name is available; returns true
        /// only if the write succeeded.
        /// </summary>
        private bool SaveDocument(IEngineeringDocument doc, RegularSaveOptions options)
        {
            bool saveSucceeded = false;
            var fileName = doc.FilePath;

            // Regular options are never in exception handling, so the assertion passes and add-ons
            // are told in every normal case.
            if (DebugTools.DevAssert(!options.IsHandlingException).Passed)
            {
                Addons.CallAddonsWhenDocumentSaving(fileName);                
            }

            // -1 means the user refused the different-name prompt, so nothing is saved.
            var shouldPromptForFileName = ShouldPromptForFileNameOnSave(doc);
            if (shouldPromptForFileName != -1)
            {
                if (shouldPromptForFileName == 1)
                {
                    fileName = AskForSaveDefaultFileName(doc, null);
                }

                // An empty name comes from a cancelled dialog or a new document without a path,
                // and ends the save with false.
                if (!String.IsNullOrEmpty(fileName))
                {
                    saveSucceeded = TrySaveFile(doc, fileName, options);
                }
            }
            return saveSucceeded;
        }

        /// <summary>
        /// Saving with states generation lets TrySaveFile collect and publish input/output states
        /// when the document options allow.
        /// </summary>
        private void HandleSaveDocumentWithInputsOutputsStates(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            SaveDocument(ActiveDocument, RegularSaveOptions.WithStatesGeneration);
        }

        private void HandleSaveDocumentWithoutInputsOutputsStates(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            HandleSaveDocumentWithoutInputsOutputsStates(ActiveDocument);
        }

        /// <summary>
        /// Plain save without states generation; also used by other types in the assembly.
        /// </summary>
        internal bool HandleSaveDocumentWithoutInputsOutputsStates(IEngineeringDocument doc)
        {
            return SaveDocument(doc, RegularSaveOptions.Empty);
        }

        /// <summary>
        /// Without a requested extension the dialog preselects .mcdx, or .mctx when the current
        /// file is a template.
        /// </summary>
        private String AskForSaveDefaultFileName(IEngineeringDocument doc, String defaultFileExtensionForDialog)
        {
            if (defaultFileExtensionForDialog == null)
            {
                defaultFileExtensionForDialog = ".mcdx";
                if (!String.IsNullOrEmpty(doc.FileName))
                {
                    var currentFileExtension = Path.GetExtension(doc.FileName);
                    if (!String.IsNullOrEmpty(currentFileExtension) && currentFileExtension.Equals(".mctx", StringComparison.OrdinalIgnoreCase))
                    {
                        defaultFileExtensionForDialog = ".mctx";
                    }
                }
            }
            // The filter list is the full save list, so the user can still pick another format.
            return AskForSaveFileName(doc, GetFileSaveOpenFilters(null, true), defaultFileExtensionForDialog);
        }

        /// <summary>
        /// Binds the static filter builder to this window's resources, the functionality service
        /// and the DocOptionsEnabled setting.
        /// </summary>
        internal IList<FileDialogFilterPair> GetFileSaveOpenFilters(String extension, bool save)
        {
            return GetFileSaveOpenFilters(extension, TryFindResource, FunctionalityService.Instance, Spirit.Properties.Settings.Default.DocOptionsEnabled, save);
        }

        /// <summary>
        /// Builds dialog filters in a fixed order; a null extension gives every filter allowed for
        /// the mode, a specific one gives only its own. For example saving with null and all
        /// functionality enabled gives .mcdx, .mctx, .rtf, .xps and, with doc options, .dita.
        /// </summary>
        internal static IList<FileDialogFilterPair> GetFileSaveOpenFilters(String extension, Func<Object, Object> tryFindResource, IFunctionalityService functionalityService, Boolean docOptionsEnabled, bool save)
        {
            List<FileDialogFilterPair> filters = new List<FileDialogFilterPair>();

            // The worksheet filter is offered for .mcdx or for the full list, in both save and
            // open modes.
            if (extension == ".mcdx" || extension == null)
            {
                filters.Add(new FileDialogFilterPair
                            {
                                FilterString = String.Format(@"{0} (*{1})|*{1}",
                                                       tryFindResource(save ? SpiritMainWindow.MathcadPrimeWorksheetSaveFilterKey : SpiritMainWindow.MathcadPrimeWorksheetsOpenFilterKey),
                                                       ".mcdx"),
                                Extension = ".mcdx"
                            });
            }

            // In each condition && binds tighter than ||, so an explicitly requested extension is
            // always included, while the full list is gated by functionality or settings.
            if (save)
            {
                // Template saving is offered in the full list only when the functionality service
                // enables it.
                if (extension == ".mctx" || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.Save_Worksheet_As_Template))
                {
                    filters.Add(new FileDialogFilterPair { FilterString = String.Format(@"{0} (*{1})|*{1}", tryFindResource(SpiritMainWindow.MathcadPrimeTemplateSaveFilterKey), ".mctx"), Extension = ".mctx" });
                }
                if (extension == ".rtf" || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.Save_As_Rtf))
                {
                    filters.Add(new FileDialogFilterPair
                    {
                        FilterString = String.Format(@"{0} (*{1})|*{1}",
                                                            tryFindResource(SpiritMainWindow.RtfDocumentSaveFilterKey), ".rtf"),
                        Extension = ".rtf"
                    });
                }
                if (extension == ".xps" || extension == null)
                {
                    filters.Add(new FileDialogFilterPair
                                {
                                    FilterString = String.Format(@"{0} (*{1})|*{1}",
                                                                 tryFindResource(SpiritMainWindow.XPSDocumentSaveFilterKey), ".xps"),
                                    Extension = ".xps"
                                });
                }
                // The .dita filter uses a literal label instead of a resource.
                if (extension == ".dita" || extension == null && docOptionsEnabled)
                {
                    filters.Add(new FileDialogFilterPair
                    {
                        FilterString = String.Format(@"{0} (*{1})|*{1}",
                                                     "Dita files", ".dita"),
                        Extension = ".dita"
                    });
                }
            }
            else
            {
                // In open mode the full list gets the template filter and an all-files entry
                // covering .mcdx and .mctx when templates may be opened; requesting .mctx gives
                // only the template filter.
                if (extension == ".mctx" || extension == null && functionalityService.IsFunctionalityEnabled(EnumFunctionalityKey.Open_Document_As_Template))
                {
                    filters.Add(new FileDialogFilterPair
                    {
                        FilterString = String.Format(@"{0} (*{1})|*{1}",
                                                     tryFindResource(SpiritMainWindow.MathcadPrimeTemplatesOpenFilterKey), ".mctx"),
                        Extension = ".mctx"
                    });


                    // The combined entry uses .* as its Extension marker, which never matches a
                    // real extension in GetFilterIdxForExtensionOrDefault.
                    if (extension == null)
                    {
                        filters.Add(new FileDialogFilterPair
                        {
                            FilterString = String.Format(@"{0} (*{1};*{2})|*{1};*{2}",
                                                         tryFindResource(SpiritMainWindow.AllMathcadPrimeFilesOpenFilterKey),
                                                         ".mcdx",
                                                         ".mctx"),
                            Extension = ".*"
                        });
                    }
                }
            }

            return filters;
        }


        /// <summary>
        /// Returns the 1-based index of the first filter with the given extension, or of a .mcdx
        /// filter met before the scan stops; 0 when neither exists. For example .xps in [.mcdx,
        /// .mctx, .rtf, .xps] gives 4, and .dita there gives 1.
        /// </summary>
        private int GetFilterIdxForExtensionOrDefault(IList<FileDialogFilterPair> filterArray, String fileExtension)
        {            
            var filterIndex = -1;
            var mainExtensionInOptions = -1;
            // The scan stops at the first match, so .mcdx is remembered only if it comes before
            // the matching filter.
            for (var i = 0; i < filterArray.Count; i++)
            {
                if (filterArray[i].Extension == fileExtension)
                {
                    filterIndex = i;
                    break;
                }
                if (filterArray[i].Extension == ".mcdx")
                {
                    mainExtensionInOptions = i;
                }
            }
            // filter index is 1 based (don't ask)

            if (filterIndex >= 0)
            {
                // Dialog FilterIndex counts from 1, hence the +1.
                return filterIndex + 1;
            }
            return mainExtensionInOptions + 1;
        }

        /// <summary>
        /// Shows the save dialog and returns the chosen path with the selected filter's extension
        /// enforced, or null when dialogs are disabled, the template folder is unusable, the user
        /// cancels or the path is too long.
        /// </summary>
        private String AskForSaveFileName(IEngineeringDocument doc, IList<FileDialogFilterPair> filterList, String defaultFileExtension)
        {
            // With message boxes disabled no dialog is shown, so no name can be chosen and the
            // save stops.
            if (MessageBoxManager.IsDisabled)
            {
                return null;
            }

            var fileDialog = new System.Windows.Forms.SaveFileDialog();
            // Templates start in the My templates folder; default locations are created on demand,
            // any other missing folder stops the save with a warning.
            if(defaultFileExtension.Equals(".mctx", StringComparison.OrdinalIgnoreCase))
            {
                var directoryLocation = GetMyTemplatesLocation();
                if(!Directory.Exists(directoryLocation))
                {
                    if(!IsDirectoryOneOfDefaultTemplateLocations(directoryLocation))
                    {
                        SetAndDisplayWarning(TryFindResource("Application.DirectoryDoesNotExist") as String, directoryLocation);
                        return null;
                    }

                    // CreateDirectory reports failure by returning an exception instead of
                    // throwing.
                    var ex = AppServiceRegistry.GetService<IFileOperationsProvider>().CreateDirectory(directoryLocation);
                    if (ex != null)
                    {
                        SetAndDisplayWarning(TryFindResource("Application.UnableCreateDirectory") as String, directoryLocation);
                        return null;
                    }
                }
                fileDialog.InitialDirectory = directoryLocation;
            }
            else if (Directory.Exists(doc.CWD)) 
            {                
                fileDialog.InitialDirectory = doc.CWD;
            }
            else if (Directory.Exists(Spirit.Properties.Settings.Default.CWD)) 
            {
                fileDialog.InitialDirectory = Spirit.Properties.Settings.Default.CWD;
            }

            // Add-ons may adjust the dialog first; filter, index and file name assigned below
            // replace what they set for those properties.
            Addons.CallAddonsOnSaveDialogOpening(ref fileDialog);

            // A null filter list ends without showing the dialog.
            if (filterList == null)
            {
                return null;
            }
            fileDialog.Filter = filterList.ToFilterString();        
            // The preselected filter follows the requested extension, falling back to .mcdx.
            fileDialog.FilterIndex = GetFilterIdxForExtensionOrDefault(filterList, defaultFileExtension);
            // The suggested name is derived from the display path and document name by the shared
            // converter.
            fileDialog.FileName = Valbeza.Wpf.FilePathToNameConverter.Convert(doc.DisplayFilePath, doc.DocumentName);
            try
            {
                if(DialogManager.ShowDialog(fileDialog) == System.Windows.Forms.DialogResult.OK)
                {
                    // FilterIndex is 1-based, so the chosen filter is at FilterIndex - 1.
                    return ReviseFileExtension(fileDialog.FileName, filterList[fileDialog.FilterIndex - 1].Extension);
                }
            }
            catch(PathTooLongException ex)
            {
                // Yuck if only dialogs allowed multiline messages. Seriously, the string is longer than the max path length.
                MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
            }

            return null;
        }

        /// <summary>
        /// Appends the filter's extension unless the name already ends with it, comparing the
        /// lower-cased extension: calc becomes calc.mcdx, calc.MCDX is kept, calc.txt becomes
        /// calc.txt.mcdx.
        /// </summary>
        public static String ReviseFileExtension(String fileName, String extension)
        {
            var currentExtension = Path.GetExtension(fileName);
            // Only the current extension is lower-cased, so the filter extension must be given in
            // lower case to match.
            if (!String.IsNullOrEmpty(currentExtension) && currentExtension.ToLower() == extension)
            {
                return fileName;
            }
            // Path.ChangeExtension replaces the current extension with itself plus the new one,
            // which keeps the original text in the name.
            return Path.ChangeExtension(fileName, currentExtension + extension);
        }

        /// <summary>Remove case-inssensitive duplicates from the collection.</summary>
        /// <para>Returns items that don't have case-inssensitive duplicates.</para>
        /// <para>Duplicates are returned into a logical list of duplicates</para>
        private static IList<T> ExtractCaseInsensitiveDuplicates<T>(IEnumerable<T> allItems,
                                                                                  out IList<String> duplicates)
            where T : IItemAlias
        {
            // Groups aliases ignoring case; for Len, LEN and w, duplicates gets LEN and only w is
            // returned, so both colliding items are dropped.
            var comparer = new ItemAliasComparer(true /* ignore case */);

            // Items are grouped through their IItemAlias view so the comparer sees only the alias.
            var inputGroups = allItems.GroupBy(item => (IItemAlias)item, comparer);
            duplicates = new List<string>();
            var nonDuplicates = new List<T>();
            foreach (var inputGroup in inputGroups)
            {
                // Duplicate names are reported upper-cased invariantly, once per group.
                if (inputGroup.Count() > 1)
                {
                    duplicates.Add(inputGroup.Key.Alias.ToUpperInvariant());
                }
                else
                {
                    nonDuplicates.Add(inputGroup.First());
                }
            }
            return nonDuplicates;
        }

        /// <summary>
        /// Generates input/output states prior saving in optimize mode
        /// </summary>
        /// <param name="doc">Document for which to get input/output states</param>        
        /// <param name="dlgTitle">Dialog title</param>
        /// <param name="cancelSave">Flag if save should be cancelled because of user input</param>
        /// <param name="needsFinalMessage">Flag if a final message should be displayed and
        /// what type is necessary.</param>
        private IInputOutputItemsStates GenerateInputOutputStatesOnSave(IEngineeringDocument doc, String dlgTitle, out bool cancelSave, out SaveAndSyncFinalMessage needsFinalMessage)
        {
            // Continue is the default, so any path that shows no dialog counts as allowed to
            // proceed.
            SaveAndSyncDialogResult dlgResult = SaveAndSyncDialogResult.Continue;
            // The info summary is planned only when the document has inputs or outputs; later
            // branches downgrade it to no message when a dialog has already spoken.
            needsFinalMessage = doc.InputOutputRegionManager.Inputs.Any() || doc.InputOutputRegionManager.Outputs.Any()
                                    ? SaveAndSyncFinalMessage.InfoMessage
                                    : SaveAndSyncFinalMessage.NoMessage;

            IInputOutputItemsStates states;

            // States can only be collected with calculations enabled; otherwise a message is shown
            // and the save proceeds without them unless cancelled.
            if (doc.IsCalculationsEnabled)
            {
                var waitForCalculationFinishedPrompt = (String) TryFindResource(ApplicationWaitForCalculationFinishedKey);
                var progressFormat = (String) TryFindResource(ApplicationCalculationProgressKey);
                // Passed to the state collector: waits for calculations to go idle and, if
                // tracking is still running or waiting fails, shows a progress dialog whose
                // Continue result lets collection go on.
                Func<INotifyProgress, Boolean> waitForCalcFinished = notifier =>
                                                                 {
                                                                     notifier.StartProgressTracking();

                                                                     Boolean finished = true;
                                                                     try
                                                                     {
                                                                         // The wait runs at send priority; a timeout or other
                                                                         // failure only leads to the progress dialog.
                                                                         doc.FireWaitForCalculationIdle(1,
                                                                                                        CalcResultsProcessingPriorities
                                                                                                            .ShadowResultsProcessingPriority_Send
                                                                             );
                                                                         finished = notifier.IsTrackingInProgress == false;
                                                                         DebugTools.FailAssertionIf(finished == false,
                                                                                                    "Tracking hasn't finished!");
                                                                     }
                                                                     catch (Exception e)
                                                                     {
                                                                         finished = false;
                                                                         DebugTools.DevAssert(e is TimeoutException, e.Message);
                                                                     }
                                                                     if (finished == false)
                                                                     {
                                                                         dlgResult = MessageDialogWithProgressBar.Show(this,
                                                                                                                       waitForCalculationFinishedPrompt,
                                                                                                                       dlgTitle,
                                                                                                                       new ProgressBarData(
                                                                                                                           progressFormat,
                                                                                                                           notifier));
                                                                         // Any result other than Continue stops collection,
                                                                         // and dlgResult keeps that result for the cancel
                                                                         // decision.
                                                                         finished = dlgResult == SaveAndSyncDialogResult.Continue;
                                                                     }
                                                                     return finished;
                                                                 };

                // Tolerance values are excluded from both inputs and outputs; the collector
                // returns null when the wait callback returns false, as the assertion below
                // expects.
                states = doc.InputOutputRegionManager.CollectScalarInputsOutputsStates(GetInputValueTypes.ExcludeToleranceValues, GetOutputValueTypes.ExcludeToleranceValues, waitForCalcFinished);
                DebugTools.DevAssert((states != null) ==
                                     (dlgResult == SaveAndSyncDialogResult.Continue));

                // Null states mean the user stopped at the progress dialog, so no validation
                // follows.
                if (states != null)
                {
                    // check valid aliases not being empty    
                    var statesWithNoEmptyAliases = states;
                    var issuesContainer = new InputOutputItemsConflicts();
                    // With case-insensitive alias comparison, colliding aliases are removed from
                    // the states and each duplicate is recorded as an item error.
                    if (doc.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled)
                    {
                        IList<String> duplicateInputs;
                        IList<String> duplicateOutputs;

                        // The filtered states replace the collected ones only in this branch;
                        // otherwise the collected states go on unchanged.
                        statesWithNoEmptyAliases = new InputOutputItemsStates(
                                ExtractCaseInsensitiveDuplicates<IScalarItemWithOriginalState>(states.InputItems, out duplicateInputs),
                                ExtractCaseInsensitiveDuplicates<IScalarItem>(states.OutputItems, out duplicateOutputs));

                        if (duplicateInputs.Any() || duplicateOutputs.Any())
                        {
                            var inputMessage = (String) TryFindResource(ApplicationInputAliasDuplicatedKey);
                            var outputMessage = (String) TryFindResource(ApplicationOutputAliasDuplicatedKey);
                            duplicateInputs.Each(duplicate => issuesContainer.AddItemError(duplicate, inputMessage));
                            duplicateOutputs.Each(duplicate => issuesContainer.AddItemError(duplicate, outputMessage));
                        }
                    }

                    // Subscribers are consulted only when no duplicate errors exist, so their
                    // checks always see unique aliases.
                    if (issuesContainer.ItemErrors.IsNullOrEmpty())
                    {
                        DocumentInputsOutputsStatesGeneratingBeforeSave(doc, statesWithNoEmptyAliases, issuesContainer);
                    }
                    // Any error or warning opens the dialog, errors in one tab and warnings in
                    // another.
                    bool errorsExist = issuesContainer.GeneralErrors.Any() || issuesContainer.ItemErrors.Any();
                    bool warningsExist = issuesContainer.GeneralWarnings.Any() || issuesContainer.ItemWarnings.Any();
                    if (errorsExist || warningsExist)
                    {
                        var dialogData = new List<ErrorWarningTabData>();
                        if (errorsExist)
                        {
                            dialogData.Add(new ErrorWarningTabData(true, issuesContainer.GeneralErrors, issuesContainer.ItemErrors));
                        }
                        if (warningsExist)
                        {
                            dialogData.Add(new ErrorWarningTabData(false, issuesContainer.GeneralWarnings, issuesContainer.ItemWarnings));
                        }
                        // The dialog replaces the final summary, so no second message follows it.
                        dlgResult = this.ShowMessage((window, title) => SaveAndSyncErrorWarningDialog.Show(this, dlgTitle, dialogData));
                        needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;

                        // Stopping in the dialog discards the states; continuing is asserted to
                        // happen only when there were no errors.
                        if (dlgResult != SaveAndSyncDialogResult.Continue)
                        {
                            states = null;
                        }
                        else
                        {
                            DebugTools.DevAssert(!errorsExist);
                        }
                    }
                }
            }
            else
            {
                // calculations disabled
                var valuesCouldNotBeSent = (String) TryFindResource(ApplicationValuesCouldNotBeSyncKey);

                // With calculations disabled the user is told values could not be synchronized,
                // and states stay null whatever the answer.
                dlgResult = this.ShowMessage((window, title) => MessageDialogWithProgressBar.Show(this, valuesCouldNotBeSent, dlgTitle, null));
                states = null;

                DebugTools.DevAssert(dlgResult != SaveAndSyncDialogResult.Continue);
                needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
            }

            // Only a Cancel result cancels the save; any other result lets it go ahead, possibly
            // without states.
            cancelSave = (dlgResult == SaveAndSyncDialogResult.Cancel);
               
            return states;
        }

        /// <summary>
        /// Try saving the file.
        /// </summary>
        /// <param name="doc">the IEngineeringDocument being saved</param>
        /// <param name="fileName">the filename to attempt</param>
        /// <param name="options">Options for the particular save</param>
        /// <returns>true if the save succeeded</returns>
        private bool TrySaveFile(IEngineeringDocument doc, String fileName, IDocumentSaveOptions options)
        {
            // Rescue saves must use a fresh name that no file holds yet; regular saves let add-ons
            // rewrite the name first.
            if (options.IsHandlingException)
            {
                DebugTools.DevAssert(fileName.IsNotEmpty() && !File.Exists(fileName));
            }
            else
            {
                // Add-ons may map the name elsewhere or return empty to stop the save.
                fileName = Addons.CallAddonsToGetResolvedFileNameForSave(fileName);
            }

            // Empty or null names end here before the document is touched.
            if (fileName.IsNullOrEmpty())
            {
                return false;
                
            }

            bool saveSucceeded = false;
            Exception saveException = null;
            // Called before any state collection or writing, with the same options.
            doc.PreSave(options);
            var saveOperationAborted = false;
            var needsFinalMessage = SaveAndSyncFinalMessage.NoMessage;
            var messages = new List<String>();
            var dlgTitle = (String)TryFindResource(ApplicationSyncingInputOutputKey);
            // Saved so the document's calculation setting can be restored after it is disabled for
            // the write.
            var calculationEnabledSate = doc.IsCalculationsEnabled;
            var documentRenamed = false;

            try
            {
                var oldFileName = doc.FilePath;
                var oldDocumentName = doc.DocumentName;

                IInputOutputItemsStates newStates = null;
                // Detached copies never collect states, so copy saves stay independent of
                // synchronization.
                if(!options.IsDetachedCopy)
                {
                    // States are gathered only for the document's own file: the same full path as
                    // before, or a first save of a new document under a native extension.
                    var savingExistingDocument = oldFileName.IsNotEmpty() && Path.GetFullPath(oldFileName) == Path.GetFullPath(fileName)
                        || oldFileName.IsNullOrEmpty() && FileManager.IsPrimeExtension(Path.GetExtension(fileName));
                    // All three must hold: the save is of the document's own file, the options
                    // request states, and the document allows them.
                    if (savingExistingDocument && options.TryGeneratingInputOutputStates &&
                        doc.ReadonlyOptions.GenerateInputsOutputsStatesOnSave)
                    {
                        newStates = GenerateInputOutputStatesOnSave(doc, dlgTitle, out saveOperationAborted, out needsFinalMessage);
                    }
                }
                
                // restore calculationsEnabled after requesting input/output states
                // but set them to false before saving to avoid triggering binding updates
                // while saving
                if (!saveOperationAborted)
                {
                    // Calculations are restored to the stored option, then disabled without
                    // marking the document dirty, so bindings do not react while the file is
                    // written.
                    doc.DocCalculationOptions.IsCalculationsEnabled = calculationEnabledSate;
                    doc.SetCalculationEnabledWithoutTriggeringIsDirty(false);
                    Mouse.OverrideCursor = Cursors.Wait;

                    // The document reports a write failure as a returned exception and sets
                    // documentRenamed when the path or name changed.
                    saveException = doc.SaveFileAndUpdateCWDState(fileName, options, ref documentRenamed);
                    saveSucceeded = (saveException == null);

                    // Save the fileName to MRU list, if successful.
                    if (saveSucceeded && !options.IsDetachedCopy)
                    {
                        if (doc.ReadonlyOptions.FileLocationHistoryEnabled)
                        {
                            MruFileManager.AddMRUFileItemIfNeeded(fileName);
                        }

                        // Renames are reported only for non-copy saves that succeeded, with old
                        // and new path and name.
                        if (documentRenamed)
                        {
                            DocumentRenamed(oldFileName, doc.FilePath, oldDocumentName, doc.DocumentName);
                        }
                    }

                    // When states exist, subscribers get them after the write and their reported
                    // issues decide the summary; without states only the saved-without-sync line
                    // is queued.
                    if (newStates != null)
                    {
                        var issuesContainer = new InputOutputItemsConflicts();
                        // Called even when the write failed; the summary then says so.
                        DocumentInputsOutputsStatesGeneratedWhenSave(doc, newStates, issuesContainer);
                        var issuesExist = issuesContainer.GeneralErrors.Any()
                                       || issuesContainer.ItemErrors.Any()
                                       || issuesContainer.GeneralWarnings.Any()
                                       || issuesContainer.ItemWarnings.Any();
                        if (saveSucceeded)
                        {
                            if (issuesExist)
                            {
                                needsFinalMessage = SaveAndSyncFinalMessage.WarningMessage;
                                messages.Add(ApplicationSaveAndSyncCompletedWithConflictsKey);
                            }
                            else
                            {
                                messages.Add(ApplicationSaveAndSyncCompletedKey);
                            }
                        }
                        else
                        {
                            needsFinalMessage = SaveAndSyncFinalMessage.WarningMessage;
                            messages.Add(ApplicationSaveFailedButSyncComplete);
                        }                                           
                    }
                    else
                    {
                        // Queued as well for documents without inputs or outputs, but dropped
                        // below because no final message is planned for them.
                        messages.Add(ApplicationSavedWithoutSyncKey);
                    }                    

                    // Without a planned summary the queued lines are discarded; the title reset
                    // applies to that case only.
                    if (needsFinalMessage == SaveAndSyncFinalMessage.NoMessage)
                    {
                        messages.Clear();
                        dlgTitle = WpfUtils.ApplicationFullName;
                    }
                    else
                    {
                        DebugTools.DevAssert(needsFinalMessage == SaveAndSyncFinalMessage.InfoMessage ||
                                             needsFinalMessage == SaveAndSyncFinalMessage.WarningMessage);
                    }

                    
                    // Add-ons hear about every successful save, including copies; DocumentSaved
                    // skips copies.
                    if (saveSucceeded)
                    {
                        Addons.CallAddonsWhenDocumentSaved(fileName);

                        if (!options.IsDetachedCopy)
                        {
                            DocumentSaved(doc);
                        }
                    }
                }
                else
                {
                    // The collection step cancelled the save, so only the aborted line is queued;
                    // nothing was disabled, so the finally block leaves calculations and cursor
                    // alone.
                    messages.Add(ApplicationSaveAndSyncAbortedKey);
                }
            }
            finally
            {
                // Restores cursor and calculation state even when the write throws, but only on
                // the path that changed them.
                if (!saveOperationAborted)
                {
                    Mouse.OverrideCursor = null;
                    doc.SetCalculationEnabledWithoutTriggeringIsDirty(calculationEnabledSate);
                }
            }
            
            // Reported after cleanup, so the failure dialog appears with calculations and cursor
            // restored.
            if(saveException != null)
            {
                SaveFileExceptionHandler(doc, fileName, saveException);
            }

            // Lines are resource keys, resolved here and joined with line breaks; an info summary
            // has no icon, a warning summary the warning icon.
            if (needsFinalMessage != SaveAndSyncFinalMessage.NoMessage && DebugTools.DevAssert(messages.IsNotEmpty()).Passed)
            {
                var finalMsg =
                    String.Join(Environment.NewLine, messages.Select<String, object>(TryFindResource).ToArray());
                this.ShowMessage((window, title) =>
                                 MessageBoxManager.ShowOkDialog(window, finalMsg, dlgTitle,
                                                     (needsFinalMessage == SaveAndSyncFinalMessage.InfoMessage)
                                                         ? MessageBoxImage.None
                                                         : MessageBoxImage.Warning));
            }

            return saveSucceeded;
        }
        #endregion

        #region IEngineering Document event handling
        /// <summary>
        /// Saves a document's new working directory as the application default unless an add-on
        /// declines; before add-ons exist the change is always saved.
        /// </summary>
        private static void OnCWDChanged(String directory)
        {
            // Static handler, so it reads the static Addons field.
            bool canUpdateCwdOption = Addons == null || Addons.CallAddonsToCheckIfCwdShouldBeUpdated(directory);
            if (canUpdateCwdOption)
            {
                Spirit.Properties.Settings.Default.CWD = directory;
                Spirit.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// New documents take their zoom from this setting, so the last zoom change carries over to
        /// them.
        /// </summary>
        private static void OnZoomChanged(Double zoom)
        {
            Spirit.Properties.Settings.Default.Zoom = zoom;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Add-ons are told only for dirty documents that have a file name, while DocumentModified
        /// is raised for every dirty-state change.
        /// </summary>
        private void OnDocumentModified(IEngineeringDocument engineeringDocument)
        {
            if(Addons != null && engineeringDocument.IsDirty && !String.IsNullOrEmpty(engineeringDocument.FileName))
            {
                Addons.CallAddonsOnDocumentModified(engineeringDocument.FilePath);
            }
            DocumentModified(engineeringDocument);
        }
        #endregion
        
        #region File Methods

        /// <summary>
        /// Reads the attribute from disk, so the file must exist; ClassifyWriteFailure calls this
        /// only after an access error.
        /// </summary>
        private static bool IsReadonly(String fileName)
        {
            return (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
        }
        /// <summary>
        /// Open command: the target comes from an OpenEngineeringDocumentParameter, a string
        /// parameter or the open dialog, passes through add-on resolution and must exist before
        /// OpenFile runs.
        /// </summary>
        private void HandleOpenDocument(object sender, ExecutedRoutedEventArgs args)
        {
            String filePath;
            DocumentReadonlyOptions docOptions = null;

            // The structured parameter can carry read-only options; a plain string only names the
            // file.
            var param = args.Parameter as OpenEngineeringDocumentParameter;
            if (param != null)
            {
                filePath = param.FilePath;

                docOptions = param.ReadonlyOptions;
            }
            else
            {
                filePath = args.Parameter as String;
            }

            // Without tabs the current document will be replaced, so its save prompt comes first
            // and a cancel stops the open.
            if (!UseDocumentTabs && !AskToSaveDocument(ActiveDocument))
            {
                return;
            }

            // The command name goes to add-ons so they can tailor the dialog; they are told when
            // it closes.
            if (String.IsNullOrEmpty(filePath))
            {
                filePath = LaunchOpenFileDialogAndGetFileName(((RoutedCommand)args.Command).Name);
                Addons.CallAddonsOnOpenDialogClosing();
            }

            // Add-ons may rewrite the name; an empty result opens nothing.
            filePath = Addons.CallAddonsToGetResolvedFileNameForOpen(filePath);

            if (!String.IsNullOrEmpty(filePath))
            {
                // A missing file is reported through the same handler as other open failures.
                if (!File.Exists(filePath))
                {
                    OpenFileExceptionHandler(filePath, new FileNotFoundException(String.Empty, filePath));
                    return;
                }
                OpenFile(filePath, docOptions);
            }
        }

        /// <summary>
        /// New-from-existing: picks a file by template tab header or path, clones it into a new
        /// untitled document and adds the source to the MRU list when the document allows.
        /// </summary>
        private void HandleNewDocumentFromExisting(object sender, ExecutedRoutedEventArgs args)
        {
            // The flag selects the new-from-template dialog title.
            string filePath = GetTemplateFileName(args, true); 
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (!File.Exists(filePath))
            {
                OpenFileExceptionHandler(filePath, new FileNotFoundException(String.Empty, filePath));
                return;
            }

            IEngineeringDocument doc;
            // On failure the new document was already closed and the error reported.
            if (HandleClonningAndOpenningWorksheetInNewDocument(filePath, null, out doc))
            {
                if (doc.ReadonlyOptions.FileLocationHistoryEnabled)
                {
                    MruFileManager.AddMRUFileItemIfNeeded(filePath);
                }
            }
        }

        /// <summary>
        /// Creates a counted untitled document and fills it from fileName; on failure the document
        /// is closed, the error reported and false returned, while doc still references the closed
        /// document.
        /// </summary>
        private bool HandleClonningAndOpenningWorksheetInNewDocument(string fileName, DocumentReadonlyOptions readonlyOptions, out IEngineeringDocument doc)
        {
            bool opened = true;            
            // Calculations stay disabled for the clone until CloneWorksheetAndOpenInDocument
            // restores them.
            doc = NewDocument(true, readonlyOptions, false);                       
            var exception = CloneWorksheetAndOpenInDocument(doc, fileName);
            if (exception != null)
            {
                // Without tabs, closing here replaces the document again through CloseDocument's
                // own NewDocument call.
                CloseDocument(doc); // delete the tab we opened, we've failed to open the file
                opened = false;
                OpenFileExceptionHandler(fileName, exception);

            }

            return opened;            
        }

        /// <summary>
        /// A parameter matching a template folder header opens the file dialog in that folder; any
        /// other non-empty parameter is taken as the file path itself, and no parameter gives an
        /// empty string.
        /// </summary>
        private string GetTemplateFileName(ExecutedRoutedEventArgs args, bool isNewFromTemplate = false) 
        {
            String tabPanelHeaderName = args.Parameter as String;
            String filePath = String.Empty;
            if (!String.IsNullOrEmpty(tabPanelHeaderName))
            {
                // Lookup uses resolved resource texts because those are the dictionary keys.
                filePath = (TemplatesFolderLocations.ContainsKey(tabPanelHeaderName)) ?
                    LaunchOpenFileDialogAndGetFileNameForTemplates(TemplatesFolderLocations[tabPanelHeaderName], isNewFromTemplate) : tabPanelHeaderName;
            }
            
            return filePath;
        }

        /// <summary>
        /// Opens a template file for editing as a template, as opposed to creating a new document
        /// from it.
        /// </summary>
        private void HandleOpenTemplateDocument(object sender, ExecutedRoutedEventArgs args)
        {         
            if (!UseDocumentTabs && !AskToSaveDocument(ActiveDocument))
            {
                return;
            }

            // A cancelled or failed dialog gives an empty or null path, ending the command.
            string filePath = GetTemplateFileName(args);
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }
            
            if (!String.IsNullOrEmpty(filePath))
            {
                if (!File.Exists(filePath))
                {
                    OpenFileExceptionHandler(filePath, new FileNotFoundException(String.Empty, filePath));
                    return;
                }

                OpenFile(filePath, null);
            }
        }

        /// <summary>
        /// Only the computed default folders may be created on demand; user-chosen folders that
        /// vanished are reported instead.
        /// </summary>
        private bool IsDirectoryOneOfDefaultTemplateLocations(String location)
        {
            return (String.Equals(location, DefaultMyTemplatesLocation, StringComparison.OrdinalIgnoreCase)
                    || String.Equals(location, DefaultSharedTemplatesLocation, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Shows an open dialog limited to templates in the given folder and returns the chosen
        /// path, an empty string on cancel, or null when the folder is missing and cannot or may
        /// not be created.
        /// </summary>
        public String LaunchOpenFileDialogAndGetFileNameForTemplates(String templatesFolderLocation, Boolean overrideDialogTitle, String title = null)
        {
            var filePath = String.Empty;
            // An explicit title wins; otherwise the flag picks the new-from-template title or the
            // open-template title.
            var dialogTitle = title ?? (overrideDialogTitle ? TryFindResource(FileOpenDialogForTemplatesTitleKey) as String :
                                                                TryFindResource(FileOpenDialogForOpenTemplatesTitleKey) as String);
            // With .mctx in open mode only the template filter is built, so index 0 is that
            // filter.
            var saveFilterArray = GetFileSaveOpenFilters(".mctx", false);
            var filterString = saveFilterArray[0].FilterString;

            // A missing default folder is created; any other missing folder gets a warning and
            // null.
            if (!Directory.Exists(templatesFolderLocation))
            {
                if (!IsDirectoryOneOfDefaultTemplateLocations(templatesFolderLocation))
                {
                    SetAndDisplayWarning(TryFindResource("Application.DirectoryDoesNotExist") as String, templatesFolderLocation);
                    return null;
                }

                var ex = AppServiceRegistry.GetService<IFileOperationsProvider>().CreateDirectory(templatesFolderLocation);
                if (ex != null)
                {
                    SetAndDisplayWarning(TryFindResource("Application.UnableCreateDirectory") as String, templatesFolderLocation);
                    return null;
                }
            }

            // Two dialog types are used depending on SystemInfo.OsBeforeXp; both start in the
            // template folder.
            if (SystemInfo.OsBeforeXp())
            {
                var fileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = filterString,                    
                    Title = dialogTitle,
                    InitialDirectory = templatesFolderLocation
                };
                
                if(DialogManager.ShowDialog(fileDialog) == true /*shut up*/)
                {
                    filePath = fileDialog.FileName;
                }
            }
            else
            {
                // RestoreDirectory returns the process working directory to its prior value after
                // the dialog.
                var fileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = filterString,                    
                    Title = dialogTitle,
                    InitialDirectory = templatesFolderLocation,
                    RestoreDirectory = true
                };            
                
                if (DialogManager.ShowDialog(fileDialog) == System.Windows.Forms.DialogResult.OK)
                {                    
                    filePath = fileDialog.FileName;
                }
            }
            return filePath;
        }

        /// <summary>
        /// Puts the message and the offending path or name on separate lines of one warning.
        /// </summary>
        private void SetAndDisplayWarning(string warningMessage, string problematicEntity)
        {
            string displayedMessage = string.Format("{0}{1}{2}", warningMessage, Environment.NewLine, problematicEntity);                        
            DisplayWarning(displayedMessage);
        }

        /// <summary>
        /// Loads the file as the content of a new document instead of opening it under its own
        /// path; returns the load exception or null, and reports corrupted regions with the log
        /// path without failing.
        /// </summary>
        private Exception CloneWorksheetAndOpenInDocument(IEngineeringDocument doc, String fileName)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Calculations are off during loading and then set from the loaded document's
                // calculation option.
                doc.IsCalculationsEnabled = false;

                var result = doc.NewFromDocument(fileName);
                doc.IsCalculationsEnabled = doc.DocCalculationOptions.IsCalculationsEnabled;

                // Region errors are logged and shown, but the load still counts as successful when
                // LoadException is null.
                if (result.ErrorsOccurredWhenLoadingRegions)
                {
                    var logFile = SpiritMainWindow.ExLogger.LogExceptions(result.DeserializationExceptions);
                    DisplayCriticalWarningWithLogFile((String)TryFindResource("Application.SomeRegionsCorrupted"), logFile);
                }
                // The finally block resets the cursor whether loading returns or throws.
                return result.LoadException;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shows the open dialog with all open filters, after add-ons adjust it, and returns the
        /// chosen path or an empty string; the filter is set after add-ons and replaces theirs.
        /// </summary>
        private String LaunchOpenFileDialogAndGetFileName(String cmdName)
        {
            String fileName = String.Empty;
            // Filters built with a null extension in open mode, so worksheets, templates and the
            // combined entry appear.
            String fileFilter = GetFileSaveOpenFilters(null, false).ToFilterString();
            
            if (SystemInfo.OsBeforeXp())
            {
                var fileDialog = new Microsoft.Win32.OpenFileDialog();

                // NOTE: Prime really shouldn't care what COM thinks...
                Addons.CallAddonsOnOpenDialogOpening(cmdName, ref fileDialog);
                fileDialog.Filter = fileFilter;

                if(DialogManager.ShowDialog(fileDialog) == true /*shut up*/)
                {
                    fileName = fileDialog.FileName;
                }
            }
            else
            {
                var fileDialog = new System.Windows.Forms.OpenFileDialog();

                // NOTE: Prime really shouldn't care what COM thinks...
                Addons.CallAddonsOnOpenDialogOpening(cmdName, ref fileDialog);
                fileDialog.Filter = fileFilter;

                if (DialogManager.ShowDialog(fileDialog) == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = fileDialog.FileName;
                }
            }
            return fileName;
        }
        #endregion

        /// <summary>
        /// A drop of exactly one file opens it through the open command on the active document;
        /// several files are ignored, and non-file drops go to the base handler.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = e.Data.GetData(DataFormats.FileDrop) as string[];
                // Routing through the command reuses add-on resolution, existence check and the
                // already-open check.
                if (files != null && files.Length == 1)
                {
                    AppCommands.OpenEngineeringDocument.Execute(files[0], ActiveDocument as IInputElement);
                }
            }
            else
            {
                base.OnDrop(e);
            }
        }

        #region File Manipulator
        /// <summary>
        /// Activates an already open document for the same file, compared by full path ignoring
        /// case; otherwise creates a document, template-flagged for .mctx, and loads the file into
        /// it.
        /// </summary>
        private void OpenFile(String fileName, DocumentReadonlyOptions readonlyOptions)
        {
            String fileExtension = Path.GetExtension(fileName);

            // Without tabs duplicates are not checked, because the single tab is replaced anyway.
            if (UseDocumentTabs)
            {
                // Check to see if this document is already loaded, and change the selected tab.
                foreach (var openDocument in OpenDocumentsList)
                {
                    // Documents without a path, such as untitled ones, are skipped.
                    if (openDocument.FilePath != null && Path.GetFullPath(openDocument.FilePath).Equals(Path.GetFullPath(fileName), StringComparison.InvariantCultureIgnoreCase))
                    {
                        ActiveDocument = openDocument;
                        return;
                    }
                }
            }

            // A .mctx file in any letter case opens as a template.
            bool isTemplate = String.Equals(fileExtension, ".mctx", StringComparison.OrdinalIgnoreCase);
            IEngineeringDocument doc = NewDocument(false, readonlyOptions,isTemplate);
            TryOpenFileInDocument(doc, fileName);
        }

        /// <summary>
        /// On failure the freshly created document is closed and the error reported, so no empty
        /// tab remains.
        /// </summary>
        private bool TryOpenFileInDocument(IEngineeringDocument doc, string fileName)
        {            
            var ex = OpenFileInDocument(doc, fileName);
            if (ex != null)
            {
                CloseDocument(doc);
                OpenFileExceptionHandler(fileName, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses the message by exception type: missing file, incompatible format and
        /// previous-version worksheets get a plain warning; a format error or any other exception
        /// is logged with the file name and shown with the log path.
        /// </summary>
        private void HandleOpenFileFailure(String fileName, Exception result)
        {
            bool shouldCloseApplication = false;
            string displayedMessage;
            // A missing file shows the message and the path on separate lines.
            if (result is FileNotFoundException)
            {
                displayedMessage = TryFindResource("Application.FileDoesNotExist") + "\n" + fileName;
            }
            else if (result is FormatException)
            {
                shouldCloseApplication = true;
                displayedMessage = TryFindResource(FileTypeNotSupportedKey) as string;
            }
            else if (result is IncompatibleFormatWorksheetException)
            {
                displayedMessage = TryFindResource(FileNotCompatibleKey) as string ?? result.Message;
            }
            else if (result is PreviousVersionWorksheetException)
            {
                displayedMessage = TryFindResource("Application.OpenPreviousVersionWorksheet") as string;
            }
            else
            {
                shouldCloseApplication = true;
                displayedMessage = TryFindResource(FileTypeNotSupportedKey) as string;
            }

            // For logged failures the file name is added to the exception's Data before logging,
            // so the log records which file was opened.
            if (shouldCloseApplication)
            {
                result.Data.Add("File being opened", fileName);
                var logFile = SpiritMainWindow.ExLogger.LogException(result);
                DisplayCriticalWarningWithLogFile(displayedMessage, logFile);
            }
            else
            {
                DisplayWarning(displayedMessage);
            }
        }

        /// <summary>
        /// Write-access failures get a warning and a Save As offer; otherwise an
        /// ApplicationException shows its own message, and anything else is logged with the file
        /// name and shown with the log path.
        /// </summary>
        private void HandleSaveFileFaliure(IEngineeringDocument doc, String fileName, Exception result)
        {
            if (!HandleMissingWriteRightsOnSaveException(doc, result, fileName))
            {
                // ApplicationException messages are shown as they are, without logging.
                if(result is ApplicationException)
                {
                    var displayedMessage = result.Message;
                    DisplayWarning(displayedMessage);
                }
                else
                {
                    // Data.Add throws if the key is already present, so this relies on a fresh
                    // exception per failure.
                    result.Data.Add("File being saved", fileName);
                    var logFile = SpiritMainWindow.ExLogger.LogException(result);
                    DisplayCriticalWarningWithLogFile((String) TryFindResource(FileTypeNotSupportedKey), logFile);
                }
            }
        }

        /// <summary>
        /// Message, the log-location text and the log path each on their own line; FindResource
        /// throws if the log-location resource is missing, unlike TryFindResource.
        /// </summary>
        private void DisplayCriticalWarningWithLogFile(String displayedMessage, String logFile)
        {
            string message = string.Format("{0}{1}{2}{1}{3}", displayedMessage, Environment.NewLine, FindResource(LogFileIsLocatedAtKey), logFile);
            DisplayCriticalWarning(message);
        }

        /// <summary>
        /// Loads a file into an existing document with calculations off, records it in MRU and
        /// tells add-ons on success, restores calculations and marks the document clean; returns
        /// the load exception or null.
        /// </summary>
        private Exception OpenFileInDocument(IEngineeringDocument doc, String fileName)
        {
            FileLoadResult loadResult;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Disabling calculations first keeps the document from recalculating during the
                // load.
                doc.IsCalculationsEnabled = false;

                loadResult = doc.OpenFileAndUpdateCWDState(fileName);
                if (loadResult.LoadException == null)
                {
                    if (doc.ReadonlyOptions.FileLocationHistoryEnabled)
                    {
                        MruFileManager.AddMRUFileItemIfNeeded(fileName);
                    }

                    Addons.CallAddonsWhenDocumentOpened(doc, fileName);
                }

                // Calculation is restored from the options read from the file, even after a failed
                // load.
                doc.IsCalculationsEnabled = doc.DocCalculationOptions.IsCalculationsEnabled;
                // Loading sets the dirty flag, so it is cleared to show the document as
                // unmodified.
                doc.IsDirty = false;
                if (loadResult.ErrorsOccurredWhenLoadingRegions)
                {
                    var logFile = SpiritMainWindow.ExLogger.LogExceptions(loadResult.DeserializationExceptions);
                    DisplayCriticalWarningWithLogFile((String)TryFindResource("Application.SomeRegionsCorrupted"), logFile);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Read after the finally block, so the cursor is always reset first.
            return loadResult.LoadException;
        }
        #endregion

        /// <summary>
        /// Lets other types restart Untitled numbering, so the next counted header is the plain
        /// Untitled text.
        /// </summary>
        internal void ResetUntitledIndex()
        {
            _nextUntitledIndex = 0;
        }

        /// <summary>
        /// Other types in the assembly may switch between tabbed and single-document mode.
        /// </summary>
        internal bool UseDocumentTabs
        {
            get { return _useDocumentTabs; }
            set { _useDocumentTabs = value; }
        }

        /// <summary>
        /// Creates a new document from the default template when one is available, else a blank
        /// counted document; on template failure the document has been closed and the returned
        /// reference points to it.
        /// </summary>
        private IEngineeringDocument NewDocument(DocumentReadonlyOptions readonlyOptions = null)
        {

            // Null when neither the configured nor the built-in default template exists.
            var templateName = ChooseDefaultTemplateIfAnyForNewDocument();
            IEngineeringDocument doc;
            if (String.IsNullOrEmpty(templateName))
            {
                doc = NewDocument(true, readonlyOptions, false);
            }
            else
            {
                HandleClonningAndOpenningWorksheetInNewDocument(templateName, readonlyOptions, out doc);
            }
            return doc;                        
        }

        /// <summary>
        /// Reads the configured default-template path into templateName and reports whether that
        /// file exists.
        /// </summary>
        private bool CanGetDefaultBuiltInTemplateIfPossible(ref string templateName)
        {            
            templateName = GetPathToDefaultTemplateForNewDocument();
            return DoesTemplateFileExists(templateName);
        }

        /// <summary>
        /// Same check for the built-in default template path.
        /// </summary>
        private bool CanGetDefaultBuildInTemplateFromDefaultLocationIfPossible(ref string templateName)
        {            
            templateName = DefaultPathToDefaultTemplateForNewDocument;
            return DoesTemplateFileExists(templateName);
        }

        /// <summary>
        /// An empty or null name counts as missing; existence is checked through the file
        /// operations service.
        /// </summary>
        private bool DoesTemplateFileExists(string templateName)
        {
            return !string.IsNullOrEmpty(templateName) &&
                   AppServiceRegistry.GetService<IFileOperationsProvider>().FileExists(templateName);
        }

        /// <summary>
        /// Tries the configured template, warns when a user-chosen one is missing, then tries the
        /// built-in one; for example a deleted custom template yields the warning and the built-in
        /// Default.mctx.
        /// </summary>
        private string ChooseDefaultTemplateIfAnyForNewDocument()
        {
            string templateName = String.Empty;
            if (CanGetDefaultBuiltInTemplateIfPossible(ref templateName))
            {
                return templateName;
            }

            // No warning when the configured path is the built-in one, since that case is covered
            // by the next check.
            if (!String.IsNullOrEmpty(templateName) && !templateName.Equals(DefaultPathToDefaultTemplateForNewDocument))
            {                
                SetAndDisplayWarning(TryFindResource(UserDefinedDefaultTemplateDoesNotExists) as String,
                                     templateName);
            }
           
            // templateName is overwritten with the built-in path here, whatever the earlier check
            // stored.
            if (CanGetDefaultBuildInTemplateFromDefaultLocationIfPossible(ref templateName))
            {
                return templateName;
            }

            // Null makes NewDocument create a blank document.
            return null;
        }       

        /// <summary>
        /// Creates the document with the saved zoom, puts it in a new or the current tab, registers
        /// and activates it, wires its events and marks it clean; the tab must exist before
        /// activation because OnActiveDocumentChanged looks it up.
        /// </summary>
        private IEngineeringDocument NewDocument(bool incrementCounter, DocumentReadonlyOptions readonlyOptions, bool isTemplate)
        {
            var newDocPage = new EngineeringDocument(readonlyOptions)
            {
                Zoom = Spirit.Properties.Settings.Default.Zoom,
                IsDocumentATemplate = isTemplate                
            };
            
            // A first document always gets a new tab; later documents replace the active one only
            // in single-document mode.
            if (MainDockWindowGroup.Items.Count == 0 || UseDocumentTabs)
            {
                CreateNewTabWithDocument(newDocPage, incrementCounter);
            }
            else
            {
                ReplaceActiveTabWithDocument(newDocPage, incrementCounter);
            }

            // Adding to the list subscribes the document's PropertyChanged through
            // OpenDocumentsListChanged.
            OpenDocumentsList.Add(newDocPage);
            // Activation selects the tab and switches the shared undo buffer to this document.
            ActiveDocument = newDocPage;            
            // InitializeActiveDocument works on ActiveDocument, so activation has to come first.
            InitializeActiveDocument();
            ActiveDocument.IsDirty = false;
            return newDocPage;
        }

        /// <summary>
        /// Single-document mode: the old active document leaves the list and is disposed, then the
        /// selected tab's view switches to the new document and gets a new header binding.
        /// </summary>
        private void ReplaceActiveTabWithDocument(EngineeringDocument newDoc, bool incrementCounter)
        {
            // free up worksheet
            var oldDoc = ActiveDocument;
            var result = OpenDocumentsList.Remove(oldDoc);
            DebugTools.DevAssert(result);
            try
            {
                // Disposal raises OnDispose, which unhooks this window's handlers from the old
                // document.
                oldDoc.Dispose();

                // Errors here are only asserted, so the new document still gets registered by the
                // caller.
                var tab = MainDockWindowGroup.SelectedItem as DockWindow;
                var scroller = tab.Content as Controls.ScrollViewerGrid;
                scroller.UpdateEngineeringDocument(newDoc);
                SetTabHeaderBindingForNewDocument(tab, newDoc, incrementCounter);
            }
            catch (Exception e)
            {
                DebugTools.DevAssert(false, e.Message);
            }
        }

        /// <summary>
        /// Syncs ActiveDocument when the tab selection changes directly, such as by clicking a tab;
        /// selection changes made by activation already match and change nothing.
        /// </summary>
        private void ActiveTabChanged(object sender, SelectionChangedEventArgs args)
        {
            DebugTools.DevAssert(args.RemovedItems.Count == 1);
            DebugTools.DevAssert(args.AddedItems.Count == 1);
            var removedTab = args.RemovedItems[0] as DockWindow;
            DebugTools.DevAssert(removedTab != null);
            var addedTab = args.AddedItems[0] as DockWindow;
            var doc = GetDocumentForTab(addedTab);
            DebugTools.DevAssert(doc != null);

            // see if the control is being switched by clicking the tab (which bypasses the intended SwithTab command)
            if (ActiveDocument != doc)
            {
                DebugTools.DevAssert(GetDocumentForTab(removedTab).Equals(ActiveDocument));
                DebugTools.DevAssert(OpenDocumentsList.Contains(doc));
                // Setting ActiveDocument again sets SelectedItem to the already-selected tab.
                ActiveDocument = doc;
            }
        }

        /// <summary>
        /// The tab is the document's nearest DockWindow logical ancestor; null when the document is
        /// not in a tab.
        /// </summary>
        internal static DockWindow GetTabForDocument(IEngineeringDocument doc)
        {
            var dockWindow = WpfUtils.FindLogicalAncestor<DockWindow>(doc as DependencyObject);
            return dockWindow;
        }

        /// <summary>
        /// Reads the document from the tab's ScrollViewerGrid; a null tab or other content gives
        /// null.
        /// </summary>
        public static IEngineeringDocument GetDocumentForTab(DockWindow dockWindow)
        {
            var scroller = dockWindow?.Content as Controls.ScrollViewerGrid;

            return scroller?.EngineeringDocumentInstance;
        }


        /// <summary>
        /// Builds a window title from the license-specific application name and an optional text,
        /// e.g. name X and text calc give X - calc; null when no name is found.
        /// </summary>
        public static String GetApplicationFullWindowTitle(LicenseType licenseType, FrameworkElement resourcesElement, String titleText)
        {
            var appName = WpfUtils.GetApplicationFullName(licenseType, resourcesElement);
            if (String.IsNullOrEmpty(appName))
            {
                return null;
            }
            // Debug builds append a fixed tag to the name.
            if (DebugTools.IsDebug)
            {
                appName = String.Format("{0} {1}", appName, "M010");
            }

            if (!String.IsNullOrEmpty(titleText))
            {
                return String.Format("{0} - {1}", appName, titleText);
            }
            return appName;
        }

        /// <summary>
        /// Wraps the document in a ScrollViewerGrid inside a DockWindow that docks only as a
        /// document, then sets its header binding and optional icon and adds it to the main group.
        /// </summary>
        private void CreateNewTabWithDocument(EngineeringDocument content, bool incrementCounter)
        {
            var valbezaScrollViewerGrid = new Controls.ScrollViewerGrid(content);

            var dockWin = new DockWindow
            {
                Content = valbezaScrollViewerGrid,
                CanDockAsDocument = true,
                CanFloat = false,
                CanTearOff = false
            };
            
            // A resource reference lets the style follow later changes of the DockWindowStyle
            // resource.
            dockWin.SetResourceReference(StyleProperty, "DockWindowStyle");
            SetTabHeaderBindingForNewDocument(dockWin, content, incrementCounter);

            if (!String.IsNullOrEmpty(content.DocumentTabIcon))
            {
                dockWin.ImageSource = content.DocumentTabIcon;
            }
            
            MainDockWindowGroup.Items.Add(dockWin);
        }

        private void HandleWorksheetControlDebuggerModeChange(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Names the document with the next Untitled header, then binds the tab header one-way to
        /// DisplayDocumentName through the converter, which also gets the document.
        /// </summary>
        private void SetTabHeaderBindingForNewDocument(DockWindow dockWin, IEngineeringDocument newDoc, Boolean incrementCounter)
        {
            // The counter advances here, so every counted new document consumes one number.
            newDoc.DocumentName = GetUntitledHeader(incrementCounter);
            var tabHeaderBinding = new Binding
                                       {
                                           Source = newDoc,
                                           Mode = BindingMode.OneWay,
                                           Path = new
                                                      PropertyPath(
                                                      "DisplayDocumentName"),
                                           Converter = new DocNameToTabHeaderConverter(),
                                           ConverterParameter = newDoc
                                       };
            // The binding replaces any earlier header binding, as needed when a tab is reused.
            BindingOperations.SetBinding(dockWin, HeaderedContentControl.HeaderProperty,
                                         tabHeaderBinding);
        }

        /// <summary>
        /// Returns the Untitled text for index 0 and the numbered text for higher indexes; with
        /// tabs the first counted call gives Untitled and advances to 1, the next gives Untitled
        /// with 1. Without tabs the index is always 0.
        /// </summary>
        private String GetUntitledHeader(Boolean incrementIndex)
        {
            // The index is read before incrementing, so the returned number is the one just
            // consumed.
            int index = UseDocumentTabs ? _nextUntitledIndex : 0;
            if (incrementIndex)
            {
                // Without tabs the counter moves only from 0 to 1 and then stays.
                if (UseDocumentTabs || _nextUntitledIndex == 0)
                {
                    _nextUntitledIndex++;
                }

                DebugTools.DevAssert(_nextUntitledIndex > -1);
            }
            if (index == 0)
            {
                return (String)TryFindResource("Application.Untitled");
            }

            return String.Format((String)TryFindResource("Application.UntitledWithIndex"), index);
        }

        /// <summary>
        /// Gives the new active document its providers, metadata model and calculation setup, binds
        /// its worker thread count to settings, sets its working directory and subscribes this
        /// window's handlers; OnDispose removes them again through UnhookFromDocument.
        /// </summary>
        private void InitializeActiveDocument()
        {
            ActiveDocument.OnPrepareSnapshotStart += HandlePrepareSnapshotStart;
            ActiveDocument.OnPrepareSnapshotEnd += HandlePrepareSnapshotEnd;
            ActiveDocument.FileOpsProvider = new  FileOperationsProvider();
            ActiveDocument.PackageOpsProvider = PackageOperationsProvider.Instance;
            ActiveDocument.MetadataModel = new MetadataModel();
            ActiveDocument.InitializeCalculationOptionsAndSystemVariables();

            // The binding keeps the thread count in step with the NumberOfThreads setting, which
            // HandleSetNumberOfWorkerThreads updates.
            BindingOperations.SetBinding(ActiveDocument.DocCalculationOptions, CalculationOptions.NumberOfWorkerThreadsProperty,
                                new Binding("NumberOfThreads")
                                    {
                                        Source = Spirit.Properties.Settings.Default
                                    });
            // New documents start in the application-wide working directory last saved by
            // OnCWDChanged.
            ActiveDocument.CWD = Spirit.Properties.Settings.Default.CWD;

            IEngineeringDocument document = ActiveDocument;
            // The dirty-state hookup waits until the document has loaded, per OnDocumentLoaded.
            AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(document, () => OnDocumentLoaded(document));

            ActiveDocument.PropertyChanged += HandleActiveDocumentPropertyChanged;

            ActiveDocument.FilePathChanged += OnDocumentFilePathChanged;
            ActiveDocument.CwdUpdated += OnCWDChanged;

            ActiveDocument.InputOutputRegionManager.IORegionsSelected += HandleDocumentInputsOutputsSelected;
            ActiveEngineeringDoc.ActivateWorksheet();

            // Each handler added above has a matching removal in UnhookFromDocument.
            ActiveDocument.OnDispose += UnhookFromDocument;
        }

        /// <summary>
        /// Subscribes to dirty changes only after the document has loaded and first reports a
        /// document that is already dirty.
        /// </summary>
        private void OnDocumentLoaded(IEngineeringDocument document)
        {
            if(DebugTools.AssertNotNull(document).Failed)
            {
                return;
            }

            // Only set this after loaded event handler otherwise the Dirty is set prematurely and this causes 
            // problems with opening Templates, etc.
            if (document.IsDirty)
            {
                OnDocumentModified(document);
            }
            // Subscribed once per load; UnhookFromDocument removes it on disposal.
            document.IsDirtyChanged += OnDocumentModified;
        }

        /// <summary>
        /// Reacts to two properties: a new tab icon updates the tab image, a zoom change is saved
        /// to settings.
        /// </summary>
        private void HandleActiveDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var document = sender as IEngineeringDocument;
            if (document == null)
            {
                return;
            }

            // Other property names are ignored.
            switch(e.PropertyName)
            {
                case "DocumentTabIcon":
                    OnDocumentTabIconChanged(document);
                    break;
                case "Zoom":
                    OnZoomChanged(document.Zoom);
                    break;
            }            
        }

        /// <summary>
        /// Republishes the document's selection event to outside subscribers.
        /// </summary>
        private void HandleDocumentInputsOutputsSelected(IEngineeringDocument doc, List<String> selectedInputs, List<String> selectedOutputs)
        {
            DocumentInputsOutputsSelected(doc, selectedInputs, selectedOutputs);
        }

        /// <summary>
        /// Loads the icon from the document's URI into a frozen 16 by 16 image; an empty URI or a
        /// load failure clears the tab image.
        /// </summary>
        private static void OnDocumentTabIconChanged(IEngineeringDocument document)
        {
            var tab = GetTabForDocument(document);
            Image image = null;
            // Freezing lets the bitmap be shared safely with the rendering thread.
            if (document.DocumentTabIcon.IsNotEmpty())
            {
                try
                {
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri(document.DocumentTabIcon);
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();

                    image = new Image
                    {
                        Source = bitmapImage,
                        Width = 16,
                        Height = 16,
                        Stretch = System.Windows.Media.Stretch.Uniform,
                    };
                }
                catch(Exception ex)
                {
                    DebugTools.FailAssertion(ex.Message);
                }
            }
            // Assigned in every case, so a null image removes an earlier icon.
            tab.Image = image;
        }

        /// <summary>
        /// Removes every handler added in InitializeActiveDocument and OnDocumentLoaded, including
        /// this one, so disposed documents keep no references to this window.
        /// </summary>
        private void UnhookFromDocument(IEngineeringDocument document)
        {
            document.OnPrepareSnapshotStart -= HandlePrepareSnapshotStart;
            document.OnPrepareSnapshotEnd -= HandlePrepareSnapshotEnd;
            document.IsDirtyChanged -= OnDocumentModified;
            document.PropertyChanged -= HandleActiveDocumentPropertyChanged;

            document.FilePathChanged -= OnDocumentFilePathChanged;
            document.CwdUpdated -= OnCWDChanged;

            document.InputOutputRegionManager.IORegionsSelected -= HandleDocumentInputsOutputsSelected;
            document.OnDispose -= UnhookFromDocument;
        }

        /// <summary>
        /// Add-ons may supply a display name and title for the new path; empty answers leave the
        /// current values.
        /// </summary>
        private void OnDocumentFilePathChanged(IEngineeringDocument doc)
        {
            if (Addons != null)
            {
                var filePath = doc.FilePath;
                var displayName = Addons.GetDisplayNameForDocName(filePath);
                if (!String.IsNullOrEmpty(displayName))
                {
                    doc.CustomizedDocumentName = displayName;
                }
                var title = Addons.GetDisplayTitle(filePath);
                if (!String.IsNullOrEmpty(title))
                {
                    doc.CustomizedWindowTitle = title;
                }
            }
        }

        // Unhandled Window level Commands
        private void ExitApplication(object sender, ExecutedRoutedEventArgs e)
        {
            // This will prompt to save the document if it's dirty
            Close();
        }

        /// <summary>
        /// Raises OptionsAboutDialogOpening, shows the options window on its About tab modally,
        /// then refreshes template locations from settings.
        /// </summary>
        private void DisplayAboutDialog(object sender, ExecutedRoutedEventArgs e)
        {
            var handler = OptionsAboutDialogOpening;
            handler();

            var optionsWindow = new OptionsWindow(this);
            optionsWindow.ShowDialog(OptionsWindow.DialogTabIndex.AboutTab, this);

            // The options window may have changed the template folders in settings, so the
            // dictionary is refreshed after it closes.
            UpdateTemplateLocationsIfNeeded();
        }

        /// <summary>
        /// Passes the stored values to the setters, which refresh TemplatesFolderLocations without
        /// saving anything.
        /// </summary>
        internal void UpdateTemplateLocationsIfNeeded()
        {
            SetMyTemplatesLocation(Spirit.Properties.Settings.Default.MyTemplatesLocation);
            SetSharedTemplatesLocation(Spirit.Properties.Settings.Default.SharedTemplatesLocation);
        }

        /// <summary>
        /// Opens an existing file or well-formed URI through the shell; any other text is treated
        /// as a path relative to the assembly folder and opened in Explorer; a failure is reported
        /// with the text.
        /// </summary>
        private void DisplayHyperlink(object sender, ExecutedRoutedEventArgs e)
        {
            var hyperlink = GetStringParameter(e);
            if (hyperlink != null)
            {
                try
                {
                    // Relative URI strings also count as well-formed, so many plain names take the
                    // shell branch.
                    if (File.Exists(hyperlink) || Uri.IsWellFormedUriString(hyperlink, UriKind.RelativeOrAbsolute))
                    {
                        Process.Start(new ProcessStartInfo(hyperlink));
                    }
                    else
                    {
                        // The path is quoted so spaces survive as one Explorer argument.
                        var location = Path.Combine(FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly()), hyperlink);
                        Process.Start("explorer.exe", "\"" + location + "\"");
                    }
                }
                catch (Exception)
                {
                    this.ShowMessage((window,title) => 
                        MessageBoxManager.ShowError(window, String.Format((String) TryFindResource("Application.FailedToOpenUrl"), hyperlink), title));
                }
            }
            else
            {
                DebugTools.DevAssert(false);
            }
        }

        private void DisplayFreemiumAboutBox(object sender, ExecutedRoutedEventArgs e)
        {
            // The Premium button names its functionality only; a locked element passes the full parameter.
            FreemiumAboutBox.Instance.Show(e.Parameter is EnumFunctionalityKey
                ? new DisplayFreemiumAboutBoxCommandParameter(e.OriginalSource as FrameworkElement, (EnumFunctionalityKey)e.Parameter) : e.Parameter, this);
        }

        /// <summary>
        /// Asks whether to cancel a running print, unless the user chose not to be asked again, in
        /// which case the stored answer is returned; true lets the caller go on.
        /// </summary>
        private bool AskCancelPrintInProgressDialog()
        {
            // Both application properties must already hold boolean values, since they are cast
            // directly.
            var showDialog = (Boolean) Application.Current.Properties["ShowPrintInProgressDialog"];
            if (!showDialog)
            {
                return (Boolean) Application.Current.Properties["CancelPrintInProgress"];
            }
            var dlg = new PrintInProgressDialog
            {
                Owner = this
            };
            dlg.ShowDialog();
            var cancel = dlg.DialogResult.GetValueOrDefault();
            // With the do-not-ask option set, the answer is stored and the dialog is switched off.
            if(dlg.DontBotherMeAgain)
            {
                Application.Current.Properties["ShowPrintInProgressDialog"] = !dlg.DontBotherMeAgain;
                Application.Current.Properties["CancelPrintInProgress"] = cancel;
            }
            return cancel;
        }

        /// <summary>
        /// The command parameter must be a boxed Int32; the saved setting reaches documents through
        /// their bindings.
        /// </summary>
        private static void HandleSetNumberOfWorkerThreads(object sender, ExecutedRoutedEventArgs args)
        {
            var numberOfThreads = (Int32) args.Parameter;
            Spirit.Properties.Settings.Default.NumberOfThreads = numberOfThreads;
            Spirit.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Supplies a custom automation peer for UI automation clients.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SpiritMainWindowAutomationPeer(this);
        }

        /// <summary>
        /// Summary kind for TrySaveFile: no box, an info box without icon, or a box with the
        /// warning icon.
        /// </summary>
        private enum SaveAndSyncFinalMessage
        {
            NoMessage,
            InfoMessage,
            WarningMessage
        }

        /// <summary>
        /// Closes all but one document through CloseDocument, asks to save the last, and only if
        /// none cancelled performs shutdown: add-ons, window state, help host, document disposal
        /// and global services.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {            
            // Each step closes the current active document, so for 3 documents the loop runs twice
            // and leaves one; any cancel stops it.
            for (int i = OpenDocumentsList.Count, j = 1; !e.Cancel && j < i; j++)
            {
                e.Cancel = !CloseDocument(ActiveDocument);
            }
            // The last document is only asked to save, because CloseDocument would create a
            // replacement for it.
            if (!e.Cancel)
            {
                e.Cancel = !AskToSaveDocument(ActiveDocument);
            }
			
            // The base call lets other Closing handlers cancel too, so shutdown work starts only
            // after it.
            base.OnClosing(e);
            if (e.Cancel)
            {
                return;
            }

            // Add-ons hear about quitting only after every document agreed to close.
            Addons.CallAddonsAtQuit();

            SaveWindowState();

            // A running local help host is killed; with remote help its browser window is closed
            // instead.
            if (Spirit.Properties.Settings.Default.HelpLocation == "local")
            {
                //close the DMP if it exists
                if (!HelpDMPUtility.IsPortFree(HelpDMPUtility.xmlPortNum))
                    HelpDMPUtility.KillDMPServer(HelpDMPUtility.xmlPortNum);
            }
            else
                HelpDMPUtility.CloseRemoteBrowserWindow();


            // Disposal runs after the save prompts, so every document was saved or declined by
            // now.
            foreach (var doc in OpenDocumentsList)
            {
                doc.Dispose();
            }



            // Global undo, calculation and embedded-object services are torn down after the
            // documents that used them.
            CommandBuffer.Reset();

            CalculationController.Dispose();
            OleSiteManager.DisposeOleSiteInstances();

            QualityAgentManagerInstance.SendReport();
            _rssFeedManagerInstance.Dispose();

            // License release comes last, after reports are sent.
            StopLicense();            
        }

        /// <summary>
        /// Stores normal-state bounds even when maximized or minimized, plus the maximized flag and
        /// toolbar layout; rendering errors are ignored so closing goes on.
        /// </summary>
        private void SaveWindowState()
        {
            var settings = Spirit.Properties.Settings.Default;

            try
            {
                // RestoreBounds gives the normal-state size when the window is not in normal
                // state.
                Rect bounds = WindowState == WindowState.Normal ?
                        new Rect(Left, Top, Width, Height) :
                        RestoreBounds;
                settings.WinTop = bounds.Top;
                settings.WinLeft = bounds.Left;
                settings.WinHeight = bounds.Height;
                settings.WinWidth = bounds.Width;
                settings.WinMaximized = (WindowState == WindowState.Maximized);
                settings.QuickAccessToolbarLayout = RibbonControl.QuickAccessToolbarLayout;
                settings.Save();
            }
            catch (SystemException)
            {
                // some of the pasted controls might not have been rendered
            }
        }
		
        /// <summary>
        /// Save prompt for one document: returns true when it may close (clean, saved, not saved by
        /// choice, or dialog dismissed) and false on cancel, a failed save or a refused print
        /// cancellation.
        /// </summary>
        private bool AskToSaveDocument(IEngineeringDocument doc)
        {
            // No document means nothing to lose.
            if (doc == null)
            {
                return true;
            }
            
            // A document being printed first needs the print-in-progress decision.
            if(doc.IsPrinting && !AskCancelPrintInProgressDialog())
            {
                return false;
            }
            
            // Clean documents close without a prompt.
            if (!doc.IsDirty)
            {
                return true;
            }

            var docName = doc.DisplayDocumentName;

            // A document-specific prompt replaces the standard format string.
            var prompt = !String.IsNullOrEmpty(doc.CustomizedClosePrompt)
                             ? doc.CustomizedClosePrompt
                             : String.Format((String) TryFindResource(ApplicationSaveChangesRequestKey), docName);

            var hasInputOutput = doc.InputOutputRegionManager.Inputs.Any() ||
                                 doc.InputOutputRegionManager.Outputs.Any();
            // The synchronization checkbox appears only for documents with inputs or outputs whose
            // options allow states generation; its state picks the save options.
            var checkBoxesData = hasInputOutput && doc.ReadonlyOptions.GenerateInputsOutputsStatesOnSave
                                     ? new[]{
                                         new CheckBoxData((String) TryFindResource(ApplicationSynchronizationEnabledKey))        
                                 } : null;

            // The index returned by the dialog is the position of the pressed button in this
            // array.
            var buttonsKeys = new[]{"Save", "DoNotSave", "Cancel"};

            // Save is the default button and Cancel the cancel button.
            var index = this.ShowMessage((window, title) => 
                MessageBoxManager.ShowQuestionWithOptions(window, prompt, title, MessageBoxImage.Exclamation, checkBoxesData, buttonsKeys, "Save", "Cancel"));
            // -1 lies outside the array, so it takes the second switch and is treated like
            // DoNotSave.
            if (index >= 0 && index < buttonsKeys.Length)
                switch (buttonsKeys[index])
                {
                    case "Save":
                        // Closing depends on the save result, so a failed or cancelled save keeps
                        // the document open.
                        return SaveDocument(doc, new RegularSaveOptions(checkBoxesData != null?checkBoxesData[0].IsChecked :  false));

                    case "DoNotSave":
                        return true;

                    case "Cancel":
                        return false;

                    default:
                        DebugTools.FailAssertion();
                        break;
                }
            else
                switch (index)
                {
                    case -1:
                        return true;
                    default:
                        DebugTools.FailAssertion();
                        break;
                }
            return true;
        }

        // Searching Related
        /// <summary>
        /// Properties that the user has entered into the SearchDialog.
        /// </summary>
        public FindUserProperties FindProperties
        {
            get { return _findProperties; }
        }

        /// <summary>
        /// Find commands delegate to Find with a direction.
        /// </summary>
        private void HandleFindNext(object sender, ExecutedRoutedEventArgs e)
        {
            Find(LogicalDirection.Forward);
        }

        private void HandleFindPrev(object sender, ExecutedRoutedEventArgs e)
        {
            Find(LogicalDirection.Backward);
        }

        /// <summary>
        /// Enabled only while there is text to search for.
        /// </summary>
        private void CanFind(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !String.IsNullOrEmpty(FindProperties.FindText);
        }

        /// <summary>
        /// Replaces the current match through the region command, then searches forward.
        /// </summary>
        private void HandleReplaceAndFindNext(object sender, ExecutedRoutedEventArgs e)
        {
            RegionCommands.Replace.Execute(e.Parameter, ActiveDocument as IInputElement);
            HandleFindNext(sender, e);
        }

        /// <summary>
        /// Replace-and-find is enabled exactly when the replace command can run on the active
        /// document.
        /// </summary>
        private static void CanReplaceAndFindNext(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RegionCommands.Replace.CanExecute(e.Parameter, ((SpiritMainWindow)sender).ActiveDocument as IInputElement);
        }

        /// <summary>
        /// Searches the active document and wraps around: a first failed search marks the direction
        /// as searched from start or end, and the next search in that direction restarts from the
        /// document edge; a failure there sets NotFound.
        /// </summary>
        private void Find(LogicalDirection direction)
        {
            var currentStatus = FindProperties.Status;
            // Reset before searching, so a successful search leaves the status Initial.
            FindProperties.Status = FindStatus.Initial;

            if (!String.IsNullOrEmpty(FindProperties.FindText))
            {
                // Searching continues from the current position unless the previous search in this
                // direction already failed, e.g. after a failed forward search, the next forward
                // search starts at the beginning.
                bool startRight = (direction == LogicalDirection.Forward &&
                                    currentStatus != FindStatus.SearchedForwardFromStart) ||
                                    ((direction == LogicalDirection.Backward) &&
                                    currentStatus != FindStatus.SearchedBackwardFromEnd);

                if (!ActiveDocument.Find(FindProperties.FindText, direction, startRight, FindProperties.Options))
                {
                    // A failure from the current position records the direction; a failure from
                    // the edge means no match exists.
                    FindProperties.Status = (startRight) ?
                        ((direction == LogicalDirection.Forward) ? FindStatus.SearchedForwardFromStart : FindStatus.SearchedBackwardFromEnd)
                        : FindStatus.NotFound;
                }
            }
        }

        /// <summary>
        /// Moves focus to the find text box of the window hosting the active document.
        /// </summary>
        private void HandleGoToFind(object sender, ExecutedRoutedEventArgs e)
        {
            var spiritMainWindow = WpfUtils.TryFindVisualAncestor<SpiritMainWindow>(ActiveDocument as DependencyObject);

            if(spiritMainWindow != null)
            {
                spiritMainWindow.FindBar.FindTextBox.Focus();
            }
        }

        /// <summary>
        /// Header or footer activation changes the searchable area, so the find state is reset.
        /// </summary>
        private void WorksheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsHeaderActive" ||
                e.PropertyName == "IsFooterActive")
            {
                FindProperties.Status = FindStatus.Initial;
            }
        }

        /// <summary>
        /// Selects the new document's tab, switches the undo buffer, resets find state and moves
        /// the header/footer subscription from the old worksheet to the new one.
        /// </summary>
        private void OnActiveDocumentChanged(DependencyPropertyChangedEventArgs args)
        {
            var newValue = args.NewValue as IEngineeringDocument;

            // update system-y stuff
            if(newValue != null)
            {
                // The tab must exist; NewDocument adds it before activation for this reason.
                var tab = GetTabForDocument(newValue);
                DebugTools.DevAssert(tab != null);
                MainDockWindowGroup.SelectedItem = tab;
                // switch the command buffers (undo & redo), this is a singleton commandbuffer, so it's seamless across docs.
                CommandBuffer.SwitchBuffer(newValue);
            }

            // Hook into the worksheet to see when the IsHeaderActive and IsFooterActive properties have changed.
            // This allows us to properly update the Find state in FindPrevNextHelper.
            FindProperties.Status = FindStatus.Initial;
            // Only EngineeringDocument exposes a Worksheet, so other document types are skipped.
            var oldWorksheet = args.OldValue as EngineeringDocument;
            if (oldWorksheet != null)
            {
                oldWorksheet.Worksheet.PropertyChanged -= WorksheetPropertyChanged;
            }
            var newWorksheet = args.NewValue as EngineeringDocument;
            if (newWorksheet != null)
            {
                newWorksheet.Worksheet.PropertyChanged += WorksheetPropertyChanged;
            }

        }

        /// <summary>
        /// Static change callback of ActiveDocumentProperty, forwarding to the instance method.
        /// </summary>
        private static void OnActiveDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var appWindow = d as SpiritMainWindow;
            DebugTools.DevAssert(appWindow != null);
            appWindow.OnActiveDocumentChanged(e);            
        }

        /// <summary>
        /// Accepts a string or a ResourceString parameter and returns its text; other parameters
        /// give null, asserting that they were null or an IButtonCommandParameter.
        /// </summary>
        private static String GetStringParameter(ExecutedRoutedEventArgs args)
        {
            String result = null;
            if (args != null)
            {
                result = args.Parameter as String;
                if (result == null)
                {
                    var resourceString = args.Parameter as ResourceString;
                    if(resourceString != null)
                    {
                        result = resourceString.Value;
                    }
                }
            }
            if (result == null)
            {
                // Callers such as DisplayHyperlink treat null as no text given.
                DebugTools.DevAssert(args != null && (args.Parameter == null || args.Parameter is IButtonCommandParameter));
            }
            return result;
        }

        /// <remarks>The intent is to reset focus in the Prime app when the keyboard focus is in the ribbon but
        /// is moved to another application. Since Ribbon is top UI, without this code any  "alt" key presses will
        /// disappear into the ribbon.
        /// </remarks>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            // Clearing keyboard focus only when it lies inside the ribbon leaves focus elsewhere
            // in the window untouched.
            if (IsKeyboardFocusWithin && RibbonControl.IsKeyboardFocusWithin)
            {
                try
                {
                    Keyboard.Focus(null);
                }
                catch (Exception)
                {
                    DebugTools.FailAssertion();
                }
            }
        }

        /// <summary>
        /// Shows the print dialog with the document's page range, orientation and paper size, then
        /// prints if confirmed; any failure is only asserted.
        /// </summary>
        private void HandlePrintDocument(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var doc = ActiveEngineeringDoc;

                // A running print job first needs the print-in-progress decision.
                if (doc.IsPrinting && !AskCancelPrintInProgressDialog())
                {
                    return;
                }

                // Page ranges are allowed from 1 to the page count.
                var printDlg = new Valbeza.Wpf.Printing.PrintDialog()
                {
                    UserPageRangeEnabled = true,
                    MaxPage = (UInt32)doc.PageCount,
                    MinPage = UInt32.MinValue + 1
                };

                // The dialog starts with the worksheet's page layout instead of the printer
                // defaults.
                SetPrintDialogPageLayoutOptionsFromDocument(doc, printDlg);


                var showDialogResult = printDlg.ShowDialog();
                // Printing happens only for a true result; false or null means the dialog was
                // dismissed.
                if (showDialogResult.GetValueOrDefault() && showDialogResult == true /*shut up*/)
                {
                    doc.PrintDocument(printDlg);
                }
            }
            catch (Exception ex)
            {
                DebugTools.DevAssert(false, ex.Message);
            }
        }

        /// <summary>
        /// Copies the worksheet's orientation and paper size into the print ticket; a null document
        /// leaves the ticket unchanged.
        /// </summary>
        private void SetPrintDialogPageLayoutOptionsFromDocument(EngineeringDocument doc, Valbeza.Wpf.Printing.PrintDialog printDlg)
        {
            if(doc == null)
            {
                return;
            }

            printDlg.PrintTicket.PageOrientation =
                GetSystemPrintingPageOrientationEquvalent(doc.Worksheet.PageLayout.PageOrientation);

            printDlg.PrintTicket.PageMediaSize =
                new PageMediaSize(GetSystemPrintingPageMediaSizeNameEquvalent(doc.Worksheet.PageLayout.PageSize));            
        }

        /// <summary>
        /// Maps worksheet orientations to printing orientations; anything unmapped becomes
        /// Portrait.
        /// </summary>
        private readonly IDictionary<PageOrientation, System.Printing.PageOrientation> _pageOrientationTranslation
            = new Dictionary<PageOrientation, System.Printing.PageOrientation>
            {
                {PageOrientation.Landscape, System.Printing.PageOrientation.Landscape}, 
                {PageOrientation.Portrait, System.Printing.PageOrientation.Portrait}
            };

        /// <summary>
        /// Portrait is the fallback for values missing from the map.
        /// </summary>
        private System.Printing.PageOrientation GetSystemPrintingPageOrientationEquvalent(PageOrientation pageOrientation)
        {
            return _pageOrientationTranslation.ContainsKey(pageOrientation) 
                        ? _pageOrientationTranslation[pageOrientation]
                        : System.Printing.PageOrientation.Portrait;
        }

        /// <summary>
        /// Maps worksheet page sizes to printing media names; for example Ledger becomes
        /// NorthAmerica11x17, and sizes not listed fall back to Letter.
        /// </summary>
        private readonly IDictionary<PageSize, PageMediaSizeName> _pageSizeTranslation = new Dictionary<PageSize, PageMediaSizeName>
            {
                {PageSize.A3, PageMediaSizeName.ISOA3},
                {PageSize.A4, PageMediaSizeName.ISOA4},
                {PageSize.A5, PageMediaSizeName.ISOA5},
                {PageSize.Letter, PageMediaSizeName.NorthAmericaLetter},
                {PageSize.Legal, PageMediaSizeName.NorthAmericaLegal},
                {PageSize.Ledger, PageMediaSizeName.NorthAmerica11x17}
            };

        /// <summary>
        /// Letter is the fallback for sizes missing from the map.
        /// </summary>
        private PageMediaSizeName GetSystemPrintingPageMediaSizeNameEquvalent(PageSize pageSize)
        {
            return _pageSizeTranslation.ContainsKey(pageSize)
                        ? _pageSizeTranslation[pageSize]
                        : PageMediaSizeName.NorthAmericaLetter;
        }

        /// <summary>
        /// Engine version of the active document, or an empty string when none is active.
        /// </summary>
        public String GetEngineVersion()
        {
            if (ActiveDocument != null)
            {
                return ActiveDocument.GetEngineVersion();
            }
            return String.Empty;
        }

        /// <summary>
        /// Marks the active document as active while this window is activated; PrimeDeactivated
        /// clears the mark.
        /// </summary>
        private void PrimeActivated(object sender, EventArgs e)
        {
            if (ActiveEngineeringDoc != null)
                DocumentAttachedProperties.SetDocumentIsActive(ActiveEngineeringDoc, true);
        }

        /// <summary>
        /// Counterpart of PrimeActivated for deactivation.
        /// </summary>
        private void PrimeDeactivated(object sender, EventArgs e)
        {
            if (ActiveEngineeringDoc != null)
                DocumentAttachedProperties.SetDocumentIsActive(ActiveEngineeringDoc, false);
        }

        /// <summary>
        /// The install directory is the folder of the executing assembly; the built-in templates,
        /// converter and quality agent paths are built on it.
        /// </summary>
        private String GetMathcadPrimeInstallDirectoryLocalPath()
        {
            return FileUtils.GetAssemblyFolder(Assembly.GetExecutingAssembly());
        }
    }
}
