using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    // The worksheet side of the automation contract, as Spirit's CMathcadPrimeWorksheet and the
    // AutomationSpirit* classes implement it. Calls report failure through return values (-1, null,
    // NaN, an IOManagerErrorCode as int), never through exceptions.

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet
    {
        string Name { get; }
        string FullName { get; }
        bool IsReadOnly { get; }
        bool Modified { get; set; }
        void SetTitle(string titleArg);
        string GetTitle();
        void Activate();
        void Close(SaveOption saveOptionArg);
        void Save();
        void SaveAs(string newDocumentPathArg);
        void Synchronize();
        void PauseCalculation();
        void ResumeCalculation();
        IMathcadPrimeInputs Inputs { get; }
        IMathcadPrimeOutputs Outputs { get; }
        int SetRealValue(string aliasArg, double valueArg, string unitsArg);
        IMathcadPrimeInputResult InputGetRealValue(string aliasArg);
        IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg);
        IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg);
        int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg);
        IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg);
        IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet2 : IMathcadPrimeWorksheet
    {
        bool IsOpen();
        IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg);
        IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg);
        int SetStringValue(string aliasArg, string valueArg);
        string InputGetStringValue(string aliasArg);
        string OutputGetStringValue(string aliasArg);
        int DefaultCalculationTimeout { get; set; }
        string WorksheetTabIcon { get; set; }
        string WorksheetTabName { get; set; }
        string WorksheetClosingPrompt { get; set; }
        string WorksheetDisplayedFilePath { get; set; }
        string WorksheetWorkingDirectory { get; set; }
    }

    [ComVisible(true)]
    public interface IMathcadPrimeWorksheet3 : IMathcadPrimeWorksheet2
    {
        object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg);
        IMathcadPrimeValuesSetter CreateValuesSetter();
        int SetSExprValue(string aliasArg, string sexpressionArg);
        string InputGetSExprValue(string aliasArg);
        IMathcadPrimeGetValueResult InputGetValue(string aliasArg);
        IMathcadPrimeGetValueResult OutputGetValue(string aliasArg);
    }

    /// <summary>Options that a client sets before OpenEx; they become the document's read-only options.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeWorksheetReadonlyOptions
    {
        /// <returns>A WorksheetReadonlyOptionSetResults value.</returns>
        int SetOptionValue(WorksheetReadonlyOptionNames optionNameArg, object optionValueArg);
    }

    /// <summary>The read-only options. The setter's callers use the upper-case names, the getter's the
    /// others; each pair names one option.</summary>
    public enum WorksheetReadonlyOptionNames
    {
        FILE_LOCATION_HISTORY_DISABLED,
        OPERATIONS_WITH_ENABLED_STATE_GENERATION,
        REQUEST_TO_UPDATE_INPUTS_ENABLED,
        CASE_INSENSITIVE_ALIAS_COMPARISON_ENABLED,
        FileLocationHistoryEnabled = FILE_LOCATION_HISTORY_DISABLED,
        WorksheetOperations = OPERATIONS_WITH_ENABLED_STATE_GENERATION,
        RequestToUpdateInputsEnabled = REQUEST_TO_UPDATE_INPUTS_ENABLED,
        CaseInsensitiveAliasComparisonEnabled = CASE_INSENSITIVE_ALIAS_COMPARISON_ENABLED
    }

    public enum WorksheetReadonlyOptionSetResults
    {
        OPTION_CHANGED,
        OPTION_SET_FAILED
    }

    /// <summary>Worksheet operations, as flags. Save is the one operation that generates input and
    /// output states; STATE_GENERATION and GenerateInputsOutputsStates are the names the read-only
    /// option's setter and getter use for it.</summary>
    [System.Flags]
    public enum WorksheetOperations
    {
        None = 0,
        Save = 1,
        STATE_GENERATION = Save,
        GenerateInputsOutputsStates = Save
    }
}
