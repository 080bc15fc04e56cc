using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.IO;
using Valbeza.Controls.Worksheet;
using Valbeza.IO;
using Valbeza.IO.IOCustomExceptions;

namespace Valbeza.Controls
{
    /// <summary>
    /// The WPF document: a control whose worksheet holds the regions and computes them through the
    /// engine. It opens and saves the package's worksheet part (one math element per region, the
    /// region's engine request as its text; math XML, as converted worksheets hold, is read into a
    /// request) and prints the worksheet.
    /// </summary>
    public class EngineeringDocument : UserControl, IEngineeringDocument
    {
        /// <summary>
        /// Same URI as XmlWorksheetData.Worksheet50Namespace; every element of the worksheet part
        /// is read and written in it.
        /// </summary>
        public const string WorksheetNamespace = "http://schemas.selnozo.com/worksheet50";
        private readonly WorksheetControl _worksheet = new WorksheetControl();
        private readonly CalculationOptions _calculationOptions;
        private readonly CalculationVariables _calculationVariables = new CalculationVariables();
        private string _documentName, _filePath, _cwd;
        private bool _isDirty;
        private double _zoom = 1;
        private WorksheetRegion _lastFound;
        private string _lastFindText;
        private bool _showDesignations;

        public EngineeringDocument(DocumentReadonlyOptions readonlyOptions)
        {
            // A null argument gets default options, so ReadonlyOptions is never null.
            ReadonlyOptions = readonlyOptions ?? new DocumentReadonlyOptions(false, true, false, false);
            // The delegate gives null until the worksheet has an engine; EngineCreated applies the
            // options to each engine once it exists.
            _calculationOptions = new CalculationOptions(() => _worksheet.HasEngine ? _worksheet.Engine : null, _calculationVariables);
            _worksheet.EngineCreated += _calculationOptions.ApplyToEngine;
            InputOutputRegionManager = new InputOutputRegionManager(this);
            Content = _worksheet;
            IsNew = true;
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertFunction, (s, e) =>
            {
                var call = (InsertFunctionCommandParameter)e.Parameter;
                // The call is wrapped as an eval request and appended as a new region, which takes
                // the focus.
                AddRegion("(eval " + call.ToExpression() + ")").Focus();
            }, (s, e) => e.CanExecute = e.Parameter is InsertFunctionCommandParameter));
            CommandBindings.Add(new CommandBinding(RegionCommands.Replace, (s, e) => ReplaceFoundText(e.Parameter as string),
                (s, e) => e.CanExecute = CanReplaceFoundText()));
            CommandBindings.Add(new CommandBinding(IORegionCommands.ToggleInputRegion, (s, e) => ToggleDesignation(true),
                (s, e) => e.CanExecute = _worksheet.ActiveItem is WorksheetRegion));
            CommandBindings.Add(new CommandBinding(IORegionCommands.ToggleOutputRegion, (s, e) => ToggleDesignation(false),
                (s, e) => e.CanExecute = _worksheet.ActiveItem is WorksheetRegion));
            // With no CanExecute handler, WPF treats this binding as always executable; each run
            // flips the marks.
            CommandBindings.Add(new CommandBinding(IORegionCommands.ShowInputOutputDesignation, (s, e) => ShowDesignations(!_showDesignations)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<string> CwdUpdated;
        public event Action<IEngineeringDocument> FilePathChanged;
        public event Action<IEngineeringDocument> IsDirtyChanged;
        public event Action<IEngineeringDocument> OnDispose;
        public event RoutedEventHandler OnPrepareSnapshotStart;
        public event RoutedEventHandler OnPrepareSnapshotEnd;

        public IWorksheetControl Worksheet { get { return _worksheet; } }
        public WorksheetControl WorksheetControl { get { return _worksheet; } }
        public DocumentReadonlyOptions ReadonlyOptions { get; private set; }
        public DocCalculationOptions DocCalculationOptions { get { return _calculationOptions; } }
        public IDocCalculationVariables DocCalculationVariables { get { return _calculationVariables; } }
        public IMetadataModel MetadataModel { get; set; }
        public IInputOutputRegionManager InputOutputRegionManager { get; private set; }
        public IList Inputs { get { return (IList)InputOutputRegionManager.Inputs; } }
        public IList Outputs { get { return (IList)InputOutputRegionManager.Outputs; } }
        public IFileOperationsProvider FileOpsProvider { get; set; }
        public IPackageOperationsProvider PackageOpsProvider { get; set; }
        public string DocumentTabIcon { get; set; }
        public string CustomizedClosePrompt { get; set; }
        public string CustomizedDocumentName { get; set; }
        public string CustomizedFilePath { get; set; }
        public string CustomizedWindowTitle { get; set; }
        public bool IsNew { get; private set; }
        public bool IsDocumentATemplate { get; set; }
        public bool IsPrinting { get; private set; }
        public int PageCount { get { return _worksheet.PageCount; } }
        public bool CanBeSavedWithOriginalName { get { return !IsNew && !IsDocumentATemplate; } }

        public string DocumentName
        {
            get { return _documentName; }
            set { _documentName = value; OnPropertyChanged("DocumentName"); OnPropertyChanged("DisplayDocumentName"); }
        }

        public string DisplayDocumentName { get { return CustomizedDocumentName ?? DocumentName; } }
        public string FilePath { get { return _filePath; } }
        public string FileName { get { return _filePath == null ? null : Path.GetFileName(_filePath); } }
        public string DisplayFilePath { get { return CustomizedFilePath ?? FilePath; } }

        public string CWD
        {
            get { return _cwd; }
            set
            {
                _cwd = value;
                _calculationVariables.CurrentWorkingDirectory = value;
                // Pushes the folder to the current engine; one created later gets it through
                // EngineCreated.
                _calculationOptions.ApplyToEngine();
                var handler = CwdUpdated;
                if (handler != null)
                    handler(value);
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // Only a real change raises the events, so repeated edits notify listeners once.
                if (_isDirty == value)
                    return;
                _isDirty = value;
                OnPropertyChanged("IsDirty");
                var handler = IsDirtyChanged;
                if (handler != null)
                    handler(this);
            }
        }

        public bool IsCalculationsEnabled
        {
            get { return _calculationOptions.IsCalculationsEnabled; }
            // Changing the option here marks the document dirty;
            // SetCalculationEnabledWithoutTriggeringIsDirty leaves the flag alone.
            set { _calculationOptions.IsCalculationsEnabled = value; IsDirty = true; }
        }

        public double Zoom
        {
            get { return _zoom; }
            // A layout transform changes the measured size as well as the drawing; 1 is 100%, and
            // 1.5 makes the control half again as large.
            set { _zoom = value; LayoutTransform = new ScaleTransform(value, value); OnPropertyChanged("Zoom"); }
        }

        /// <summary>Gives the worksheet the keyboard focus.</summary>
        public void ActivateWorksheet()
        {
            // Focus fails on an element that is not focusable, so Focusable is set first.
            _worksheet.Focusable = true;
            _worksheet.Focus();
        }

        /// <summary>Adds a region with the engine request at the end of the worksheet.</summary>
        public WorksheetRegion AddRegion(string expression)
        {
            WorksheetRegion region = _worksheet.AddRegion(expression);
            IsDirty = true;
            return region;
        }

        public void SetCalculationEnabledWithoutTriggeringIsDirty(bool enabled)
        {
            _calculationOptions.IsCalculationsEnabled = enabled;
        }

        public void InitializeCalculationOptionsAndSystemVariables()
        {
            _calculationOptions.IsCalculationsEnabled = true;
            // Neither marks the document dirty; unlike the CWD setter, this does not call
            // ApplyToEngine.
            _calculationVariables.CurrentWorkingDirectory = _cwd;
        }

        public void Recalculate()
        {
            if (_worksheet.HasEngine)
                _worksheet.Engine.RecalculateAll();
            _worksheet.ShowResults(Timeout.Infinite);
        }

        public void FireWaitForCalculationIdle(int timeoutSeconds, CalcResultsProcessingPriorities priority)
        {
            // Without an engine there is nothing to wait for. An engine still busy after the wait
            // throws TimeoutException; seconds become milliseconds, so 5 gives 5000.
            if (_worksheet.HasEngine && !WaitUpToDate(timeoutSeconds))
                throw new TimeoutException();
            _worksheet.ShowResults(timeoutSeconds * 1000);
        }

        /// <summary>Waits up to timeoutSeconds for the engine; false when it is still busy.</summary>
        public bool WaitUpToDate(int timeoutSeconds)
        {
            // Needs an engine. The result is read from IsUpToDate after the wait, whatever ended
            // it.
            _worksheet.Engine.WaitUpToDateWithTimeout(timeoutSeconds * 1000);
            return _worksheet.Engine.IsUpToDate;
        }

        public string GetEngineVersion()
        {
            return _worksheet.Engine.GetVersion();
        }

        public bool Find(string text, LogicalDirection direction, bool startRight, FindOptions options)
        {
            var regions = _worksheet.Regions;
            // A backward search walks a reversed copy, so the next entry in that list is the
            // previous region.
            if (direction == LogicalDirection.Backward)
                regions = regions.Reverse().ToList();
            // The search starts after the active region, or after the last match when none is
            // active. IndexOf gives -1 when neither is in the list, so the search starts at the
            // first region; an active region at index 2 gives Skip(3).
            int start = startRight ? regions.IndexOf(_worksheet.ActiveItem as WorksheetRegion ?? _lastFound) : -1;
            // There is no wrap-around, so once past the last match Find returns false.
            WorksheetRegion found = regions.Skip(start + 1).FirstOrDefault(r => r.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if (found == null)
                return false;
            found.Focus();
            _lastFound = found;
            _lastFindText = text;
            return true;
        }

        /// <summary>Replaces the first occurrence of the text last found, in the region it was found in while that region is in the worksheet (the focus may be in the find bar).</summary>
        private void ReplaceFoundText(string replacement)
        {
            // Searches Expression with the same case rule as Find; when the text is no longer
            // there, nothing changes.
            int at = _lastFound.Expression.IndexOf(_lastFindText, StringComparison.CurrentCultureIgnoreCase);
            if (at < 0)
                return;
            // Only the first occurrence changes, and a null replacement deletes it. For Expression
            // "a+b", text "B" and replacement "cc", at is 2 and the result is "a+cc".
            _worksheet.UpdateRegion(_lastFound, _lastFound.Expression.Remove(at, _lastFindText.Length).Insert(at, replacement ?? string.Empty));
            IsDirty = true;
        }

        private bool CanReplaceFoundText()
        {
            // The region may have been deleted since it was found; replacing is offered only while
            // it is still a child of the worksheet.
            return _lastFound != null && _worksheet.Children.Contains(_lastFound);
        }

        /// <summary>Designates the active region as an input (or output) under the name it defines; one already so designated loses it.</summary>
        private void ToggleDesignation(bool isInput)
        {
            var region = (WorksheetRegion)_worksheet.ActiveItem;
            var manager = (InputOutputRegionManager)InputOutputRegionManager;
            // Null means the region has no designation, as ShowDesignations also assumes; true
            // marks an input, false an output.
            bool? was = (bool?)region.GetValue(IOTag.IsInputProperty);
            manager.Undesignate(region);
            // The old designation is always cleared, and a new one is made only when the kind
            // differs. Toggling the same kind twice removes it, while an input toggled as output
            // becomes an output.
            if (was != isInput)
                manager.Designate(IODesignations.AliasOf(region.Expression), isInput, region);
            // Reapplies the current show state, so the changed region's mark follows its new
            // designation.
            ShowDesignations(_showDesignations);
            IsDirty = true;
        }

        /// <summary>Marks the designated regions while shown; the others unmarked.</summary>
        private void ShowDesignations(bool show)
        {
            _showDesignations = show;
            foreach (WorksheetRegion region in _worksheet.Regions)
                region.SetValue(DocumentAttachedProperties.ShowInputOutputDesignationProperty, show && region.GetValue(IOTag.IsInputProperty) != null);
        }

        public FileLoadResult OpenFileAndUpdateCWDState(string fileName)
        {
            // The engine computes the regions in the document's folder (a document whose open failed is closed).
            CWD = Path.GetDirectoryName(fileName);
            FileLoadResult result = NewFromDocument(fileName);
            // Failures of single regions still count as an open; only a failure of the whole file
            // leaves the path unset and the document new.
            if (result.LoadException == null)
            {
                SetFilePath(fileName);
                IsNew = false;
                IsDirty = false;
            }
            return result;
        }

        /// <summary>Adds the regions of the package's worksheet part; the file stays unnamed.</summary>
        public FileLoadResult NewFromDocument(string fileName)
        {
            var regionErrors = new List<Exception>();
            try
            {
                string extension = Path.GetExtension(fileName).ToLowerInvariant();
                // Earlier formats are refused by extension, in any letter case, before the package
                // is opened.
                if (extension == ".mcd" || extension == ".xmcd" || extension == ".xmcdz" || extension == ".mct" || extension == ".xmct")
                    throw new PreviousVersionWorksheetException("The worksheet is of an earlier version; convert it first: " + fileName);
                using (Package package = Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    // Only the first worksheet relationship is used.
                    PackageRelationship main = package.GetRelationshipsByType(PackageOperationsProvider.WorksheetRelationship).FirstOrDefault();
                    if (main == null)
                        throw new IncompatibleFormatWorksheetException("The package holds no worksheet: " + fileName);
                    var document = new XmlDocument();
                    // The relationship's target is relative to the package root, so it is resolved
                    // against "/".
                    using (Stream stream = package.GetPart(PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), main.TargetUri)).GetStream())
                        document.Load(stream);
                    var ns = new XmlNamespaceManager(document.NameTable);
                    ns.AddNamespace("ws", WorksheetNamespace);
                    // The regions in the part's order, null for one that failed to load.
                    var regions = new List<WorksheetRegion>();
                    foreach (string request in EngineValue.Requests(document.SelectNodes("//ws:regions/ws:region/ws:math", ns).Cast<XmlElement>().ToList()))
                    {
                        // A failed region still takes a slot, null, so the designation indices
                        // below keep matching region positions.
                        try { regions.Add(_worksheet.AddRegion(request)); }
                        catch (Exception e) { regions.Add(null); regionErrors.Add(e); }
                    }
                    foreach (var designation in IODesignations.Read(document, ns))
                        if (designation.Item1 < regions.Count && regions[designation.Item1] != null)
                            ((InputOutputRegionManager)InputOutputRegionManager).Designate(designation.Item2, designation.Item3, regions[designation.Item1]);
                }
                // The document's own option is the file's: the part holds none (Save writes none), so calculation is on.
                _calculationOptions.IsCalculationsEnabled = true;
                return new FileLoadResult(null, regionErrors);
            }
            catch (Exception e)
            {
                // Every failure, including the format exceptions above, is returned rather than
                // thrown; regions added before it stay in the worksheet.
                return new FileLoadResult(e, regionErrors);
            }
        }

        public void PreSave(IDocumentSaveOptions options)
        {
        }

        /// <summary>Writes the package: its core properties and the worksheet part with the regions.</summary>
        public Exception SaveFileAndUpdateCWDState(string fileName, IDocumentSaveOptions options, ref bool documentRenamed)
        {
            try
            {
                string extension = Path.GetExtension(fileName).ToLowerInvariant();
                if (extension == ".xps" || extension == ".rtf")
                {
                    // An export: the document keeps its own name and state.
                    if (extension == ".xps")
                        SaveXps(fileName);
                    else
                        RtfDocConstructor.Save(_worksheet.Regions.Select(r => r.Text), fileName);
                    return null;
                }
                // Falls back to the shared provider when none was set.
                IPackageOperationsProvider provider = PackageOpsProvider ?? PackageOperationsProvider.Instance;
                using (Package package = provider.GetPackageForWrite(fileName))
                {
                    provider.AddCoreMetadataPartToPackage(package);
                    PackagePart part = provider.AddMainPartToPackage(package);
                    using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
                    using (XmlWriter writer = XmlWriter.Create(stream))
                    {
                        writer.WriteStartElement("worksheet", WorksheetNamespace);
                        writer.WriteStartElement("regions", WorksheetNamespace);
                        // region-id counts 0, 1, 2 in worksheet order, the same order in which
                        // regions are read back.
                        int id = 0;
                        foreach (WorksheetRegion region in _worksheet.Regions)
                        {
                            writer.WriteStartElement("region", WorksheetNamespace);
                            writer.WriteAttributeString("region-id", (id++).ToString());
                            // Inputs are searched before outputs, and only the first item found
                            // for the region is written.
                            IOItem item = InputOutputRegionManager.Inputs.Concat(InputOutputRegionManager.Outputs).OfType<IOItem>().FirstOrDefault(i => i.Region == region);
                            // A region with no designation passes null for both alias and kind.
                            IODesignations.Write(writer, item == null ? null : item.Alias, item == null ? null : (bool?)item.IsInput);
                            writer.WriteElementString("math", WorksheetNamespace, region.Expression);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
                // A detached copy leaves the document bound to its current file, name, folder and
                // dirty state.
                if (options == null || !options.IsDetachedCopy)
                {
                    // Compared without case, as Windows paths are; a new document has no path, so
                    // its first save always counts as a rename.
                    documentRenamed = !string.Equals(fileName, _filePath, StringComparison.OrdinalIgnoreCase);
                    SetFilePath(fileName);
                    IsNew = false;
                    CWD = Path.GetDirectoryName(fileName);
                    IsDirty = false;
                    if (MetadataModel != null)
                        MetadataModel.MarkSaved();
                }
                return null;
            }
            catch (IOException e) when (!(e is FileNotFoundException || e is DirectoryNotFoundException || e is PathTooLongException))
            {
                return new FileIsUsedByAnotherProcessException("The file cannot be written: " + fileName, e);
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>Prints the worksheet on the dialog's printer with its ticket.</summary>
        public void PrintDocument(Valbeza.Wpf.Printing.PrintDialog printDialog)
        {
            WritePages(() => System.Printing.PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue), printDialog.PrintTicket);
        }

        /// <summary>Writes the worksheet's pages to the writer, with the snapshot events around it.</summary>
        private void WritePages(Func<XpsDocumentWriter> writer, System.Printing.PrintTicket ticket)
        {
            // IsPrinting and the end event are restored even when writing throws.
            IsPrinting = true;
            try
            {
                RaiseSnapshot(OnPrepareSnapshotStart);
                writer().Write(_worksheet, ticket);
            }
            finally
            {
                RaiseSnapshot(OnPrepareSnapshotEnd);
                IsPrinting = false;
            }
        }

        /// <summary>Writes the worksheet's pages to an XPS document, as printing does.</summary>
        private void SaveXps(string fileName)
        {
            // File.Delete is silent for a missing file; removing it first means the XPS document
            // starts empty rather than opening the old file.
            File.Delete(fileName);
            using (var xps = new XpsDocument(fileName, FileAccess.ReadWrite))
                WritePages(() => XpsDocument.CreateXpsDocumentWriter(xps), null);
        }

        public void Dispose()
        {
            // Listeners are told before the worksheet is disposed, so they can still read it.
            var handler = OnDispose;
            if (handler != null)
                handler(this);
            _worksheet.Dispose();
        }

        private void SetFilePath(string fileName)
        {
            _filePath = fileName;
            // DocumentName always follows the file name, so "C:\work\sheet.pkg" gives "sheet.pkg".
            DocumentName = Path.GetFileName(fileName);
            OnPropertyChanged("DisplayFilePath");
            var handler = FilePathChanged;
            if (handler != null)
                handler(this);
        }

        private void RaiseSnapshot(RoutedEventHandler handler)
        {
            if (handler != null)
                handler(this, new RoutedEventArgs());
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
