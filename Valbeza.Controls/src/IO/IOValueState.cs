using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    /// <summary>A value read from a designated region: a scalar, a matrix or a string, with its units and outcome.</summary>
    public class IOValueState : IUnitedScalarState, IUnitedMatrixState, IStringState
    {
        private readonly object _value;

        public IOValueState(IOManagerErrorCode errorCode, object value, string units)
        {
            ErrorCode = errorCode;
            _value = value;
            Units = units;
        }

        public IOManagerErrorCode ErrorCode { get; private set; }
        public object Value { get { return _value; } }
        public string Units { get; private set; }
        double IUnitedScalarState.Value { get { return _value is double ? (double)_value : double.NaN; } }
        double[][] IUnitedMatrixState.Value { get { return _value as double[][]; } }
        string IStringState.Value { get { return _value as string; } }
    }
}
