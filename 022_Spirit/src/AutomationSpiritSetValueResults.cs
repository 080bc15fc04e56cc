/*
 * Gives automation clients access to the per-item results of a set-values operation. Each result
 * is returned as the integer value of its code, and any exception from the wrapped results is
 * turned into 0 or GENERAL_ERROR.
 */
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritSetValueResults : IMathcadPrimeSetValueResults
    {
        private readonly ISetValueResults _setValuesResults;

        public AutomationSpiritSetValueResults(ISetValueResults setValuesResults)
        {
            _setValuesResults = setValuesResults;
        }

        public int Count
        {
            get
            {
                try
                {
                    // An exception here, for example when the wrapped results are null, makes the
                    // count 0.
                    return _setValuesResults.Count;
                }
                catch { }

                return 0;
            }
        }

        public int GetResultByIndex(int indexArg)
        {
            try
            {
                return (int)_setValuesResults.GetResult(indexArg);
            }
            catch
            {}

            // Reached only when GetResult throws, for example for an index or alias it rejects.
            return (int) IOManagerErrorCode.GENERAL_ERROR;
        }

        public int GetResultByAlias(string aliasArg)
        {
            try
            {
                return (int)_setValuesResults.GetResult(aliasArg);
            }
            catch
            { }

            return (int)IOManagerErrorCode.GENERAL_ERROR;
        }
    }
}
