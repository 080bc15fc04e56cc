using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the general matrix result class for the Spirit.
    /// </summary>
    public class AutomationSpiritMatrixResult
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly AutomationSpiritMatrix _matrixResult;
        private readonly string _units;


        /// <summary>
        /// Constructor to generate an AutomationSpiritMatrixResult instance from an IUnitedMatrixState instance
        /// </summary>
        /// <param name="matrixState"> An instance implementing the IUnitedMatrixState interface </param>
        public AutomationSpiritMatrixResult(IUnitedMatrixState matrixState)
        {
            // A null state leaves the matrix and units null and reports UndefinedError, so clients
            // still get an error code rather than an exception.
            if(matrixState != null)
            {
                _errorCode = matrixState.ErrorCode;
                // The array from matrixState.Value is wrapped without copying here, so
                // SetMatrixElement on MatrixResult writes into that same array. A null Value gives
                // a matrix whose Rows and Columns read -1.
                _matrixResult = new AutomationSpiritMatrix(matrixState.Value);
                _units = matrixState.Units;
            }
            else
            {
                _errorCode = IOManagerErrorCode.UndefinedError;
            }
        }

        /// <summary>
        /// Gives access to the Error code as it is represented in the CoreEngine,
        /// i.e. as being of the type IOManagerErrorCode.
        /// </summary>
        /// <returns> the ErrorCode as an IOManagerErrorCode </returns>
        public IOManagerErrorCode ErrorCodeInternal
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// The error code of the computation as an integer.
        /// </summary>
        public int ErrorCode
        {
            get { return (int) _errorCode; }
        }

        /// <summary>
        /// The resulting matrix.
        /// </summary>
        public IMathcadPrimeMatrix MatrixResult
        {
            get { return _matrixResult; }
        }

        /// <summary>
        /// The units of the result.
        /// </summary>
        public string Units
        {
            get { return _units; }
        }
    }

    /// <summary>
    /// Exposes the base result through IMathcadPrimeInputMatrixResult. The explicit members turn a
    /// failed read into -1 for the code and null for the matrix and units.
    /// </summary>
    public class AutomationSpiritInputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeInputMatrixResult
    {
        public AutomationSpiritInputMatrixResult(IUnitedMatrixState matrixState) : base(matrixState)
        {        }

        #region IMathcadPrimeMatrixResult Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        int IMathcadPrimeInputMatrixResult.ErrorCode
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

        IMathcadPrimeMatrix IMathcadPrimeInputMatrixResult.MatrixResult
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

        string IMathcadPrimeInputMatrixResult.Units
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
