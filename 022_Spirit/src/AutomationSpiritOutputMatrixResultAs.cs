using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the output matrix result class for the Spirit.
    /// It implements the IMathcadPrimeOutputMatrixResultAs interface.
    /// </summary>
    public class AutomationSpiritOutputMatrixResultAs : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResultAs
    {
        /// <summary>
        /// This interface has no Units member, so units stay reachable only through the public base
        /// property.
        /// </summary>
        public AutomationSpiritOutputMatrixResultAs(IUnitedMatrixState matrixState) : base(matrixState)
        { }

        #region IMathcadPrimeOutputMatrixResultAs Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        int IMathcadPrimeOutputMatrixResultAs.ErrorCode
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
                // Failures map to -1 for the code here and to null for the matrix.
                return -1;
            }
        }

        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResultAs.MatrixResult
        {
            get
            {
                try
                {
                    return MatrixResult;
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
