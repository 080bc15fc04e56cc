using System;
using System.Collections;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Worksheet;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// A region designated as input or output under an alias. Its value is read from the engine
    /// when asked: a number is a scalar, a string a string, a matrix a matrix, anything else an error state.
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

        public IUnitedScalarState ScalarState { get { IOValueState s = ReadState(); return s.Value is double ? s : null; } }
        public IUnitedMatrixState MatrixState { get { IOValueState s = ReadState(); return s.Value is double[][] ? s : null; } }
        public IStringState StringState { get { IOValueState s = ReadState(); return s.Value is string ? s : null; } }
        public IValueState ErrorState { get { return ReadState(); } }

        public void ShowInWorksheet()
        {
            Region.BringIntoView();
            Region.Focus();
        }

        /// <summary>The region's value as the engine holds it (its %result: a number, a string or a matrix), in the state of its kind; an error is an error state.</summary>
        public IOValueState ReadState()
        {
            object v = EngineValue.Plain(ValueOf(Region.Handle));
            return new IOValueState(v == null ? IOManagerErrorCode.UndefinedError : IOManagerErrorCode.NONE, v, "");
        }
    }
}
