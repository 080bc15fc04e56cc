using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    // The automation contract that the main program's COM server implements (Spirit's
    // CMathcadPrimeApplication and the classes it hands out), written from those classes. The class
    // factory serves one application pointer for all three application IIDs, so each later version
    // extends the one before it.

    [ComVisible(true), Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25")]
    public interface IMathcadPrimeApplication
    {
        bool Visible { get; set; }
        void Activate();
        void Quit(SaveOption saveOptionArg);
        IMathcadPrimeWorksheet ActiveWorksheet { get; }
        IMathcadPrimeWorksheet Open(string documentPathArg);
        int InitializeEvents(IMathcadPrimeEvents eventsArg);
        IMathcadPrimeWorksheets Worksheets { get; }
    }

    [ComVisible(true), Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6")]
    public interface IMathcadPrimeApplication2 : IMathcadPrimeApplication
    {
        void CloseAll(SaveOption saveOptionArg);
        string GetVersion();
        int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg);
        int SubscribeEvent(MathcadPrimeEvents primeEventArg);
        int UnsubscribeEvent(MathcadPrimeEvents primeEventArg);
    }

    [ComVisible(true), Guid("A010504B-2FE6-402E-AD27-E24A8DE5C467")]
    public interface IMathcadPrimeApplication3 : IMathcadPrimeApplication2
    {
        IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions();
        IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg);
    }

    /// <summary>The open worksheets.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheets
    {
        int Count { get; }
        IMathcadPrimeWorksheet2 Item(int indexArg);
    }

    /// <summary>Event sink that a client hands to InitializeEvents.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeEvents
    {
        void OnSelect(IMathcadPrimeInputs inputs, IMathcadPrimeOutputs outputs);
        void OnSave(string documentName);
        void OnExit();
    }

    /// <summary>Event sink that a client hands to InitializeEvents2; each call is sent only when
    /// its MathcadPrimeEvents value is subscribed.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeEvents2
    {
        void OnWorksheetSaved(string documentName);
        void OnWorksheetClosed(string documentPath, string documentName);
        void OnWorksheetModified(string documentPath, string documentName, bool isModified);
        void OnWorksheetRenamed(string previousFullName, string currentFullName, string previousName, string currentName);
        void OnWorksheetInputsOutputsSelected(string documentPath, string documentName, IMathcadPrimeInputs inputs, IMathcadPrimeOutputs outputs);
        void OnWorksheetStatesGenerated(string documentPath, string documentName, WorksheetOperations operation,
            IMathcadPrimeInputsOutputsStates states, IMathcadPrimeInputsOutputsConflicts conflicts);
        void OnWorksheetStatesGenerating(string documentPath, string documentName, WorksheetOperations operation,
            IMathcadPrimeInputsOutputsStates states, IMathcadPrimeInputsOutputsConflicts conflicts);
        void OnWorksheetRequestToUpdateInputs(string documentPath, string documentName, IMathcadPrimeValuesSetter setter);
        void OnExit();
    }

    /// <summary>A server object that holds client event sinks and lets them go when its proxy goes.</summary>
    public interface IReleasableRealSubject
    {
        void ReleaseComEvents();
    }

    public enum SaveOption
    {
        SaveChanges,
        DoNotSaveChanges,
        PromptToSaveChanges
    }

    public enum MathcadPrimeEvents
    {
        OnSave,
        OnClose,
        OnChange,
        OnRename,
        OnSelect,
        OnExit,
        OnStatesGenerated,
        OnStatesGenerating,
        OnRequestToUpdateInputs
    }
}
