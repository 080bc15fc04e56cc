/*
 * Declares the contract of an open worksheet document: naming and paths, dirty and calculation
 * state, access to inputs and outputs, and file, print, find and calculation operations, with
 * events for path, dirty and working-directory changes, snapshot preparation and disposal. It only
 * declares members, so the behavior belongs to implementations. The value types it takes and
 * returns, such as FileLoadResult and IDocumentSaveOptions, are what a document and its callers
 * share.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.IO;

namespace Valbeza.Controls.Core
{
    /// <summary>An open worksheet document, as the program and its automation use it.</summary>
    public interface IEngineeringDocument : INotifyPropertyChanged, IDisposable
    {
        string DocumentName { get; set; }
        string DisplayDocumentName { get; }
        string FileName { get; }
        string FilePath { get; }
        string DisplayFilePath { get; }
        string CWD { get; set; }
        string DocumentTabIcon { get; set; }
        string CustomizedClosePrompt { get; set; }
        string CustomizedDocumentName { get; set; }
        string CustomizedFilePath { get; set; }
        string CustomizedWindowTitle { get; set; }
        bool IsNew { get; }
        bool IsDirty { get; set; }
        bool IsDocumentATemplate { get; set; }
        bool CanBeSavedWithOriginalName { get; }
        bool IsPrinting { get; }
        bool IsCalculationsEnabled { get; set; }
        int PageCount { get; }
        double Zoom { get; set; }
        /// <summary>
        /// Its properties have private setters, so the options are fixed once the object is built.
        /// </summary>
        DocumentReadonlyOptions ReadonlyOptions { get; }
        DocCalculationOptions DocCalculationOptions { get; }
        IDocCalculationVariables DocCalculationVariables { get; }
        IMetadataModel MetadataModel { get; set; }
        IInputOutputRegionManager InputOutputRegionManager { get; }
        IList Inputs { get; }
        IList Outputs { get; }
        IFileOperationsProvider FileOpsProvider { get; set; }

        event Action<string> CwdUpdated;
        event Action<IEngineeringDocument> FilePathChanged;
        event Action<IEngineeringDocument> IsDirtyChanged;
        event Action<IEngineeringDocument> OnDispose;
        event RoutedEventHandler OnPrepareSnapshotStart;
        event RoutedEventHandler OnPrepareSnapshotEnd;

        /// <summary>
        /// Region errors go into DeserializationExceptions, which makes
        /// ErrorsOccurredWhenLoadingRegions true even when LoadException is null.
        /// </summary>
        FileLoadResult OpenFileAndUpdateCWDState(string fileName);
        FileLoadResult NewFromDocument(string fileName);
        /// <summary>
        /// RegularSaveOptions.WithStatesGeneration asks for input/output states and Empty does not;
        /// both report neither a detached copy nor exception handling.
        /// </summary>
        void PreSave(IDocumentSaveOptions options);
        /// <summary>Saves to fileName; the error, or null when it saved. documentRenamed tells whether the file path changed.</summary>
        Exception SaveFileAndUpdateCWDState(string fileName, IDocumentSaveOptions options, ref bool documentRenamed);
        void PrintDocument(Valbeza.Wpf.Printing.PrintDialog printDialog);
        bool Find(string text, LogicalDirection direction, bool startRight, FindOptions options);
        void Recalculate();
        void SetCalculationEnabledWithoutTriggeringIsDirty(bool enabled);
        void InitializeCalculationOptionsAndSystemVariables();
        /// <summary>Waits until calculation is idle, processing results at the given priority; throws TimeoutException after timeoutSeconds.</summary>
        void FireWaitForCalculationIdle(int timeoutSeconds, CalcResultsProcessingPriorities priority);
        string GetEngineVersion();
        /// <summary>
        /// The provider is settable, so a caller can give the document another
        /// IPackageOperationsProvider; PackageOperationsProvider is the implementation shown here.
        /// </summary>
        IPackageOperationsProvider PackageOpsProvider { get; set; }
    }
}
