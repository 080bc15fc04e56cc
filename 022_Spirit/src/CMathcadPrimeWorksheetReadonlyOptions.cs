/*
 * Holds four worksheet options set one at a time by automation clients. It converts them into a
 * DocumentReadonlyOptions object for the document. SetOptionValue validates and stores each value
 * and reports OPTION_CHANGED or OPTION_SET_FAILED. ConvertToDocumentReadonlyOptions reads the
 * stored fields, so options left unset keep their defaults: false for the flags and the enum's
 * default value.
 */
using System;
using Valbeza.Controls.Core;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    class CMathcadPrimeWorksheetReadonlyOptions : IMathcadPrimeWorksheetReadonlyOptions, IConvertableToDocumentReadonlyOptions
    {

        private bool _fileLocationHistoryDisabled;
        private WorksheetOperations _operationsWithEnabledStateGeneration;
        private bool _requestToUpdateInputsEnabled;
        bool _caseInsensitiveAliasComparisonEnabled;

        /// <summary>
        /// Any exception inside the switch is turned into OPTION_SET_FAILED. A failed set leaves
        /// the old value in place. A value equal to the current one still reports OPTION_CHANGED.
        /// </summary>
        public int SetOptionValue(WorksheetReadonlyOptionNames optionNameArg, object optionValueArg)
        {
            int returnValue;
            try
            {
                switch (optionNameArg)
                {
                    case WorksheetReadonlyOptionNames.FILE_LOCATION_HISTORY_DISABLED:
                        bool fileLocationHistoryDisabled = false;
                        if (TryConvertToBool(optionValueArg, ref fileLocationHistoryDisabled))
                        {
                            _fileLocationHistoryDisabled = fileLocationHistoryDisabled;
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED;
                        }
                        else
                        {
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED;
                        }
                        break;
                    case WorksheetReadonlyOptionNames.OPERATIONS_WITH_ENABLED_STATE_GENERATION:
                        WorksheetOperations worksheetOperations;
                        // The value is converted to text and then parsed. Both enum member names
                        // and numeric text are accepted, so an int 5 becomes "5" and parses. A
                        // null value throws here and ends as OPTION_SET_FAILED.
                        if (Enum.TryParse(optionValueArg.ToString(),
                            out worksheetOperations))
                        {
                            _operationsWithEnabledStateGeneration = worksheetOperations;
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED;
                        }
                        else
                        {
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED;
                        }
                        
                        break;
                    case WorksheetReadonlyOptionNames.REQUEST_TO_UPDATE_INPUTS_ENABLED:
                        bool requestToUpdateInputsEnabled = false;
                        if (TryConvertToBool(optionValueArg, ref requestToUpdateInputsEnabled))
                        {
                            _requestToUpdateInputsEnabled = requestToUpdateInputsEnabled;
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED;
                        }
                        else
                        {
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED;
                        }
                        break;
                    case WorksheetReadonlyOptionNames.CASE_INSENSITIVE_ALIAS_COMPARISON_ENABLED:
                        bool caseInsensitiveAliasComparisonEnabled = false;
                        if (TryConvertToBool(optionValueArg, ref caseInsensitiveAliasComparisonEnabled))
                        {
                            _caseInsensitiveAliasComparisonEnabled = caseInsensitiveAliasComparisonEnabled;
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED;
                        }
                        else
                        {
                            returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED;
                        }
                        break;
                    default:
                        returnValue = (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED;
                        break;
                }
            }
            catch { return (int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED; }

            return returnValue;
        }

        /// <summary>
        /// Accepts a bool, or a short, int or long where any nonzero value means true; 2 gives true
        /// and 0 gives false. Strings, bytes and all other types fail. A long outside the int range
        /// makes Convert.ToInt32 throw, which SetOptionValue turns into OPTION_SET_FAILED.
        /// </summary>
        private static bool TryConvertToBool(object value, ref bool returnValue)
        {
            if (value != null)
            {
                if (value is bool)
                {
                    returnValue = (bool) value;
                    return true;
                }
                if (value is short || value is int || value is long)
                {
                    returnValue = (Convert.ToInt32(value) != 0);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the STATE_GENERATION flag of the stored operations is passed on. The file-location
        /// flag is inverted, because the stored option means disabled while the document option
        /// takes an enabled value.
        /// </summary>
        public DocumentReadonlyOptions ConvertToDocumentReadonlyOptions()
        {
            return new DocumentReadonlyOptions(_operationsWithEnabledStateGeneration.HasFlag(WorksheetOperations.STATE_GENERATION), 
                !_fileLocationHistoryDisabled, _requestToUpdateInputsEnabled, _caseInsensitiveAliasComparisonEnabled);
        }
    }
}
