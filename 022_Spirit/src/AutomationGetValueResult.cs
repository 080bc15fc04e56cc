/*
 * Presents one value item to automation clients as a typed result. Its type, units and value are
 * taken from whichever state object on the item is non-null. The checks run in the order scalar,
 * then matrix, then string, and each getter falls back to a neutral value: NaN, null, -1 or
 * UNKNOWN.
 */
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using System;
using Mcp = Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationGetValueResult : IMathcadPrimeGetValueResult
    {
        private readonly ICommonValueItem _valueItem;

        public AutomationGetValueResult(Valbeza.Controls.Core.IORegions.ICommonValueItem valueItem)
        {
            _valueItem = valueItem;
        }

        public ValueResultTypes ResultType
        {
            get
            {
                // The first non-null state wins, so an item with both scalar and matrix states
                // reports SCALAR.
                if (_valueItem.ScalarState != null)
                {
                    return ValueResultTypes.SCALAR;
                }
                else if (_valueItem.MatrixState != null)
                {
                    return ValueResultTypes.MATRIX;
                }
                else if (_valueItem.StringState != null)
                {
                    return ValueResultTypes.STRING;
                }

                // Reaching this point is expected only for items that hold a real error; UNKNOWN
                // is returned either way.
                DebugTools.DevAssert(_valueItem.ErrorState != null && _valueItem.ErrorState.ErrorCode != IOManagerErrorCode.NONE);
                return ValueResultTypes.UNKNOWN;
            }
        }

        public int ErrorCode
        {
            get
            {
                // Returns -1 when the item has no error state at all, so that case stays distinct
                // from any cast enum value.
                if (DebugTools.AssertNotNull(_valueItem.ErrorState).Failed)
                {
                    return -1;
                }

                return (int)_valueItem.ErrorState.ErrorCode;
            }
        }

        public string Units
        {
            get
            {
                if (_valueItem.ScalarState != null)
                {
                    return _valueItem.ScalarState.Units;
                }
                else if (_valueItem.MatrixState != null)
                {
                    return _valueItem.MatrixState.Units;
                }

                // String and error items have no units and give null.
                return null;
            }
        }

        public double RealResult
        {
            get
            {
                if (_valueItem.ScalarState != null)
                {
                    return _valueItem.ScalarState.Value;
                }

                // NaN stands in for any non-scalar item, including matrix items.
                return Double.NaN;
            }
        }

        public string StringResult
        {
            get
            {
                if (_valueItem.StringState != null)
                {
                    return _valueItem.StringState.Value;
                }

                return null;
            }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            get
            {
                if (_valueItem.MatrixState != null)
                {
                    // Wraps the matrix in a new AutomationSpiritMatrix on every call.
                    return new AutomationSpiritMatrix(_valueItem.MatrixState.Value);
                }

                return null;
            }
        }

    }
}
