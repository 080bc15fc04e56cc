/*
 * Exposes the Prime application to automation clients as a COM object: window visibility and
 * activation, opening, creating and closing worksheets, quitting and reading the version. Most
 * public members wrap their work in a delegate and run it through
 * MathcadPrimeComServerManager.Instance.InvokeDelegate at normal dispatcher priority. They swallow
 * exceptions and report failure as null, false or 1. Events from the Prime application and window
 * reach private On* handlers, which are attached once a client calls InitializeEvents or
 * InitializeEvents2, and leave through Fire* methods to two client sinks. The first sink receives
 * every event it supports; the second receives only events whose ids are in the subscription list.
 * ReleaseComEvents releases both sinks, detaches the handlers and clears that list.
 */
namespace Spirit
{
    using Valbeza;
    using Valbeza.Controls;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Core.IORegions;
    using Valbeza.Controls.IO;
    using Valbeza.Controls.Worksheet;
    using Valbeza.MathcadPrime.Automation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Threading;

    #region Definition of IMathcadPrimeApplication, IMathcadPrimeApplication2 and IMathcadPrimeApplication3

    /// <summary>
    /// CMathcadPrimeApplication provides implementation of the COM object which represents the main Prime object.
    /// </summary>
    public class CMathcadPrimeApplication : IReleasableRealSubject, IMathcadPrimeApplication, IMathcadPrimeApplication2, IMathcadPrimeApplication3
    {
        #region IMathcadPrimeApplication2 Properties

        /// <summary>
        /// Cache for the Worksheets property, created on first successful read and then reused for
        /// the life of this object.
        /// </summary>
        private IMathcadPrimeWorksheets _worksheets;

        /// <summary>
        /// True once a first-generation sink has been stored; every first-generation Fire method
        /// checks it before calling the sink, so events are dropped until InitializeEvents
        /// succeeds.
        /// </summary>
        private bool IsEventsInitialized
        {
            get { return (null != _events); }
        }

        /// <summary>
        /// Set to true or false only inside the subscribe and unsubscribe delegates, after the last
        /// handler is attached or detached, so it tells whether the handlers are currently on the
        /// Prime objects.
        /// </summary>
        private bool _isSubscribedApplicationEvents;

        /// <summary>
        /// Shared by InitializeEvents and InitializeEvents2, so both sinks are fed from one set of
        /// handlers. The early return keeps a second initialize call from adding every handler
        /// again, which would make each event reach the sinks twice.
        /// </summary>
        private void SubscribesApplicationEvents()
        {
            if (_isSubscribedApplicationEvents)
            {
                return;
            }
            // The flag assignment comes after every += so it is reached only if all nine
            // attachments succeed; any exception is swallowed and the flag keeps its old value.
            Delegate0 subscriber = () =>
                {
                    try
                    {
                        MathcadPrimeComServerManager.Instance.PrimeApp.Exit += OnMathcadPrimeExit;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved += OnDocumentSaved;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected += OnDocumentIOSelected;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed += OnDocumentClosed;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified += OnDocumentModified;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed += OnDocumentRenamed;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave += OnDocumentInputsOutputsStatesGeneratedWhenSave;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave += OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs += OnRequestToUpdateInputs;
                        _isSubscribedApplicationEvents = true;
                    }
                    catch
                    {
                    }
                };
            // The attachments run inside the delegate handed to the manager rather than directly
            // on the calling thread, like every other access to the Prime window in this class.
            MathcadPrimeComServerManager.Instance.InvokeDelegate(subscriber, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Mirror of SubscribesApplicationEvents, called from ReleaseComEvents; it returns at once
        /// when the handlers were never attached.
        /// </summary>
        private void UnsubscribesApplicationEvents()
        {
            if (!_isSubscribedApplicationEvents)
            {
                return;
            }
            Delegate0 unsubscriber = () =>
                {
                    try
                    {
                        MathcadPrimeComServerManager.Instance.PrimeApp.Exit -= OnMathcadPrimeExit;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentSaved -= OnDocumentSaved;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsSelected -= OnDocumentIOSelected;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentClosed -= OnDocumentClosed;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentModified -= OnDocumentModified;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentRenamed -= OnDocumentRenamed;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratedWhenSave -= OnDocumentInputsOutputsStatesGeneratedWhenSave;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.DocumentInputsOutputsStatesGeneratingBeforeSave -= OnDocumentInputsOutputsStatesGeneratingBeforeSave;
                        MathcadPrimeComServerManager.Instance.PrimeWindow.RequestToUpdateInputs -= OnRequestToUpdateInputs;
                        // Clearing the flag lets a later InitializeEvents or InitializeEvents2
                        // call attach the handlers again after a release.
                        _isSubscribedApplicationEvents = false;
                    }
                    catch
                    {
                    }
                };
            MathcadPrimeComServerManager.Instance.InvokeDelegate(unsubscriber, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Application exit goes to both sinks, the first-generation sink before the second; each
        /// Fire method checks its own sink, so either may be absent.
        /// </summary>
        private void OnMathcadPrimeExit(object sender, ExitEventArgs e)
        {
            FireOnExitEvent();
            FireOnExitEvent2();
        }

        /// <summary>
        /// A null document is dropped before either sink is called; otherwise both receive the
        /// document's FilePath, which may be null for a document with no file.
        /// </summary>
        private void OnDocumentSaved(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument)
        {
            if (null == engineeringDocument)
            {
                return;
            }
            FireOnWorksheetSavedEvent(engineeringDocument.FilePath);
            FireOnWorksheetSavedEvent2(engineeringDocument.FilePath);
        }

        /// <summary>
        /// The first-generation sink gets only the two name lists, while the second also gets the
        /// document path and name; only the second path drops a null document.
        /// </summary>
        private void OnDocumentIOSelected(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
            FireOnWorksheetInputsOutputsSelectedEvent(inputsList, outputsList);
            FireOnWorksheetInputsOutputsSelectedEvent2(engineeringDocument, inputsList, outputsList);
        }

        /// <summary>
        /// Closing, modifying, renaming, state generation and input update requests have no
        /// first-generation callback; these handlers forward only to the second-generation sink,
        /// subject to its subscription list.
        /// </summary>
        private void OnDocumentClosed(string documentFullName, string documentName)
        {
            FireOnWorksheetClosedEvent2(documentFullName, documentName);
        }

        private void OnDocumentModified(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument)
        {
            FireOnWorksheetModifiedEvent2(engineeringDocument);
        }

        private void OnDocumentRenamed(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            FireOnWorksheetRenamedEvent2(previousFullName, currentFullName, previousDocName, currentDocName);
        }

        /// <summary>
        /// Raised after save has produced input and output states; the operation is always reported
        /// as Save because only the save path raises this event here.
        /// </summary>
        private void OnDocumentInputsOutputsStatesGeneratedWhenSave(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratedEvent2(
                engineeringDocument,
                WorksheetOperations.Save,
                inputsOutputsStates,
                conflicts
                );
        }

        /// <summary>
        /// Counterpart of the handler above, raised while states are being generated before the
        /// save; it is forwarded through the OnStatesGenerating subscription rather than
        /// OnStatesGenerated.
        /// </summary>
        private void OnDocumentInputsOutputsStatesGeneratingBeforeSave(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, IInputOutputItemsStates inputsOutputsStates, IInputOutputItemsConflicts conflicts)
        {
            FireOnWorksheetStatesGeneratingEvent2(
                engineeringDocument,
                WorksheetOperations.Save,
                inputsOutputsStates,
                conflicts
                );
        }

        /// <summary>
        /// The setter is passed on so a client can write new input values back into the document;
        /// it is wrapped before reaching the sink.
        /// </summary>
        private void OnRequestToUpdateInputs(Valbeza.Controls.Core.IEngineeringDocument engineeringDocument, IValuesSetter setter)
        {
            FireOnRequestToUpdateInputsEvent2(engineeringDocument, setter);
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public CMathcadPrimeApplication()
        {
            // The public constructor always disables UI interaction; both constructors create the
            // subscription list.
            _subscribedEvents2 = new List<MathcadPrimeEvents>();
            _isUiInteractiveModeDisabled = true;
        }

        /// <summary>
        /// Lets a caller choose whether UI interaction stays enabled; the flag is later passed to
        /// each CMathcadPrimeWorksheet and to the message box manager calls in DoOpen.
        /// </summary>
        internal CMathcadPrimeApplication(bool isUiInteractiveModeDisabled)
        {
            _subscribedEvents2 = new List<MathcadPrimeEvents>();
            _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
        }

        /// <summary>
        /// ReleaseComEvents
        /// </summary>
        public void ReleaseComEvents()
        {
            // Each sink is released in its own try block so a failure on the first does not skip
            // the second. FinalReleaseComObject is called only when the sink is a COM wrapper; a
            // managed sink object is simply dropped.
            try
            {
                if (IsEventsInitialized)
                {
                    if (Marshal.IsComObject(_events))
                    {
                        Marshal.FinalReleaseComObject(_events);
                    }
                    _events = null;
                }
            }
            catch
            {
            }
            try
            {
                if (IsEventsInitialized2)
                {
                    if (Marshal.IsComObject(_events2))
                    {
                        Marshal.FinalReleaseComObject(_events2);
                    }
                    _events2 = null;
                }
            }
            catch
            {
            }
            // The handlers are detached after both sinks are nulled, so any event arriving in
            // between finds no sink and is ignored. Clearing the list means a later
            // InitializeEvents2 without subscribeAll starts with no events forwarded.
            UnsubscribesApplicationEvents();
            if (_subscribedEvents2 != null)
            {
                _subscribedEvents2.Clear();
            }
        }

        /// <summary>
        /// Visible property (getter)
        /// </summary>
        public bool Visible
        {
            // DoGetVisible runs through the manager and its boxed result is cast back to bool; any
            // failure, including a null result that cannot be cast, makes the getter return false.
            get 
            {
                try
                {
                    DelegateFunction0<bool> getVisibleFunction = DoGetVisible;
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(getVisibleFunction, DispatcherPriority.Normal);
                }
                catch
                {
                }
                return false;
            }
            set 
            {
                try
                {
                    Delegate0 setVisibleFunction = () => DoSetVisible(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setVisibleFunction, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads the Prime window's IsVisible; an exception while reading is reported as not
        /// visible.
        /// </summary>
        private bool DoGetVisible()
        {
            try
            {
                return MathcadPrimeComServerManager.Instance.PrimeWindow.IsVisible;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// True shows the Prime window and false hides it; errors are swallowed, so the setter
        /// gives no sign of failure.
        /// </summary>
        private void DoSetVisible(bool visibleMode)
        {
            try
            {
                if (visibleMode)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Show();
                }
                else
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Hide();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Activate
        /// </summary>
        public void Activate()
        {
            try
            {
                Delegate0 activateFunction = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(activateFunction, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs through the manager from Activate; every window step is inside one try block, so a
        /// failure part way stops the remaining steps silently.
        /// </summary>
        private void DoActivate()
        {
            try
            {
                // Restore if minimized
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState == WindowState.Minimized)
                {
                    MathcadPrimeComServerManager.Instance.PrimeWindow.WindowState = WindowState.Normal;
                }
                // Activate the window
                MathcadPrimeComServerManager.Instance.PrimeWindow.Activate();

                // Switching TopMost property on and off in order to bring window to being on top
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost == false)
                {
                    // Only done when the window is not already topmost, so a window that is
                    // topmost by its own setting is left unchanged instead of being switched off.
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = true;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.Topmost = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Quit
        /// </summary>
        /// <param name="saveOptionArg">Save option which is ignored, PMC always prompts user when required to save documents</param>
        public void Quit(SaveOption saveOptionArg)
        {
            try
            {
                // Quit mathcadPrime if:
                // - all documents are closed
                // - or the opened documents are new and not modified
                Delegate0 closeFunction = DoTryToCloseMathcadPrime;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(closeFunction, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the window only when no open document has a file path and none is dirty. For
        /// example, one untouched new document gives Any false and the window closes; one saved
        /// file keeps it open; an empty list also closes it.
        /// </summary>
        private void DoTryToCloseMathcadPrime()
        {
            if (!MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Any(engineeringDocument => !string.IsNullOrEmpty(engineeringDocument.FilePath) || engineeringDocument.IsDirty))
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.Close();
            }
        }

        /// <summary>
        /// ActiveWorksheet property (getter)
        /// </summary>
        public IMathcadPrimeWorksheet ActiveWorksheet
        {
            // Each read builds a new wrapper through DoGetActiveWorksheet; the as cast yields null
            // when the invoked delegate returns nothing, so callers must check for null.
            get 
            {
                try
                {
                    var getActiveWorksheetFunction = new DelegateFunction0<IMathcadPrimeWorksheet>(DoGetActiveWorksheet);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getActiveWorksheetFunction, DispatcherPriority.Normal) as IMathcadPrimeWorksheet;
                }
                catch
                {
                }
                return null;
            }
        }

        private IMathcadPrimeWorksheet DoGetActiveWorksheet()
        {
            try
            {
                IEngineeringDocument engineeringDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
                if (null != engineeringDocument)
                {
                    // A new wrapper is built on every call, so two reads of ActiveWorksheet give
                    // distinct objects over the same document.
                    return new CMathcadPrimeWorksheet(engineeringDocument, _isUiInteractiveModeDisabled);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Open mehtod
        /// </summary>
        /// <param name="documentPathArg">Path of the worksheet document</param>
        /// <returns></returns>
        public IMathcadPrimeWorksheet Open(string documentPathArg)
        {
            // Passes null read-only options, so DoOpen uses the plain new or open command; OpenEx
            // is the variant that supplies options.
            try
            {
                var openFunction = new DelegateFunction0<IMathcadPrimeWorksheet>(() => DoOpen(documentPathArg, null));
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(openFunction, DispatcherPriority.Normal) as IMathcadPrimeWorksheet;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Opens or creates a document, then finds it in the open list and wraps it. An empty path
        /// creates a new document, and the lookup for an empty name matches a document whose
        /// FilePath is null; a non-empty path opens that file and looks it up by path.
        /// </summary>
        private IMathcadPrimeWorksheet DoOpen(string documentPath,IMathcadPrimeWorksheetReadonlyOptions readonlyOptions)
        {
            try
            {
                // Paired with EnableMessageBoxManager in the finally block, so the manager is
                // restored even when a command or lookup throws.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);
                // An options object that does not implement IConvertableToDocumentReadonlyOptions
                // makes this cast throw; the catch turns that into a null result without running
                // any command.
                DocumentReadonlyOptions docReadonlyOptions = readonlyOptions == null ? null : ((IConvertableToDocumentReadonlyOptions)readonlyOptions).ConvertToDocumentReadonlyOptions();
                if (string.IsNullOrEmpty(documentPath))
                {
                    if (docReadonlyOptions == null)
                    {
                        AppCommands.NewEngineeringDocument.Execute(true, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        AppCommands.NewEngineeringDocument.Execute(docReadonlyOptions, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }
                else
                {
                    if (docReadonlyOptions == null)
                    {
                        AppCommands.OpenEngineeringDocument.Execute(documentPath, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                    else
                    {
                        AppCommands.OpenEngineeringDocument.Execute(new OpenEngineeringDocumentParameter
                                                                        {
                                                                            ReadonlyOptions = docReadonlyOptions,
                                                                            FilePath = documentPath
                                                                        }, MathcadPrimeComServerManager.Instance.PrimeWindow);
                    }
                }
                // The lookup runs right after Execute, so it finds the document only if the
                // command has already added it to OpenDocumentsList when Execute returns.
                IEngineeringDocument openedDocument = GetOpenedDocument(documentPath);
                if (openedDocument == null)
                {
                    // last try to find document by resolved name
                    string resolvedFileName = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(documentPath);
                    // Addons may map the requested path to another file name; the second lookup
                    // runs only when that name is non-empty and differs from the request ignoring
                    // case, which avoids repeating the failed search.
                    if (!string.IsNullOrEmpty(resolvedFileName) && !resolvedFileName.Equals(documentPath, StringComparison.OrdinalIgnoreCase))
                    {
                        openedDocument = GetOpenedDocument(resolvedFileName);
                    }
                }
                if (null != openedDocument)
                {
                    return new CMathcadPrimeWorksheet(openedDocument,_isUiInteractiveModeDisabled);
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on success, failure and early return alike, using the same flag that was
                // passed when the manager was disabled.
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }
            return null;
        }

        /// <summary>
        /// Scans the open list from the end, so among several matches the last-listed one is
        /// returned. A null or empty name matches a document with a null FilePath; any other name
        /// matches a path ignoring case. For example, with list [A.mcdx, new, new] and an empty
        /// name, index 2 is returned; null means no match.
        /// </summary>
        private IEngineeringDocument GetOpenedDocument(string documentFullName)
        {
            IEngineeringDocument result = null;
            IList<IEngineeringDocument> openDocumentsList = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;

            for (int nDocuments = openDocumentsList.Count - 1; nDocuments > -1; nDocuments--)
            {
                IEngineeringDocument engineeringDocument = openDocumentsList[nDocuments];
                if ((string.IsNullOrEmpty(documentFullName) && engineeringDocument.FilePath == null) ||
                    (null != engineeringDocument.FilePath &&
                     engineeringDocument.FilePath.Equals(documentFullName, StringComparison.OrdinalIgnoreCase)))
                {
                    result = engineeringDocument;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Events property 
        /// </summary>
        private IMathcadPrimeEvents _events;
        /// <summary>
        /// Initialize Events use IMathcadPrimeApplication
        /// </summary>
        /// <param name="eventsArg">MathcadPrimeEvent object</param>
        /// <returns>Zero if successful, non-zero if not</returns>
        public int InitializeEvents(IMathcadPrimeEvents eventsArg)
        {
            // Attaches the application handlers before storing the sink and returns 0 only for a
            // non-null sink. A null sink returns 1, but the handlers stay attached and the
            // first-generation sink is cleared.
            try
            {
                SubscribesApplicationEvents();
                _events = eventsArg;
                if (IsEventsInitialized)
                {
                    return 0;
                }
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// Both lists are wrapped in automation objects before the call; exceptions from the client
        /// sink are swallowed so a failing client cannot disturb the Prime event that raised it.
        /// </summary>
        void FireOnWorksheetInputsOutputsSelectedEvent(List<string> inputsList, List<string> outputsList)
        {
            try
            {
                if (IsEventsInitialized)
                {
                    IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
                    IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));
                    _events.OnSelect(inputs, outputs);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards the saved file path to the first-generation sink; nothing is sent when no sink
        /// is stored.
        /// </summary>
        void FireOnWorksheetSavedEvent(string documentName)
        {
            try
            {
                if (IsEventsInitialized)
                {
                    _events.OnSave(documentName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Notifies the first-generation sink of application exit, with the same sink check and
        /// swallowed errors as the other first-generation Fire methods.
        /// </summary>
        void FireOnExitEvent()
        {
            try
            {
                if (IsEventsInitialized)
                {
                    _events.OnExit();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Worksheets property 
        /// </summary>
        public IMathcadPrimeWorksheets Worksheets
        {
            get
            {
                try
                {
                    // Lazy creation: the first successful read builds the collection with this
                    // object's UI flag and caches it; if construction throws, null is returned and
                    // the next read tries again.
                    return _worksheets ?? (_worksheets = new CMathcadPrimeWorksheets(_isUiInteractiveModeDisabled));
                }
                catch
                {
                }
                return null;
            }
        }

        #endregion

        #region  IMathcadArchonApplication2 Members

        /// <summary>
        /// CloseAll method
        /// </summary>
        /// <param name="saveOptionArg">Save option passed on to the closing of each worksheet</param>
        public void CloseAll(SaveOption saveOptionArg)
        {
            // The save option is captured in the delegate and handed to each worksheet's Close by
            // DoCloseAll.
            try
            {
                Delegate0 closeAllDelegate = () => DoCloseAll(saveOptionArg);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(closeAllDelegate, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes documents one at a time through the active document, relying on each close making
        /// another document active. The loop runs at most as many times as documents were open at
        /// the start, for example three passes for three documents, and does nothing in a pass when
        /// no document is active.
        /// </summary>
        private void DoCloseAll(SaveOption saveOption)
        {
            try
            {
                if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
                {
                    int initialCount = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Count;
                    for (int index = initialCount; index > 0; index--)
                    {
                        IEngineeringDocument doc = MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument;
                        if (doc != null)
                        {
                            IMathcadPrimeWorksheet2 mcdWorksheet = new CMathcadPrimeWorksheet(doc, _isUiInteractiveModeDisabled);
                            mcdWorksheet.Close(saveOption);

                            // stop loop if user cancels closing file during process
                            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.Contains(doc))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// GetVersion method
        /// </summary>
        public string GetVersion()
        {
            // Returns the version recorded for the worksheet XML format as a string, or null if
            // reading it throws.
            try
            {
                return Valbeza.Xml.XmlWorksheetData.CurrentAppVersion.ToString();
            }
            catch
            {
            }
            return null;
        }

        #endregion

        #region  IMathcadArchonApplication2 Events
        /// <summary>
        /// Events2 property
        /// </summary>
        private IMathcadPrimeEvents2 _events2;
        /// <summary>
        /// Ids of second-generation events the client wants; each Fire*2 method forwards only when
        /// its id is here. Contains checks before Add keep each id at most once, and
        /// ReleaseComEvents clears it.
        /// </summary>
        private readonly ICollection<MathcadPrimeEvents> _subscribedEvents2;
        /// <summary>
        /// Fixed at construction and passed to every worksheet wrapper and to the message box
        /// manager calls in DoOpen.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// True once a second-generation sink is stored; SubscribeEvent and UnsubscribeEvent also
        /// require it before changing the subscription list.
        /// </summary>
        private bool IsEventsInitialized2
        {
            get
            {
                return (null != _events2);
            }
        }

        /// <summary>
        /// InitializeEvents2 method
        /// </summary>
        /// <param name="eventsArg">Events2 object implementation </param>
        /// <param name="subscribeAllArg">Subscribes to all events</param>
        /// <returns>Zero if successful, non-zero if not</returns>
        public int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg)
        {
            // Like InitializeEvents, attaches the handlers first and returns 0 only for a non-null
            // sink. With subscribeAllArg every MathcadPrimeEvents value is added; without it the
            // list is left as is, so on a new object no event is forwarded until SubscribeEvent is
            // called.
            try
            {
                SubscribesApplicationEvents();
                _events2 = eventsArg;
                if (IsEventsInitialized2)
                {
                    if (subscribeAllArg)
                    {
                        foreach (MathcadPrimeEvents eventId in Enum.GetValues(typeof(MathcadPrimeEvents)))
                        {
                            if (!_subscribedEvents2.Contains(eventId))
                            {
                                _subscribedEvents2.Add(eventId);
                            }
                        }
                    }
                    return 0;
                }
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// SubscribeEvent method
        /// </summary>
        /// <param name="primeEventArg">The MathcadPrimeEvent identifier used by the SubscribeEvent method to subscribe to the event</param>
        /// <returns>Zero if successful, non-zero if not.</returns>
        public int SubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                // Fails with 1 before InitializeEvents2 has stored a sink, and for a value not
                // defined in MathcadPrimeEvents, such as an integer cast to the enum; an id
                // already present still returns 0.
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (!_subscribedEvents2.Contains(primeEventArg))
                    {
                        _subscribedEvents2.Add(primeEventArg);
                    }
                    return 0;
                }
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// UnsubscribeEvent method
        /// </summary>
        /// <param name="primeEventArg">The MathcadPrimeEvent identifier used by the UnsubscribeEvent method to unsubscribe to the event</param>
        /// <returns>Zero if successful, non-zero if not.</returns>
        public int UnsubscribeEvent(MathcadPrimeEvents primeEventArg)
        {
            try
            {
                // Same checks as SubscribeEvent; removing an id that is not in the list still
                // counts as success and returns 0.
                if (IsEventsInitialized2 && Enum.IsDefined(typeof(MathcadPrimeEvents), primeEventArg))
                {
                    if (_subscribedEvents2.Contains(primeEventArg))
                    {
                        _subscribedEvents2.Remove(primeEventArg);
                    }
                    return 0;
                }
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// Each second-generation Fire method checks both the sink and its own event id, so a
        /// client receives only the events it subscribed to; exceptions from the client are
        /// swallowed.
        /// </summary>
        void FireOnWorksheetSavedEvent2(string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnSave))
                {
                    _events2.OnWorksheetSaved(documentName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Receives the full path and the name from the Prime close event directly, since the
        /// document object is not passed for a close.
        /// </summary>
        void FireOnWorksheetClosedEvent2(string documentPath, string documentName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnClose))
                {
                    _events2.OnWorksheetClosed(documentPath, documentName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null document returns before the sink check. The dirty flag lets the client see
        /// whether the change left unsaved edits.
        /// </summary>
        void FireOnWorksheetModifiedEvent2(IEngineeringDocument engineeringDocument)
        {
            try
            {
                if (null == engineeringDocument)
                {
                    return;
                }

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnChange))
                {
                    _events2.OnWorksheetModified(engineeringDocument.FilePath, engineeringDocument.DocumentName, engineeringDocument.IsDirty);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes both the previous and current full path and name, so a client can update anything
        /// it keyed on the old path.
        /// </summary>
        void FireOnWorksheetRenamedEvent2(string previousFullName, string currentFullName, string previousDocName, string currentDocName)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnRename))
                {
                    _events2.OnWorksheetRenamed(previousFullName, currentFullName, previousDocName, currentDocName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads path and name from the document without a null check, so a null document throws
        /// inside the try and no callback is made. States and conflicts are wrapped in two layers
        /// of automation objects before the call.
        /// </summary>
        void FireOnWorksheetStatesGeneratedEvent2(
            IEngineeringDocument engineeringDocument, 
            WorksheetOperations operation, 
            IInputOutputItemsStates inputsOutputsStates, 
            IInputOutputItemsConflicts conflicts)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnStatesGenerated))
                {
                    _events2.OnWorksheetStatesGenerated(
                        engineeringDocument.FilePath,
                        engineeringDocument.DocumentName, 
                        operation, 
                        new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)), 
                        new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts))
                        );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same wrapping as the states-generated method, but gated by the OnStatesGenerating id, so
        /// a client may subscribe to either save phase alone.
        /// </summary>
        void FireOnWorksheetStatesGeneratingEvent2(       
            IEngineeringDocument engineeringDocument,
            WorksheetOperations operation, 
            IInputOutputItemsStates inputsOutputsStates, 
            IInputOutputItemsConflicts conflicts)
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnStatesGenerating))
                {
                    _events2.OnWorksheetStatesGenerating(
                        engineeringDocument.FilePath,
                        engineeringDocument.DocumentName,
                        operation,
                        new InputsOutputsStates(new AutomationSpiritInputsOutputsStates(inputsOutputsStates)),
                        new InputsOutputsConflicts(new AutomationSpiritInputsOutputsConflicts(conflicts))
                        );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The setter is wrapped in AutomationSpiritValuesSetter and ValuesSetter, through which
        /// the client can write input values back.
        /// </summary>
        void FireOnRequestToUpdateInputsEvent2(
            IEngineeringDocument engineeringDocument, 
            IValuesSetter setter
            )
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnRequestToUpdateInputs))
                {
                    _events2.OnWorksheetRequestToUpdateInputs(
                        engineeringDocument.FilePath,
                        engineeringDocument.DocumentName,
                        new ValuesSetter(new AutomationSpiritValuesSetter(setter))
                        );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the first-generation version, a null document stops here, so only the
        /// first-generation sink learns of a selection without a document.
        /// </summary>
        void FireOnWorksheetInputsOutputsSelectedEvent2(IEngineeringDocument engineeringDocument, List<string> inputsList, List<string> outputsList)
        {
            try
            {
                if (null == engineeringDocument)
                {
                    return;
                }

                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnSelect))
                {
                    IMathcadPrimeInputs inputs = new Inputs(new AutomationSpiritInputs(inputsList));
                    IMathcadPrimeOutputs outputs = new Outputs(new AutomationSpiritOutputs(outputsList));
                    _events2.OnWorksheetInputsOutputsSelected(engineeringDocument.FilePath, engineeringDocument.DocumentName, inputs, outputs);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fires only when the client subscribed to OnExit; called after the first-generation exit
        /// callback.
        /// </summary>
        void FireOnExitEvent2()
        {
            try
            {
                if (IsEventsInitialized2 && _subscribedEvents2.Contains(MathcadPrimeEvents.OnExit))
                {
                    _events2.OnExit();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region  IMathcadArchonApplication3 Members

        /// <summary>
        /// CreateWorksheetReadonlyOptions method
        /// </summary>
        public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
        {
            // Returns a fresh options object for a client to fill in and pass to OpenEx, where
            // DoOpen converts it through IConvertableToDocumentReadonlyOptions.
            try
            {
                return new CMathcadPrimeWorksheetReadonlyOptions();
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Open mehtod
        /// </summary>
        /// <param name="documentPathArg">Path of the worksheet document</param>
        /// <param name="optionsArg">The worksheet readonly options</param>
        /// <returns></returns>
        public IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg)
        {
            // The delegate is typed for the first-generation worksheet interface, and the as cast
            // to IMathcadPrimeWorksheet3 returns null when opening fails or when the returned
            // object does not implement that interface.
            try
            {
                var openFunction = new DelegateFunction0<IMathcadPrimeWorksheet>(() => DoOpen(documentPathArg, optionsArg));
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(openFunction, DispatcherPriority.Normal) as IMathcadPrimeWorksheet3;
            }
            catch
            {
            }

            return null;
        }

        #endregion
    }

    #endregion
}
