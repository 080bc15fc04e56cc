/*
 * Exposes one open worksheet document to automation callers: setting and reading matrix, string,
 * sexpression and real values by alias, window and tab properties, calculation control, and save,
 * save-as and close. Each public member packs its work into a delegate and hands it to
 * MathcadPrimeComServerManager.Instance.InvokeDelegate at Normal dispatcher priority; a private
 * Do* method does the work, and the returned object is cast back for the caller. The class does
 * not hold the document. It keeps a full name and a name in worksheetData and looks the document
 * up again in the window's open-documents list on every call, so calls made while no document
 * matches fall back to null, false, 0, -1 or DocumentNotOpen. Errors are swallowed into those
 * fallbacks, except that the constructor rethrows and Save and SaveAs throw when UI interaction is
 * disabled. SaveAs refreshes worksheetData after a native-format save so that later lookups follow
 * the new path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.IO;
using Valbeza;
using Valbeza.Calculation;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// The instance is bound to its document only through the worksheetData name pair, which the
    /// constructor fills and DoSaveAs may update. No document reference is stored, so the object
    /// outlives the document and simply reports fallbacks once nothing matches.
    /// </summary>
    public class CMathcadPrimeWorksheet : IMathcadPrimeWorksheet, IMathcadPrimeWorksheet2, IMathcadPrimeWorksheet3
    {
        #region Inputs Implementations

        /// <summary>
        /// Create a Matrix. 
        /// </summary>
        /// <param name="rowsArg">the rows of this matrix.</param>
        /// <param name="columnsArg">the columns of this matrix.</param>
        public IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg)
        {
            try
            {
                // Both dimensions must be positive. Zero or negative rows or columns fall through
                // to null, as does any exception from the matrix constructor. No document is
                // looked up and nothing is dispatched here, so a matrix can be built before any
                // value is set.
                if (rowsArg > 0 && columnsArg > 0)
                {
                    return new AutomationSpiritMatrix(rowsArg, columnsArg);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Set the value for a matrix.
        /// </summary>
        /// <param name="aliasArg">The alias of the matrix.</param>
        /// <param name="valueArg">The value to be set.</param>
        /// <param name="unitsArg">Units of the value to be set.</param>
        /// <returns>Set operation result.</returns>
        public int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg)
        {
            try
            {
                // The lambda captures the three arguments so that the setter runs through
                // InvokeDelegate; the boxed IOManagerErrorCode that comes back is unboxed and cast
                // to int for the caller.
                DelegateFunction0<IOManagerErrorCode> action = () =>
                {
                    return DoSetMatrixValue(aliasArg, valueArg, unitsArg);
                };

                return (int) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }

            // -1 is reached only when dispatching throws or the result cannot be unboxed. Failures
            // inside the setter itself come back as an IOManagerErrorCode instead.
            return -1;
        }

        /// <summary>
        /// The null-conditional chain gives DocumentNotOpen when no open document matches
        /// worksheetData. The matrix is unwrapped through value.Matrix, so a null value throws
        /// inside the try and is also reported as DocumentNotOpen, as is any exception from the
        /// region manager.
        /// </summary>
        private IOManagerErrorCode DoSetMatrixValue(string alias, IMathcadPrimeMatrix value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.InputOutputRegionManager.SetValue(alias, value.Matrix, units)
                       ?? IOManagerErrorCode.DocumentNotOpen;
            }
            catch
            {
            }
            
            return IOManagerErrorCode.DocumentNotOpen;
        }

        #endregion
        #region Outputs Implementations

        public IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg)
        {
            try
            {
                // Passes isInput true. A null item, caused by no matching document or by any
                // failure in the dispatched lookup, makes this return null instead of a wrapper.
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, true);
                if (matrixItem != null)
                {
                    return new AutomationSpiritInputMatrixResult(matrixItem.MatrixState);
                }
            }
            catch
            {
            }

            return null;
        }

        public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg)
        {
            try
            {
                // Same lookup as the input getter but with isInput false, and the item's
                // MatrixState is wrapped in the output result type.
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, false);
                if (matrixItem != null)
                {
                    return new AutomationSpiritOutputMatrixResult(matrixItem.MatrixState);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Shared by both matrix getters. isInput is handed straight to InputOutputGetMatrixValue
        /// and is the only difference between the two callers. The lambda catches its own errors
        /// and returns null. The cast on the InvokeDelegate result passes null through, so callers
        /// only need a null check.
        /// </summary>
        private IMatrixItem DoGetMatrixValue(string alias, bool isInput)
        {
            DelegateFunction0<IMatrixItem> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IMatrixItem matrixItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetMatrixValue(alias, isInput);
                    return matrixItem;
                }
                catch
                {
                }

                return null;
            };

            return (IMatrixItem) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                // Delegates to DoOutputGetMatrixValueAs, which adds unitsArg to the output lookup;
                // a null item again yields null.
                IMatrixItem matrixItem = DoOutputGetMatrixValueAs(aliasArg, unitsArg);
                if (matrixItem != null)
                {
                    return new AutomationSpiritOutputMatrixResultAs(matrixItem.MatrixState);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Like DoGetMatrixValue with isInput fixed to false, but calls InputOutputGetMatrixValueAs
        /// so that unitsArg reaches the region manager.
        /// </summary>
        private IMatrixItem DoOutputGetMatrixValueAs(string alias, string units)
        {
            DelegateFunction0<IMatrixItem> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IMatrixItem matrixItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetMatrixValueAs(alias, false, units);
                    return matrixItem;
                }
                catch
                {
                }

                return null;
            };

            return (IMatrixItem) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        #endregion
        #region WorkSheet Implementations

        /// <summary>
        /// The readonly value indicates whether the document is open, true: the document is open, false: the document is closed.
        /// </summary>
        public bool IsOpen()
        {
            try
            {
                // A method group is enough here because DoIsDocumentOpen takes no arguments. The
                // unboxing cast throws on a null or non-bool result, and that lands in the catch,
                // so any dispatch problem reads as closed.
                DelegateFunction0<bool> action = DoIsDocumentOpen;
                return (bool) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// True only when an open document matches worksheetData. DoIsReadOnly calls this directly
        /// from inside its own dispatched delegate, without a second dispatch.
        /// </summary>
        private bool DoIsDocumentOpen()
        {
            bool isDocumentOpen = false;
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                isDocumentOpen = engineeringDocument != null;
            }
            catch
            {
            }

            return isDocumentOpen;
        }

        /// <summary>
        /// Activates the instance of a worksheet that has been opened. Activating the document will bring the associated document window to the top level and gives it focus. 
        /// </summary>
        public void Activate()
        {
            try
            {
                // Activation has no result, so a plain Delegate0 is dispatched and any return
                // value is ignored.
                Delegate0 action = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        private void DoActivate()
        {
            try
            {
                ActivateWorksheet(GetAssociatedEngineeringDocument());
            }
            catch
            {
            }
        }

        /// <summary>
        /// A document is made active by assigning it to PrimeWindow.ActiveDocument. DoClose, DoSave
        /// and DoSaveAs call this before handing the document to the window's handlers. A null
        /// document is ignored.
        /// </summary>
        private void ActivateWorksheet(IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument = engineeringDocument;
            }
        }

        /// <summary>
        /// Close the worksheet document.
        /// </summary>
        /// <param name="saveOptionArg">
        /// Specify what to do when closing the document. 
        /// SaveChangesOption.Save              Save the modified document.
        /// SaveChangesOption.DoNotSave    Simply close the document.
        /// SaveChangesOption.Prompt          Pops up a dialog asking whether to save document or not. If saving option is selected in the dialog, just save the document.
        /// </param>
        public void Close(SaveOption saveOptionArg)
        {
            try
            {
                // saveArg is captured by the lambda because Delegate0 takes no parameters.
                Delegate0 action = () => { DoClose(saveOptionArg); };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the save choice and then the window's close handler, all within one dispatched
        /// call. If the document cannot be found, nothing happens and no error reaches the caller.
        /// </summary>
        private void DoClose(SaveOption saveOption)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // Activation comes first, so the document being saved or closed is the
                    // window's active document when the handlers run.
                    ActivateWorksheet(engineeringDocument);

                    switch (saveOption)
                    {
                        case SaveOption.SaveChanges:
                            // The bool from DoSave is ignored, so the close continues after a
                            // failed save, including the false that DoSave gives for a new,
                            // never-saved document. If DoSave throws, control jumps to the catch
                            // below and the close handler is not called.
                            DoSave(engineeringDocument);
                            break;
                        case SaveOption.DoNotSaveChanges:
                            // Clearing IsDirty means the document no longer counts as modified
                            // when the close handler runs. Any option other than these two leaves
                            // IsDirty as it is.
                            engineeringDocument.IsDirty = false;
                            break;
                    }

                    // Closing removes the document from the open list, so later calls on this
                    // instance find no match and return their fallbacks.
                    MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(engineeringDocument);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolves this worksheet's document again on every call by scanning the window's open
        /// documents and taking the first one that IsAssociatedEngineeringDocument accepts. A null
        /// list or no match gives null. Every Do* method starts here, so a change to a document's
        /// path or name that is not copied into worksheetData makes later calls see no document.
        /// </summary>
        private IEngineeringDocument GetAssociatedEngineeringDocument()
        {
            IEngineeringDocument engineeringDocument = null;
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
            {
                IList<IEngineeringDocument> openDocumentsList = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
                engineeringDocument = openDocumentsList.FirstOrDefault(IsAssociatedEngineeringDocument);
            }
            return engineeringDocument;
        }

        /// <summary>
        /// Two ways to match. An unsaved document matches by name, and a saved document matches by
        /// full path. Names and paths are compared ignoring case. A null entry in the list never
        /// matches.
        /// </summary>
        private bool IsAssociatedEngineeringDocument(IEngineeringDocument engineeringDocument)
        {
            bool associated = false;
            if (engineeringDocument != null)
            {
                string opendDocFullName = engineeringDocument.FilePath;
                string opendDocName = engineeringDocument.DocumentName;
                // New-document case: the open document has no FilePath, the stored full name is
                // empty, and both names are non-empty and equal. Example: a stored name of
                // "Sheet1" and a stored full name of "" match an open document whose FilePath is
                // null and whose DocumentName is "SHEET1".
                var isAssociatedWithNewDocument = opendDocFullName == null &&
                                                  string.IsNullOrEmpty(worksheetData.DocumentFullName) &&
                                                  !string.IsNullOrEmpty(opendDocName) &&
                                                  !string.IsNullOrEmpty(worksheetData.DocumentName) &&
                                                  opendDocName.Equals(worksheetData.DocumentName, StringComparison.OrdinalIgnoreCase);
                // Saved-document case: a non-null FilePath must equal the stored full name.
                // Example: a stored "C:\Work\Beam" matches an open document whose FilePath is
                // "c:\work\BEAM", whatever the two DocumentName values are.
                var isAssociatedWithExistingDocument = opendDocFullName != null &&
                                                       opendDocFullName.Equals(worksheetData.DocumentFullName ?? string.Empty, StringComparison.OrdinalIgnoreCase);

                if (isAssociatedWithNewDocument || isAssociatedWithExistingDocument)
                {
                    associated = true;
                }
            }

            return associated;
        }
        
        /// <summary>
        /// The absolute path of the worksheet tab icon image file associated with the worksheet document. 
        /// </summary>
        public string WorksheetTabIcon
        {
            get
            {
                try
                {
                    // The getter uses "as string", so a non-string result becomes null instead of
                    // throwing; null also means that no document matched.
                    DelegateFunction0<string> action = DoGetWorksheetTabIcon;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
                }
                catch
                {
                }

                return null;
            }
            set
            {
                try
                {
                    // The value is captured by the lambda. The setter gives no feedback, so a
                    // missing document or a failed assignment goes unnoticed.
                    Delegate0 action = () => { DoSetWorksheetTabIcon(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetTabIcon()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // Reads DocumentTabIcon from the matching document, or null when there is none.
                return engineeringDocument?.DocumentTabIcon;
            }
            catch
            {
            }

            return null;
        }

        private void DoSetWorksheetTabIcon(string iconFullPath)
        {
            try
            {
                // A null or empty path is ignored, so the icon cannot be cleared through this
                // property.
                if (!string.IsNullOrEmpty(iconFullPath))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.DocumentTabIcon = iconFullPath;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The name of the worksheet tab displayed in Mathcad Prime main window.
        /// </summary>
        public string WorksheetTabName
        {
            get
            {
                try
                {
                    DelegateFunction0<string> action = DoGetWorksheetTabName;
                    // Returns the document's CustomizedDocumentName, or null when no document
                    // matches or dispatching fails.
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
                }
                catch
                {
                }

                return null;
            }
            set
            {
                try
                {
                    // Unlike the icon and the closing prompt, the tab name setter passes null and
                    // empty values through unchanged.
                    Delegate0 action = () => { DoSetWorksheetTabName(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetTabName()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.CustomizedDocumentName;
            }
            catch
            {
            }

            return null;
        }

        private void DoSetWorksheetTabName(string tabName)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The value is assigned to CustomizedDocumentName as given, with no trimming
                    // or validation here.
                    engineeringDocument.CustomizedDocumentName = tabName;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The text that is displayed when asking the user to save any unsaved data before the document is closed.
        /// </summary>
        public string WorksheetClosingPrompt
        {
            get
            {
                try
                {
                    DelegateFunction0<string> action = DoGetClosingPrompt;
                    // Reads CustomizedClosePrompt through the same dispatch pattern; null covers
                    // both "no prompt set" and "no document".
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
                }
                catch
                {
                }

                return null;
            }
            set
            {
                try
                {
                    // The value is captured and applied in DoSetClosingPrompt, which drops null
                    // and empty text.
                    Delegate0 action = () => { DoSetClosingPrompt(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private string DoGetClosingPrompt()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.CustomizedClosePrompt;
            }
            catch
            {
            }

            return null;
        }

        private void DoSetClosingPrompt(string text)
        {
            try
            {
                // Empty or null text is skipped, so an existing prompt stays in place and cannot
                // be removed through this property.
                if (!string.IsNullOrEmpty(text))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.CustomizedClosePrompt = text;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The file path displayed for the worksheet document.
        /// </summary>
        public string WorksheetDisplayedFilePath
        {
            get
            {
                try
                {
                    DelegateFunction0<string> action = DoGetWorksheetDisplayedFilePath;
                    // Returns the document's CustomizedFilePath, which is separate from the real
                    // FilePath that document matching uses.
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
                }
                catch
                {
                }

                return null;
            }
            set
            {
                try
                {
                    Delegate0 action = () => { DoSetWorksheetDisplayedFilePath(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetDisplayedFilePath()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.CustomizedFilePath;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Any value, including null, is written to CustomizedFilePath. Matching uses FilePath, so
        /// changing this does not unbind the worksheet.
        /// </summary>
        private void DoSetWorksheetDisplayedFilePath(string filePath)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CustomizedFilePath = filePath;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Gets or sets the working directory of the document's physical storage location. For local documents, the working directory is the current folder for external function references.
        /// </summary>
        public string WorksheetWorkingDirectory
        {
            get
            {
                try
                {
                    DelegateFunction0<string> action = DoGetWorksheetWorkingDirectory;
                    // Reads the document's CWD value through a dispatched call; null when no
                    // document matches.
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
                }
                catch
                {
                }

                return null;
            }
            set
            {
                try
                {
                    Delegate0 action = () => { DoSetWorksheetWorkingDirectory(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetWorkingDirectory()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.CWD;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Writes CWD as given. No check is made here that the directory exists.
        /// </summary>
        private void DoSetWorksheetWorkingDirectory(string workingDir)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CWD = workingDir;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Method to get the worksheet read-only status.
        /// </summary>
        public object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg)
        {
            try
            {
                // The option name is captured by the lambda, and the result stays boxed as object
                // because its type depends on the option.
                DelegateFunction0<object> action = () => { return DoGetWorksheetReadOnlyOptionValue(optionNameArg); };
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns a bool for three of the options and a WorksheetOperations value for
        /// WorksheetOperations. An unrecognized option, a missing document or any exception gives
        /// null, so callers must check for null before unboxing.
        /// </summary>
        private object DoGetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionName)
        {
            try
            {
                object result = null;
                IEngineeringDocument engineeringDocument = this.GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    switch (optionName)
                    {
                        case WorksheetReadonlyOptionNames.FileLocationHistoryEnabled:
                            // The returned value is the document's FileLocationHistoryEnabled flag.
                            result = engineeringDocument.ReadonlyOptions.FileLocationHistoryEnabled;
                            break;

                        // Builds a flags value starting from None. Example: when
                        // GenerateInputsOutputsStatesOnSave is true the result is
                        // GenerateInputsOutputsStates, otherwise it stays None.
                        case WorksheetReadonlyOptionNames.WorksheetOperations:
                            WorksheetOperations operations = WorksheetOperations.None;
                            if (engineeringDocument.ReadonlyOptions.GenerateInputsOutputsStatesOnSave)
                            {
                                // Only one flag is mapped today; further operations would be OR-ed
                                // in the same way.
                                operations |= WorksheetOperations.GenerateInputsOutputsStates;
                            }
                            result = operations;
                            break;
                        case WorksheetReadonlyOptionNames.RequestToUpdateInputsEnabled:
                            result = engineeringDocument.ReadonlyOptions.RequestToUpdateInputsEnabled;
                            break;
                        case WorksheetReadonlyOptionNames.CaseInsensitiveAliasComparisonEnabled:
                            result = engineeringDocument.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled;
                            break;
                        // Unknown enum values end up here and return null rather than throwing.
                        default:
                            result = null;
                            break;
                    }
                }
                return result;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Creates a Mathcad Prime values setter.
        /// </summary>
        public IMathcadPrimeValuesSetter CreateValuesSetter()
        {
            try
            {
                // The collection is created inside the dispatched call, and only the wrapping
                // happens on the calling side. A null collection, meaning no document or a failed
                // creation, gives null.
                IValuesSetter valuesSetter = DoCreateScaledValueSettersCollection();
                if (valuesSetter != null)
                {
                    return new AutomationSpiritValuesSetter(valuesSetter);
                }
            }
            catch
            {
                
            }
            return null;
        }

        /// <summary>
        /// Asks the matching document's region manager for a new CreateScaledValueSettersCollection
        /// and returns it through the dispatcher; exceptions inside the lambda become null.
        /// </summary>
        private IValuesSetter DoCreateScaledValueSettersCollection()
        {
            DelegateFunction0<IValuesSetter> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IValuesSetter valueSetters = engineeringDocument?.InputOutputRegionManager.CreateScaledValueSettersCollection();
                    return valueSetters;
                }
                catch
                {
                }
                return null;
            };
            return (IValuesSetter)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Set the value for a String.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        /// <param name="valueArg">the value to be set.</param>
        /// <returns>Set operation result.</returns>
        public int SetStringValue(string aliasArg, string valueArg)
        {
            try
            {
                // Same pattern as SetMatrixValue: the error code is dispatched, unboxed and cast
                // to int, with -1 when dispatch or unboxing fails.
                DelegateFunction0<IOManagerErrorCode> action = () =>
                {
                    return DoSetStringValue(aliasArg, valueArg);
                };

                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Passes the string to SetStringValue on the region manager; a missing document or any
        /// exception is reported as DocumentNotOpen.
        /// </summary>
        private IOManagerErrorCode DoSetStringValue(string alias, string stringValue)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.InputOutputRegionManager.SetStringValue(alias, stringValue) ??
                       IOManagerErrorCode.DocumentNotOpen;
            }
            catch
            {
            }

            return IOManagerErrorCode.DocumentNotOpen;
        }

        /// <summary>
        /// Get the string value for an Input Alias.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        /// <returns>Description of the Inputs Alias</returns>
        public string InputGetStringValue(string aliasArg)
        {
            try
            {
                // Only DoGetStringValue is wrapped here, because the string needs no result
                // object.
                return DoGetStringValue(aliasArg, true);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Get the string value for an Output Alias.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        /// <returns>Output Alias</returns>
        public string OutputGetStringValue(string aliasArg)
        {
            try
            {
                return DoGetStringValue(aliasArg, false);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Reads a string item for input (true) or output (false) aliases. Null comes back when no
        /// document matches, the item is null, its StringState is null, or the lookup throws.
        /// </summary>
        private string DoGetStringValue(string alias, bool isInput)
        {
            DelegateFunction0<string> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IStringItem stringItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetStringValue(alias, isInput);
                    // Both the item and its StringState are checked, so a found item with no state
                    // still yields null instead of throwing.
                    return stringItem?.StringState != null ? stringItem.StringState.Value : null;
                }
                catch
                {
                }
                return null;
            };

            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Set the sexpression value for an Input Alias.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        /// <param name="sexpressionArg">the sexpression value.</param>
        /// <returns>Set operation result.</returns>
        public int SetSExprValue(string aliasArg, string sexpressionArg)
        {
            try
            {
                // Same int-result dispatch as the other setters; the sexpression text is handed
                // over unchanged.
                DelegateFunction0<IOManagerErrorCode> action = () =>
                {
                    return DoSetSExprValue(aliasArg, sexpressionArg);
                };

                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Sends the text to SetSExprValue; DocumentNotOpen covers both a missing document and any
        /// exception.
        /// </summary>
        private IOManagerErrorCode DoSetSExprValue(string alias, string sexpression)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.InputOutputRegionManager.SetSExprValue(alias, sexpression) ??
                       IOManagerErrorCode.DocumentNotOpen;
            }
            catch
            {
            }

            return IOManagerErrorCode.DocumentNotOpen;
        }

        /// <summary>
        /// Get the sexpression of a Input Alias.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        /// <returns>the SExpression of the Input Alias</returns>
        public string InputGetSExprValue(string aliasArg)
        {
            try
            {
                return DoInputGetSExprValue(aliasArg);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Input aliases only: the region manager's InputGetSExprValue is called with no isInput
        /// flag, so there is no output counterpart here.
        /// </summary>
        private string DoInputGetSExprValue(string alias)
        {
            DelegateFunction0<string> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    string sexpression = engineeringDocument?.InputOutputRegionManager.InputGetSExprValue(alias);
                    return sexpression;
                }
                catch
                {
                }
                return null;
            };

            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }
        /// <summary>
        /// Get the value for an Input Alias. The value can be used in batch solvers.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        public IMathcadPrimeGetValueResult InputGetValue(string aliasArg)
        {
            try
            {
                // Passes isInput true; the calculated value item is wrapped in
                // AutomationGetValueResult only when it is non-null.
                ICommonValueItem valueItem = DoGetCommonValue(aliasArg, true);
                if (valueItem != null)
                {
                    return new AutomationGetValueResult(valueItem);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Get the value for an Output Alias. The value can be used in batch solvers.
        /// </summary>
        /// <param name="aliasArg">the unique alias.</param>
        public IMathcadPrimeGetValueResult OutputGetValue(string aliasArg)
        {
            try
            {
                // Same as InputGetValue with isInput false.
                ICommonValueItem valueItem = DoGetCommonValue(aliasArg, false);
                if (valueItem != null)
                {
                    return new AutomationGetValueResult(valueItem);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Shared by InputGetValue and OutputGetValue. It calls InputOutputGetCalculatedValue with
        /// the isInput flag, and any failure inside the lambda gives null.
        /// </summary>
        private ICommonValueItem DoGetCommonValue(string alias, bool isInput)
        {
            DelegateFunction0<ICommonValueItem> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    ICommonValueItem valueItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, isInput);
                    return valueItem;
                }
                catch
                {
                }
                return null;
            };

            return (ICommonValueItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }
        #endregion
        #region Common Implementations

        /// <summary>
        /// Gets or sets the default timeout, in seconds, for input and result calculation. By default, it is 0. The value 0 indicates that there is no timeout.
        /// </summary>
        public int DefaultCalculationTimeout
        {
            get
            {
                try
                {
                    // The getter returns 0 for both "no timeout" and failure, because the unboxing
                    // cast throwing or no document matching both end in 0.
                    DelegateFunction0<int> action = DoGetDefaultCalculationTimeout;
                    return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }

                return 0;
            }
            set
            {
                try
                {
                    // The new timeout is captured and applied by DoSetDefaultCalculationTimeout;
                    // values are not checked here, so a negative number is passed through as is.
                    Delegate0 action = () => { DoSetDefaultCalculationTimeout(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private int DoGetDefaultCalculationTimeout()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // Reads the timeout from the region manager, with 0 when no document matches.
                return engineeringDocument?.InputOutputRegionManager.DefaultCalculationTimeout ?? 0;
            }
            catch
            {
            }

            return 0;
        }

        private void DoSetDefaultCalculationTimeout(int defaultCalculationTimeout)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The timeout lives on the document's region manager, not on this object, so a
                    // later SaveAs that binds to another document will read that document's value.
                    engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout = defaultCalculationTimeout;
                }
            }
            catch
            {
            }
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// Fixed at construction. It is passed to the message-box manager around saves and decides
        /// whether a failed Save or SaveAs throws.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// Holds the full path and name used to find this worksheet's document among the open ones.
        /// Both fields are normalized so that null is never stored.
        /// </summary>
        private class WorksheetData
        {
            public string DocumentFullName
            {
                get { return _documentFullName; }
                // Null and empty both become string.Empty, so an unsaved document always has an
                // empty full name, which is what the new-document match in
                // IsAssociatedEngineeringDocument looks for.
                set { _documentFullName = string.IsNullOrEmpty(value) ? string.Empty : value; }
            }

            public string DocumentName
            {
                get { return _documentName; }
            }

            public WorksheetData(string documentFullName, string documentName)
            {
                UpdateWorksheetData(documentFullName, documentName);
            }

            /// <summary>
            /// Called by the constructor and by DoSaveAs after a native-format save. Null arguments
            /// become empty strings, so DocumentName and DocumentFullName never return null.
            /// </summary>
            public void UpdateWorksheetData(string documentFullName, string documentName)
            {
                _documentFullName = documentFullName ?? string.Empty;
                _documentName = documentName ?? string.Empty;
            }
            private string _documentFullName;
            private string _documentName;
        }

        /// <summary>
        /// The only link between this object and its document. Replacing or updating it changes
        /// which open document every later call acts on.
        /// </summary>
        private WorksheetData worksheetData { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="engineeringDocument">The corresponding Mathcad Prime document.</param>
        /// <param name="isUiInteractiveModeDisabled">true to suppress showing the graphical user interface to the user while the automation object is running, false to allow it.</param>
        public CMathcadPrimeWorksheet(IEngineeringDocument engineeringDocument, bool isUiInteractiveModeDisabled)
        {
            try
            {
                // This specific message never reaches the caller: the catch below replaces every
                // exception, including this one, with the generic creation error.
                if (engineeringDocument == null)
                {
                    throw new Exception("The IEngineeringDocument document cannot be null.");
                }

                // Captures the document's current FilePath (null for an unsaved document, stored
                // as empty) and DocumentName.
                worksheetData = new WorksheetData(engineeringDocument.FilePath, engineeringDocument.DocumentName);

                _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
            }
            catch
            {
                // Any failure is rethrown as a plain Exception with a fixed message and no inner
                // exception, so the original cause is lost.
                throw new Exception("An unexpected error occurred when creating the CMathcadPrimeWorksheet object.");
            }
        }

        /// <summary>
        /// The read-only readonly attribute indicates the displayed name of the document. A document must be open for this to return a valid value.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    // Read directly from worksheetData with no dispatch and no document lookup, so
                    // this returns the stored name even after the document has closed.
                    return worksheetData.DocumentName;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The FullName readonly attribute indicates the full displayed path of the active worksheet document. A document must have already been saved if it is new (untitled) before this will return valid value.
        /// </summary>
        public string FullName
        {
            get
            {
                try
                {
                    // Also a stored value: empty for a never-saved document, and updated only when
                    // DoSaveAs refreshes worksheetData.
                    return worksheetData.DocumentFullName;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The readonly IsReadOnly attribute indicates whether the worksheet document is write-protected.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                try
                {
                    // The unboxing cast throws on a null result, and every failure here falls back
                    // to true.
                    DelegateFunction0<bool> action = DoIsReadOnly;
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }

                return true;
            }
        }

        /// <summary>
        /// Unsaved documents, meaning those with an empty full name, are never read-only. Otherwise
        /// the document must be open and the file on disk must carry the ReadOnly attribute. If
        /// File.GetAttributes throws, for example because the path no longer exists, the result is
        /// true.
        /// </summary>
        private bool DoIsReadOnly()
        {
            try
            {
                if (string.IsNullOrEmpty(worksheetData.DocumentFullName))
                {
                    return false;
                }
                // The attribute is read from the file system, not from the document. Example: a
                // stored path to a file marked read-only while its document is open gives true;
                // the same path after the document closes gives false.
                return DoIsDocumentOpen() && (File.GetAttributes(worksheetData.DocumentFullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
            catch
            {
                
            }

            return true;
        }

        /// <summary>
        /// Gets and sets whether the document has been modified since the last save. The unnamed document (not saved yet) is not modified until you enter something in it.
        /// </summary>
        public bool Modified
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> action = DoGetModified;
                    // Reads IsDirty through the dispatcher; no document or any failure reads as
                    // unmodified.
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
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
                    // The flag is captured and written to IsDirty, so callers can mark a document
                    // clean or modified without saving.
                    Delegate0 action = () => { DoSetModified(value); };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
                catch
                {
                }
            }
        }

        private bool DoGetModified()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // IsDirty of the matching document, or false when none matches.
                return engineeringDocument?.IsDirty ?? false;
            }
            catch
            {
            }

            return false;
        }

        private void DoSetModified(bool isModified)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // Writes IsDirty directly. DoClose uses the same flag to drop changes for
                    // DoNotSaveChanges.
                    engineeringDocument.IsDirty = isModified;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Change the title of the document window.
        /// </summary>
        public void SetTitle(string titleArg)
        {
            try
            {
                // The title is captured and applied later by DoSetTitle; null is passed through.
                Delegate0 action = () => { DoSetTitle(titleArg); };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        private void DoSetTitle(string title)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The title goes to CustomizedWindowTitle, which GetTitle reads back.
                    engineeringDocument.CustomizedWindowTitle = title;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Retrieve the document window title.
        /// </summary>
        public string GetTitle()
        {
            try
            {
                DelegateFunction0<string> action = DoGetTitle;
                // Returns CustomizedWindowTitle, or null when nothing is set, no document matches
                // or dispatching fails.
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as string;
            }
            catch
            {
            }

            return null;
        }

        private string DoGetTitle()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument?.CustomizedWindowTitle;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Save the Worksheet document to its current filename and location.
        /// </summary>
        public void Save()
        {
            // Starts as false so that any path that does not positively confirm a save counts as a
            // failure.
            bool manipulationSucceeded = false;
            try
            {
                DelegateFunction0<bool> action = DoSave;
                // The unboxing cast throws on a null result, and that is caught below as a failed
                // save.
                manipulationSucceeded = (bool) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
                manipulationSucceeded = false;
            }

            // Failures are silent while UI interaction is allowed. With it disabled, the caller
            // gets an exception built from the fixed HRESULT by Marshal.ThrowExceptionForHR, so
            // automation sees that the save did not happen.
            if (!manipulationSucceeded && _isUiInteractiveModeDisabled)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004004));
            }
        }

        /// <summary>
        /// Resolves the document and delegates to the overload. An exception from the overload,
        /// which has no catch of its own, becomes false here.
        /// </summary>
        private bool DoSave()
        {
            try
            {
                return DoSave(GetAssociatedEngineeringDocument());
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Saves an existing document in place and reports success only when its metadata version
        /// rose. DoClose also calls this directly with a document it has already resolved.
        /// </summary>
        private bool DoSave(IEngineeringDocument engineeringDocument)
        {
            bool postOperationSucceeded = false;
            try
            {
                // Paired with EnableMessageBoxManager in the finally block, so the message-box
                // state is restored even when the save throws.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);
                // New documents have no file to save to and are skipped, which returns false; a
                // new document has to go through SaveAs instead.
                if (engineeringDocument != null && !engineeringDocument.IsNew)
                {
                    ActivateWorksheet(engineeringDocument);
                    // The save handler returns nothing, so success is inferred from the version.
                    // Example: version 7 before and 8 after gives true; if it stays 7 the save is
                    // treated as failed.
                    int oldVersion = engineeringDocument.MetadataModel.Version;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.HandleSaveDocumentWithoutInputsOutputsStates(engineeringDocument);
                    int newVersion = engineeringDocument.MetadataModel.Version;
                    postOperationSucceeded = newVersion > oldVersion;
                }
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }

            return postOperationSucceeded;
        }

        /// <summary>
        /// Save the Worksheet document as a new document, specifying the filename and file path.
        /// </summary>
        /// <param name="newDocumentPathArg">Full absolute file name of the new document.</param>
        public void SaveAs(string newDocumentPathArg)
        {
            // As in Save, only a confirmed success avoids the exception when UI interaction is
            // disabled.
            bool manipulationSucceeded = false;
            try
            {
                // A null or empty path skips the work entirely and counts as failure, which throws
                // when UI interaction is disabled.
                if (!string.IsNullOrEmpty(newDocumentPathArg))
                {
                    DelegateFunction0<bool> action = () => { return DoSaveAs(newDocumentPathArg); };
                    manipulationSucceeded = (bool) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
                }
            }
            catch
            {
                manipulationSucceeded = false;
            }
            if (!manipulationSucceeded && _isUiInteractiveModeDisabled)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004004));
            }
        }

        /// <summary>
        /// Chooses the save route from the file extension: PDF export, the native format (first
        /// through the server add-on, then locally), or any other format through the window's
        /// save-as handler. After a native-format success, worksheetData is rebound to the document
        /// now at the new path.
        /// </summary>
        private bool DoSaveAs(string newDocumentPath)
        {
            bool succeed = false;

            try
            {
                // Paired with EnableMessageBoxManager in the finally block, so the message-box
                // state is restored on every exit path.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    ActivateWorksheet(engineeringDocument);

                    // Path.GetExtension includes the leading dot, for example ".pdf", and returns
                    // an empty string when the path has none; an empty extension falls into the
                    // last branch.
                    string extension = Path.GetExtension(newDocumentPath);
                    bool isPrimeFileExtension = FileManager.IsPrimeExtension(extension);
                    // The PDF test ignores case, so ".PDF" and ".pdf" both take the PDF route. It
                    // is checked before the native-format test.
                    bool isPdfFileExtension = String.Equals(extension, ".pdf", StringComparison.OrdinalIgnoreCase);
                    bool isSavedToPrimeServerOrLocalism = false;

                    if (isPdfFileExtension)
                    {
                        isSavedToPrimeServerOrLocalism = false;
                        // PDF export leaves the flag false, so worksheetData is not rebound and
                        // the worksheet keeps pointing at its original document.
                        succeed = this.TrySaveAsPdf(engineeringDocument, newDocumentPath);
                    }
                    else if (isPrimeFileExtension)
                    {
                        // Save to {server-name}:{path} or {servername}:{alias-name} format.

                        if (this.TrySaveAsToValbezaServer(newDocumentPath))
                        {
                            // The server route is tried first for native extensions; the local
                            // save runs only when no add-on reports success.
                            isSavedToPrimeServerOrLocalism = true;
                            succeed = true;
                        }
                        else if (this.TrySaveAsInMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath))
                        {
                            // The local native-format save is confirmed by a metadata version
                            // increase, as in DoSave.
                            isSavedToPrimeServerOrLocalism = true;
                            succeed = true;
                        }
                        else
                        {
                            // Both native routes failed; nothing is rebound and the method reports
                            // failure.
                            isSavedToPrimeServerOrLocalism = false;
                            succeed = false;
                        }
                    }
                    else
                    {
                        // Save in other file format, e.g. doc, docx, html.
                        isSavedToPrimeServerOrLocalism = false;
                        // Non-native formats count as saved when the target file exists
                        // afterwards. worksheetData is left unchanged, so the worksheet stays
                        // bound to its original document.
                        succeed = this.TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
                    }

                    // After a native-format save the document may report the new FilePath. Without
                    // updating the stored full name, the saved-document match in
                    // IsAssociatedEngineeringDocument would stop finding it and later calls would
                    // behave as if it were closed.
                    if (isSavedToPrimeServerOrLocalism)
                    {
                        // Update the _documentFullName and _documentName
                        var openDocumentsList = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
                        // Scans from the end of the list and stops at the first document whose
                        // FilePath equals the new path, ignoring case. If none matches, for
                        // example after a server save that leaves no local path, worksheetData
                        // keeps its old values.
                        for (int i = openDocumentsList.Count - 1; i > -1; i--)
                        {
                            var document = openDocumentsList[i];
                            if (document != null && document.FilePath != null && document.FilePath.Equals(newDocumentPath, StringComparison.OrdinalIgnoreCase))
                            {
                                // Both the path and the displayed name are taken from the found
                                // document, so Name and FullName report the new values from now
                                // on.
                                this.worksheetData.UpdateWorksheetData(document.FilePath, document.DocumentName);
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, from a save route or from the rebinding loop, turns the whole
                // operation into a failure.
                succeed = false;
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }

            return succeed;
        }

        /// <summary>
        /// Gives add-ons the first chance to produce the PDF; the window's own PDF export runs only
        /// when no add-on handles it.
        /// </summary>
        private bool TrySaveAsPdf(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool handled = false;
            // With no add-ons registered, handled stays false and the built-in export is used.
            if (SpiritMainWindow.Addons != null)
                handled = SpiritMainWindow.Addons.CallAddonsToGeneratePdfFile(engineeringDocument, newDocumentPath);
            if (handled)
            {
                return true;
            }
            else
            {
                // The bool from SaveDocumentAsPDF is the only success signal for the built-in
                // route.
                bool pdfSaved = MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentAsPDF(engineeringDocument, newDocumentPath);
                if (pdfSaved)
                {
                    // After a successful export, dispatcher work queued at ContextIdle priority or
                    // higher is processed on the current dispatcher before the result is returned.
                    WpfUtils.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.ContextIdle);
                }

                return pdfSaved;
            }
        }

        /// <summary>
        /// True only when add-ons are present and one reports saving to the server. The current
        /// full name and the requested target are both passed, and the current full name is empty
        /// for a never-saved document.
        /// </summary>
        private bool TrySaveAsToValbezaServer(string newDocumentPath)
        {
            return (SpiritMainWindow.Addons != null && SpiritMainWindow.Addons.CallAddonsSaveToValbezaServer(this.worksheetData.DocumentFullName, newDocumentPath));
        }

        /// <summary>
        /// Like DoSave but through HandleSaveDocumentAs with a new path. Success again means the
        /// metadata version went up, for example from 3 to 4.
        /// </summary>
        private bool TrySaveAsInMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool postOperationSucceeded = false;
            if (engineeringDocument != null)
            {
                // The version is read before the handler runs. Reading it afterwards only would
                // leave nothing to compare against.
                int oldVersion = engineeringDocument.MetadataModel.Version;
                MathcadPrimeComServerManager.Instance.PrimeWindow.HandleSaveDocumentAs(engineeringDocument, newDocumentPath);
                int newVersion = engineeringDocument.MetadataModel.Version;
                postOperationSucceeded = newVersion > oldVersion;
            }

            return postOperationSucceeded;
        }

        /// <summary>
        /// For non-native formats the version check does not apply, so the existence of the target
        /// file after the handler returns is the success test. A file that already existed at that
        /// path also passes this test.
        /// </summary>
        private bool TrySaveAsInNonMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            if (engineeringDocument != null)
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.HandleSaveDocumentAs(engineeringDocument, newDocumentPath);
                return File.Exists(newDocumentPath);
            }

            return false;
        }

        /// <summary>
        /// Force the Mathcad Prime document to recalculate everything.
        /// </summary>
        /// <remarks>
        /// The responsibility of this method is to make all the regions to update the local variables they depend on and get the results re-calculated by the solver service.
        /// </remarks>
        public void Synchronize()
        {
            try
            {
                // Dispatches a full recalculation of the matching document; no result or error is
                // reported back.
                Delegate0 action = DoSynchronize;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        private void DoSynchronize()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // Does nothing when no document matches.
                engineeringDocument?.Recalculate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stop recalculating the document. 
        /// </summary>
        public void PauseCalculation()
        {
            try
            {
                // Pausing and resuming only toggle one flag, so calls are not counted. Example:
                // two pauses followed by one resume leave calculation enabled.
                Delegate0 action = DoPauseCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resume recalculating the document after PauseCalculation() has been called.
        /// </summary>
        /// <remarks>
        /// The responsibility of the method is to resume the documents calculation after PauseCalculation is called.
        /// </remarks>
        public void ResumeCalculation()
        {
            try
            {
                // Turns calculation back on through the same flag that PauseCalculation clears,
                // whether or not a pause came first.
                Delegate0 action = DoResumeCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }
        }

        private void DoPauseCalculation()
        {
            UpdateCalculationStatus(false);
        }

        private void DoResumeCalculation()
        {
            UpdateCalculationStatus(true);
        }

        /// <summary>
        /// Shared by pause (false) and resume (true); writes IsCalculationsEnabled on the matching
        /// document and ignores a missing document.
        /// </summary>
        private void UpdateCalculationStatus(bool status)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.IsCalculationsEnabled = status;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set the value for a real number.
        /// </summary>
        /// <param name="aliasArg">The alias of the real number.</param>
        /// <param name="valueArg">The value of the real number.</param>
        /// <param name="unitsArg">The units of the real number.</param>
        /// <returns>Set operation result.</returns>
        public int SetRealValue(string aliasArg, double valueArg, string unitsArg)
        {
            try
            {
                // Same int-result dispatch as the other setters; the double and its units are
                // captured together.
                DelegateFunction0<IOManagerErrorCode> action = () =>
                {
                    return DoSetRealValue(aliasArg, valueArg, unitsArg);
                };

                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
            }
            catch
            {
            }

            return -1;
        }

        private IOManagerErrorCode DoSetRealValue(string alias, double value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // Uses the SetValue overload that takes a double and a units string. A missing
                // document or any exception gives DocumentNotOpen.
                return engineeringDocument?.InputOutputRegionManager.SetValue(alias, value, units) ?? IOManagerErrorCode.DocumentNotOpen;
            }
            catch
            {            
            }

            return IOManagerErrorCode.DocumentNotOpen;
        }

        /// <summary>
        /// The Inputs readonly attribute indicates the container contains the set of Inputs for this document.
        /// </summary>
        public IMathcadPrimeInputs Inputs
        {
            get
            {
                try
                {
                    // The delegate returns AutomationSpiritInputs, and "as" converts it to the
                    // interface, so a null or failed result becomes null.
                    DelegateFunction0<AutomationSpiritInputs> action = DoGetInputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as IMathcadPrimeInputs;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Wraps the region manager's current Inputs collection. A new wrapper is built on each
        /// property read.
        /// </summary>
        private AutomationSpiritInputs DoGetInputs()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    IIOItemCollection inputCollection = engineeringDocument.InputOutputRegionManager.Inputs;
                    return new AutomationSpiritInputs(inputCollection);
                }
            }
            catch
            {
            }

            return null;        
        }

        /// <summary>
        /// Get the set of Outputs for this document.
        /// </summary>
        public IMathcadPrimeOutputs Outputs
        {
            get
            {
                try
                {
                    // Mirrors Inputs for the Outputs collection, with null on failure or when no
                    // document matches.
                    DelegateFunction0<AutomationSpiritOutputs> action = DoGetOutputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal) as IMathcadPrimeOutputs;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Wraps the region manager's Outputs collection in a new AutomationSpiritOutputs on each
        /// read.
        /// </summary>
        private AutomationSpiritOutputs DoGetOutputs()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    IIOItemCollection outputsCollection = engineeringDocument.InputOutputRegionManager.Outputs;
                    return new AutomationSpiritOutputs(outputsCollection);
                }
            }
            catch
            {
            }

            return null;
        }

        #endregion
        #region Inputs Implementations
        /// <summary>
        /// Get the real number value for an Input with given alias. "IMathcadPrimeInput" can be used to set the Input value of the document.
        /// </summary>
        /// <param name="aliasArg">The alias of variable.</param>
        public IMathcadPrimeInputResult InputGetRealValue(string aliasArg)
        {
            try
            {
                // Passes isInput true and wraps the item's ScalarState; a null item means no
                // document, no item or a failed lookup.
                IScalarItem scalarItem = DoGetRealValue(aliasArg, true);
                if (scalarItem != null)
                {
                    return new AutomationSpiritInputResult(scalarItem.ScalarState);
                }
            }
            catch
            {
            }

            return null;
        }
        #endregion
        #region Outputs Implementations

        /// <summary>
        /// Gets the real number value for an Output with given alias. "IMathcadPrimeOutputResult" can be used to retrieve the varibles value, units and range variables range values.
        /// </summary>
        /// <param name="aliasArg">The alias of variable.</param>
        public IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg)
        {
            try
            {
                // Same lookup with isInput false; the ScalarState is wrapped in the output result
                // type.
                IScalarItem scalarItem = DoGetRealValue(aliasArg, false);
                if (scalarItem != null)
                {
                    return new AutomationSpiritOutputResult(scalarItem.ScalarState);
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Shared by both real-value getters. isInput is passed straight to
        /// InputOutputGetRealValue, and the lambda turns any exception into null.
        /// </summary>
        private IScalarItem DoGetRealValue(string alias, bool isInput)
        {
            DelegateFunction0<IScalarItem> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IScalarItem scalarItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetRealValue(alias, isInput);
                    return scalarItem;
                }
                catch
                {
                }

                return null;
            };

            return (IScalarItem) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Get the variable with given alias as specified units.
        /// </summary>
        /// <param name="aliasArg">The alias of output variable.</param>
        /// <param name="unitsArg">the units the value should be converted to</param>
        public IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                // Delegates to DoOutputGetRealValueAs, which adds unitsArg to an output-only
                // lookup; null is returned when no item comes back.
                IScalarItem scalarItem = DoOutputGetRealValueAs(aliasArg, unitsArg);
                if (scalarItem != null)
                {
                    return new AutomationSpiritOutputResultAs(scalarItem.ScalarState);
                }
            }
            catch
            {
            }

            return null;        
        }

        /// <summary>
        /// Calls InputOutputGetRealValueAs with isInput fixed to false and the requested units, so
        /// there is no input variant of this conversion here.
        /// </summary>
        private IScalarItem DoOutputGetRealValueAs(string alias, string units)
        {
            DelegateFunction0<IScalarItem> action = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IScalarItem scalarItem =
                        engineeringDocument?.InputOutputRegionManager.InputOutputGetRealValueAs(alias, false, units);
                    return scalarItem;
                }
                catch
                {
                }

                return null;
            };

            return (IScalarItem) MathcadPrimeComServerManager.Instance.InvokeDelegate(action, DispatcherPriority.Normal);
        }

        #endregion
    }
}
