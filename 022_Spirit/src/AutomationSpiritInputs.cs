/*
 * Exposes a list of input aliases through the IMathcadPrimeInputs interface by forwarding to the
 * inherited alias-list members. The list is built either from a plain list of names or from an
 * IIOItemCollection, and each interface member turns any exception from the base into a neutral
 * return value.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using System;
using System.Collections.Generic;

namespace Spirit
{
    using Spirit.AutomationService;

    /// <summary>
    /// This class encapsulates all the needed for the inputs.
    /// </summary>
    public class AutomationSpiritInputs : AutomationSpiritAliasesList, IMathcadPrimeInputs
    {
        public AutomationSpiritInputs(List<String> aliasesList) : base(aliasesList) { }

        public AutomationSpiritInputs(IIOItemCollection inputs) : base(inputs) { }
                

        #region IMathcadPrimeInputs Setup

        #region IMathcadPrimeInputs Members

        int IMathcadPrimeInputs.Count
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
                // Reached only when the inherited Count throws; the exception is swallowed, so
                // callers see 0 instead of an error.
                return 0;
            }
        }

        string IMathcadPrimeInputs.GetAliasByIndex(int indexArg)
        {
            try
            {
                return GetAliasByIndex( indexArg );
            }
            catch
            {
            }
            // Reached only when the inherited GetAliasByIndex throws; callers then get null rather
            // than an exception.
            return null;
        }
        #endregion

        #endregion

    }
}
