using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// This is the class for being a matrix for the calculation, specs IMathcadPrimeMatrix
    /// </summary>
    public class AutomationSpiritMatrix : IMathcadPrimeMatrix
    {
        #region Private Members

        /// <summary>
        /// The storage is jagged: each row is its own array and rows may differ in length, so
        /// bounds are checked per row.
        /// </summary>
        private readonly double[][] _matrix;


        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of AutomationSpiritMatrix with the specified number of rows and columns
        /// initialized with NaN
        /// </summary>
        /// <param name="rows">the number of rows</param>
        /// <param name="columns">the number of columns</param>
        public AutomationSpiritMatrix(int rows, int columns)
        {
            // A negative row or column count makes the allocation throw OverflowException. A count
            // of zero gives an empty matrix.
            _matrix = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                _matrix[i] = new double[columns];
                for (int j = 0; j < columns; j++)
                {
                    // NaN marks cells that were never set, so they stay distinct from a computed
                    // 0.
                    _matrix[i][j] = double.NaN;
                }
            }

        }

        /// <summary>
        /// Creates a new instance of AutomationSpiritMatrix with the specified values.
        /// The given matrix is taken by reference so do not write to the original matrix array afterwards.
        /// </summary>
        /// <param name="matrix">the values for the matrix</param>
        public AutomationSpiritMatrix(double[][] matrix)
        {
            // A null array is accepted. Size queries then report -1 by -1, and element access
            // returns -1.
            _matrix = matrix;
        }
        #endregion

        #region AutomationSpiritMatrix Setup

        /// <summary>
        /// Returns the live backing array, so writes through it change this matrix.
        /// </summary>
        public double[][] Matrix
        {
            get
            {
                return _matrix;
            }
        }

        #region IMathcadPrimeMatrix Members

        /// <summary>
        /// Gets the value of a matrix element.
        /// </summary>
        /// <param name="rowInd"> The row index </param>
        /// <param name="colInd"> The column index </param>
        /// <returns> Matrix element, or NaN if the indices are out of range </returns>
        public double this[int rowInd, int colInd]
        {
            get
            {
                double value;
                // A stored NaN and an out-of-range index both come back as NaN here. Callers who
                // need to tell them apart should use the return code of GetMatrixElement.
                if (GetMatrixElement(rowInd, colInd, out value) != -1)
                {
                    return value;
                }
                return double.NaN;
            }
        }
        #endregion

        #region IMathcadPrimeMatrix Members

        /// <summary>
        /// The interface declares this as double, but the value is always a whole number taken from
        /// GetMatrixSize.
        /// </summary>
        public double Rows
        {
            get
            {
                var rows = 0;
                var columns = 0;
                GetMatrixSize(out rows, out columns);
                return rows;
            }
        }

        public double Columns
        {
            get
            {
                var rows = 0;
                var columns = 0;
                GetMatrixSize(out rows, out columns);
                return columns;
            }
        }
        #endregion

        #region IMathcadPrimeMatrix Members

        /// <summary>
        /// Columns are read from the first row only. Null storage gives -1 by -1. Zero rows makes
        /// _matrix[0] throw, which is caught as 0 by 0. Example: three rows of length 4 give 3 by
        /// 4.
        /// </summary>
        private void GetMatrixSize(out int rows, out int columns)
        {
            try
            {
                rows = _matrix != null ? _matrix.Length : -1;
                columns = _matrix != null ? _matrix[0].Length : -1;
            }
            catch
            {
                rows = 0;
                columns = 0;
            }
        }

        #endregion

        #region IMathcadPrimeMatrix Members

        /// <summary>
        /// Returns 0 on success and -1 when an index is out of range or the storage is null.
        /// Example: on a 2 by 3 matrix, (1, 3) returns -1 and nothing is written.
        /// </summary>
        public int SetMatrixElement(int rowIndexArg, int columnIndexArg, double valueArg)
        {
            try
            {
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length && columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    _matrix[rowIndexArg][columnIndexArg] = valueArg;               
                    return 0;
                }
            }
            catch
            {
            }
            return -1;
        }

        public int GetMatrixElement(int rowIndexArg, int columnIndexArg, out double valueArg)
        {
            try
            {
                if (rowIndexArg >= 0 && rowIndexArg < _matrix.Length && columnIndexArg >= 0 && columnIndexArg < _matrix[rowIndexArg].Length)
                {
                    valueArg = _matrix[rowIndexArg][columnIndexArg];
                    return 0;
                }
            }
            catch
            {
            }

            // The out parameter must be assigned on every path, so a failure also reports NaN.
            valueArg = double.NaN;
            return -1;
        }

        #endregion
        #endregion
    }

    #region Matrix Result Class

    /// <summary>
    /// This class is for being an output matrix result of the calculation, specs IMathcadPrimeOutputMatrixResult
    /// </summary>
    public class AutomationSpiritOutputMatrixResult : AutomationSpiritMatrixResult, IMathcadPrimeOutputMatrixResult
    {
        #region Constructors and Destructor
        /// <summary>
        /// Same base as the input matrix result; only the interface it exposes differs.
        /// </summary>
        public AutomationSpiritOutputMatrixResult(IUnitedMatrixState matrixState) : base(matrixState)
        { }

        #endregion

        #region AutomationSpiritOutputMatrixResult Setup


        #region IMathcadPrimeOutputMatrixResult Members

        /// <summary>
        /// A property giving the possibility to ask the engine to get the error code for the computation in case.
        /// If the computing is ok it should return 0.
        /// If its not Ok it could return a latter on defined and documented error code or in case it fails at all -1.
        /// </summary>
        /// <returns> Error code of the computation. </returns>
        int IMathcadPrimeOutputMatrixResult.ErrorCode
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


        IMathcadPrimeMatrix IMathcadPrimeOutputMatrixResult.MatrixResult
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

        string IMathcadPrimeOutputMatrixResult.Units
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
        #endregion

    }
    #endregion
}
