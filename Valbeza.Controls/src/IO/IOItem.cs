using System;
using System.Collections;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Worksheet;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// A region designated as input or output under an alias. Its value is read from the engine
    /// when asked: a number is a scalar, a string a string, anything else an error state.
    /// </summary>
    public class IOItem : ICommonValueItem, IScalarItemWithOriginalState
    {
        public IOItem(string alias, bool isInput, WorksheetRegion region, Func<int, IDictionary> valueOf)
        {
            Alias = alias;
            IsInput = isInput;
            Region = region;
            ValueOf = valueOf;
        }

        public string Alias { get; private set; }
        public bool IsInput { get; private set; }
        public WorksheetRegion Region { get; private set; }
        internal Func<int, IDictionary> ValueOf { get; private set; }
        public IUnitedScalarState OriginalScalarState { get; internal set; }

        public IUnitedScalarState ScalarState { get { return ReadState() as IUnitedScalarState; } }
        public IUnitedMatrixState MatrixState { get { return ReadState() as IUnitedMatrixState; } }
        public IStringState StringState { get { return ReadState() as IStringState; } }
        public IValueState ErrorState { get { IValueState s = ReadState(); return s.ErrorCode == IOManagerErrorCode.NONE ? null : s; } }

        public void ShowInWorksheet()
        {
            Region.BringIntoView();
            Region.Focus();
        }

        /// <summary>The region's value as the engine holds it, in the state of its kind.</summary>
        public IValueState ReadState()
        {
            IDictionary value = ValueOf(Region.Handle);
            object v = value == null ? null : value.Contains("value") ? value["value"] : null;
            string units = value != null && value.Contains("units") ? Convert.ToString(value["units"]) : "";
            if (v is string)
                return new IOValueState(IOManagerErrorCode.NONE, v, units);
            if (v is IConvertible)
                return new IOValueState(IOManagerErrorCode.NONE, Convert.ToDouble(v), units);
            if (v is double[][])
                return new IOValueState(IOManagerErrorCode.NONE, v, units);
            return new IOValueState(IOManagerErrorCode.UndefinedError, null, units);
        }
    }
}
