using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the general scalar result class for the Spirit.
    /// </summary>
    public class AutomationSpiritResult
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;
        private readonly string _units;


        /// <summary>
        /// Constructor to generate an AutomationSpiritResult instance from an IUnitedScalarState instance
        /// </summary>
        /// <param name="scalarState"> An instance implementing the IUnitedScalarState interface </param>
        public AutomationSpiritResult(IUnitedScalarState scalarState)
        {
            // A null state reports UndefinedError with null units and a RealResult of 0.0, not
            // NaN. Check the error code before trusting the value.
            if( scalarState != null )
            {
                _errorCode = scalarState.ErrorCode;
                _realResult = scalarState.Value;
                _units = scalarState.Units;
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
            // The enum is cast directly, so clients see the same integer codes that
            // IOManagerErrorCode carries.
            get { return (int) _errorCode; }
        }

        /// <summary>
        /// The real value of the result.
        /// </summary>
        public double RealResult
        {
            get { return _realResult; }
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
    /// This is the input result class for the Spirit.
    /// It implements the IMathcadPrimeInputResult interface.
    /// </summary>
    public class AutomationSpiritInputResult : AutomationSpiritResult, IMathcadPrimeInputResult
    {
        /// <summary>
        /// The explicit interface members keep exceptions from crossing to the automation client. A
        /// failure becomes -1, NaN or null instead.
        /// </summary>
        public AutomationSpiritInputResult(IUnitedScalarState scalarState) : base(scalarState)
        { }


        #region IMathcadPrimeInputResult Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        int IMathcadPrimeInputResult.ErrorCode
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
        /// A property giving the possibility to get the result value of the local equation.
        /// </summary>
        /// <returns> the value of the local equation for the calculation parameters, or NaN on failure. </returns>
        double IMathcadPrimeInputResult.RealResult
        {
            // NaN comes back only if the read throws. For a null state this returns 0.0, and
            // ErrorCode reports UndefinedError.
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

        string IMathcadPrimeInputResult.Units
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
