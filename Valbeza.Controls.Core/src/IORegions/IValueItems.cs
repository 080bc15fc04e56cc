using System.Collections.Generic;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>Something named by an alias.</summary>
    public interface IItemAlias
    {
        string Alias { get; }
    }

    /// <summary>A designated input or output, named by its alias.</summary>
    public interface IIOItem : IItemAlias
    {
    }

    /// <summary>The inputs or the outputs of a worksheet.</summary>
    public interface IIOItemCollection : IEnumerable<IIOItem>
    {
        int Count { get; }

        /// <summary>The item of that alias, matched with or without case; null when none.</summary>
        IIOItem GetItem(string alias, bool caseInsensitive);
    }

    /// <summary>An item whose value is a scalar.</summary>
    public interface IScalarItem : IIOItem
    {
        IUnitedScalarState ScalarState { get; }
    }

    /// <summary>An input with the value it had before the last set.</summary>
    public interface IScalarItemWithOriginalState : IScalarItem
    {
        IUnitedScalarState OriginalScalarState { get; }
    }

    /// <summary>An item whose value is a matrix.</summary>
    public interface IMatrixItem : IIOItem
    {
        IUnitedMatrixState MatrixState { get; }
    }

    /// <summary>An item read without knowing its kind: the state that is set tells it.</summary>
    public interface ICommonValueItem : IScalarItem, IMatrixItem, IStringItem
    {
        IValueState ErrorState { get; }
    }

    /// <summary>The scalar inputs and outputs of a worksheet with their states.</summary>
    public interface IInputOutputItemsStates
    {
        IList<IScalarItemWithOriginalState> InputItems { get; }
        IList<IScalarItem> OutputItems { get; }
    }

    /// <summary>Results of a SetValues call, by index or by alias.</summary>
    public interface ISetValueResults
    {
        int Count { get; }
        IOManagerErrorCode GetResult(int index);
        IOManagerErrorCode GetResult(string alias);
        IEnumerable<IOManagerErrorCode> AllResults { get; }
    }

    /// <summary>Values gathered by alias and then set on the inputs at once.</summary>
    public interface IValuesSetter
    {
        /// <summary>The aliases of the values added.</summary>
        IEnumerable<string> Aliases { get; }
        void AddScalarValue(string alias, double value, string units);
        void AddMatrixValue(string alias, object[,] value, string units);
        void AddStringValue(string alias, string value);
        void AddSExprValue(string alias, string sexpression);
        ISetValueResults SetValues(int seconds);
    }
}
