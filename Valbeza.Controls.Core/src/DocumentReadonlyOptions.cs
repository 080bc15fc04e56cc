namespace Valbeza.Controls.Core
{
    /// <summary>Options a document is opened with, that it keeps unchanged while it is open.</summary>
    public class DocumentReadonlyOptions
    {
        public DocumentReadonlyOptions(bool generateInputsOutputsStatesOnSave, bool fileLocationHistoryEnabled,
            bool requestToUpdateInputsEnabled, bool caseInsensitiveAliasComparisonEnabled)
        {
            GenerateInputsOutputsStatesOnSave = generateInputsOutputsStatesOnSave;
            FileLocationHistoryEnabled = fileLocationHistoryEnabled;
            RequestToUpdateInputsEnabled = requestToUpdateInputsEnabled;
            CaseInsensitiveAliasComparisonEnabled = caseInsensitiveAliasComparisonEnabled;
        }

        /// <summary>Saving collects the states of the designated inputs and outputs.</summary>
        public bool GenerateInputsOutputsStatesOnSave { get; private set; }

        /// <summary>Opening and saving add the file to the recent files.</summary>
        public bool FileLocationHistoryEnabled { get; private set; }

        public bool RequestToUpdateInputsEnabled { get; private set; }

        /// <summary>Aliases of inputs and outputs match regardless of case.</summary>
        public bool CaseInsensitiveAliasComparisonEnabled { get; private set; }
    }
}
