using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the output result class for the Spirit.
    /// It implements the IMathcadPrimeOutputResultAs interface.
    /// </summary>
    public class AutomationSpiritOutputResultAs : IMathcadPrimeOutputResultAs
    {
        /// <summary>
        /// This class stands alone rather than deriving from AutomationSpiritResult. It keeps only
        /// the error code and the value, with no units.
        /// </summary>
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;


        /// <summary>
        /// Constructor to generate an AutomationSpiritOutputResultAs instance from an IUnitedScalarState instance
        /// </summary>
        /// <param name="scalarState"> An instance implementing the IUnitedScalarState interface </param>
        public AutomationSpiritOutputResultAs(IUnitedScalarState scalarState)
        {
            _errorCode = scalarState.ErrorCode;
            _realResult = scalarState.Value;            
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

        #region IMathcadPrimeOutputResultAs Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        public int ErrorCode
        {
            // This is a public property, so class callers and interface callers get the same
            // integer, cast directly from the enum.
            get
            {
                try
                {
                    return (int) _errorCode;
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// NaN is only the fallback for a read that throws. The stored value is returned even when
        /// ErrorCode reports a failure, so check the code first.
        /// </summary>
        public double RealResult
        {
            get
            {
                try
                {
                    return _realResult;
                }
                catch
                {
                }
                return double.NaN;
            }
        }

        #endregion
    }
}
