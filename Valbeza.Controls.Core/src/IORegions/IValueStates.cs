namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>A value as read from a designated region, with its outcome.</summary>
    public interface IValueState
    {
        IOManagerErrorCode ErrorCode { get; }
    }

    /// <summary>A real scalar with its units.</summary>
    public interface IUnitedScalarState : IValueState
    {
        double Value { get; }
        string Units { get; }
    }

    /// <summary>A real matrix (rows of columns) with its units.</summary>
    public interface IUnitedMatrixState : IValueState
    {
        double[][] Value { get; }
        string Units { get; }
    }

    /// <summary>A string value.</summary>
    public interface IStringState : IValueState
    {
        string Value { get; }
    }
}
