/*
 * Declares the value shapes that automation calls accept and return. Scalar, matrix and string
 * results each pair the value with an int ErrorCode; input results and plain output results carry
 * Units, and the As variants drop them. IMathcadPrimeGetValueResult bundles every kind at once,
 * with ResultType saying which member holds the value. Inputs and outputs are separate interfaces
 * with identical members, so one cannot stand in for the other as a parameter or property type.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    // Values that cross the automation boundary: aliases of inputs and outputs, results, matrices,
    // states, conflicts and batched value setting.

    [ComVisible(true)]
    public interface IMathcadPrimeInputs
    {
        int Count { get; }
        string GetAliasByIndex(int indexArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeOutputs
    {
        int Count { get; }
        string GetAliasByIndex(int indexArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeMatrix
    {
        /// <summary>
        /// The indexer takes int positions while Rows and Columns are declared double, so a loop
        /// bounded by Rows compares an int against a double.
        /// </summary>
        double this[int rowInd, int colInd] { get; }
        double Rows { get; }
        double Columns { get; }
        /// <summary>The rows of values, for the program itself; not part of the COM contract.</summary>
        [ComVisible(false)]
        double[][] Matrix { get; }
        /// <returns>0, or -1 when an index is out of range.</returns>
        int SetMatrixElement(int rowIndexArg, int columnIndexArg, double valueArg);
        /// <summary>
        /// Returns an int status and hands the element out through valueArg, in the same pattern as
        /// SetMatrixElement above.
        /// </summary>
        int GetMatrixElement(int rowIndexArg, int columnIndexArg, out double valueArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeInputResult
    {
        /// <summary>
        /// The error and the value come back together in one object rather than as a thrown
        /// exception.
        /// </summary>
        int ErrorCode { get; }
        double RealResult { get; }
        string Units { get; }
    }

    [ComVisible(true)]
    public interface IMathcadPrimeOutputResult
    {
        int ErrorCode { get; }
        double RealResult { get; }
        string Units { get; }
    }

    /// <summary>An output read in units the client asked for, so without units of its own.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeOutputResultAs
    {
        int ErrorCode { get; }
        double RealResult { get; }
    }

    [ComVisible(true)]
    public interface IMathcadPrimeInputMatrixResult
    {
        int ErrorCode { get; }
        IMathcadPrimeMatrix MatrixResult { get; }
        string Units { get; }
    }

    [ComVisible(true)]
    public interface IMathcadPrimeOutputMatrixResult
    {
        int ErrorCode { get; }
        IMathcadPrimeMatrix MatrixResult { get; }
        string Units { get; }
    }

    [ComVisible(true)]
    public interface IMathcadPrimeOutputMatrixResultAs
    {
        int ErrorCode { get; }
        IMathcadPrimeMatrix MatrixResult { get; }
    }

    /// <summary>A value of any kind; ResultType tells which of the results holds it.</summary>
    [ComVisible(true)]
    public interface IMathcadPrimeGetValueResult
    {
        /// <summary>
        /// ResultType decides which of RealResult, StringResult and MatrixResult to read; the other
        /// members are still present on every result, whatever its type.
        /// </summary>
        ValueResultTypes ResultType { get; }
        int ErrorCode { get; }
        string Units { get; }
        double RealResult { get; }
        string StringResult { get; }
        IMathcadPrimeMatrix MatrixResult { get; }
    }

    public enum ValueResultTypes
    {
        /// <summary>
        /// UNKNOWN is 0, the enum's default; SCALAR, MATRIX and STRING take 1, 2 and 3, the
        /// integers that cross COM.
        /// </summary>
        UNKNOWN,
        SCALAR,
        MATRIX,
        STRING
    }

    [ComVisible(true)]
    public interface IMathcadPrimeInputsOutputsStates
    {
        int ScalarInputsCount { get; }
        int ScalarOutputsCount { get; }
        /// <summary>
        /// Index lookups give back alias, value and units through out parameters plus an int
        /// status. The alias lookups below omit the alias, which the caller supplied.
        /// </summary>
        int GetInputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg);
        int GetOutputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg);
        int GetInputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg);
        int GetOutputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeInputsOutputsConflicts
    {
        void AddGeneralWarning(string warningArg);
        void AddGeneralError(string errorArg);
        void AddItemWarning(string aliasArg, string warningArg);
        void AddItemError(string aliasArg, string errorArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeValuesSetter
    {
        /// <summary>
        /// Each Add names one alias with one kind of value: a scalar with units, an object matrix
        /// with units, a string, or SExpr text.
        /// </summary>
        void AddScalarValue(string aliasArg, double valueArg, string unitsArg);
        void AddMatrixValue(string aliasArg, object[,] valueArg, string unitsArg);
        void AddStringValue(string aliasArg, string valueArg);
        void AddSExprValue(string aliasArg, string sexpressionArg);
        IMathcadPrimeSetValueResults SetValues(int secondsArg);
    }

    [ComVisible(true)]
    public interface IMathcadPrimeSetValueResults
    {
        /// <summary>
        /// Results can be read by position up to Count or by alias; each is an int.
        /// </summary>
        int Count { get; }
        int GetResultByIndex(int indexArg);
        int GetResultByAlias(string aliasArg);
    }
}
