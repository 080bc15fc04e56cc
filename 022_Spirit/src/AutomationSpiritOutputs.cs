/*
 * Exposes a list of output aliases through the IMathcadPrimeOutputs interface by forwarding to the
 * inherited alias-list members. The list comes from a plain list of names or an IIOItemCollection,
 * and exceptions from the base become neutral return values.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using System;
using System.Collections.Generic;

namespace Spirit
{
    using Spirit.AutomationService;

    /// <summary>
    /// This class encapsulates all the needed for the outputs.
    /// </summary>
    public class AutomationSpiritOutputs : AutomationSpiritAliasesList, IMathcadPrimeOutputs
    {
        public AutomationSpiritOutputs(List<String> aliasesList) : base(aliasesList) { }
        
        public AutomationSpiritOutputs(IIOItemCollection inputs) : base(inputs) { }

        #region IMathcadPrimeOutputs Members

        int IMathcadPrimeOutputs.Count
        {
            get
            {
                try
                {
                    return Count;
                }
                catch
                {
                }
                // Reached only when the inherited Count throws, so callers see 0 instead of an
                // exception.
                return 0;
            }
        }

        string IMathcadPrimeOutputs.GetAliasByIndex(int indexArg)
        {
            try
            {
                return GetAliasByIndex( indexArg );
            }
            catch
            {
            }
            // Reached only when the inherited GetAliasByIndex throws; the exception is swallowed
            // and null is returned.
            return null;
        }
        #endregion
    }
}
