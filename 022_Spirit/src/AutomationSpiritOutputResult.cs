using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the output result class for the Spirit.
    /// It implements the IMathcadPrimeOutputResult interface.
    /// </summary>
    public class AutomationSpiritOutputResult : AutomationSpiritResult, IMathcadPrimeOutputResult
    {
        /// <summary>
        /// Scalar output wrapper. With a null state the interface reports UndefinedError, a value
        /// of 0.0 and null units.
        /// </summary>
        public AutomationSpiritOutputResult(IUnitedScalarState scalarState) : base(scalarState)
        { }

        #region IMathcadPrimeOutputResult Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        int IMathcadPrimeOutputResult.ErrorCode
        {
            get
            {
                try
                {
                    return ErrorCode;
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// NaN appears only when the read throws, so it does not signal a null state.
        /// </summary>
        double IMathcadPrimeOutputResult.RealResult
        {
            get
            {
                try
                {
                    return RealResult;
                }
                catch
                {
                }
                return double.NaN;
            }
        }

        string IMathcadPrimeOutputResult.Units
        {
            get
            {
                try
                {
                    return Units;
                }
                catch
                {
                }
                return null;
            }
        }
        #endregion
    }
}
