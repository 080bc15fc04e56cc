/*
 * Produces a trace's points by evaluating lambdaX and lambdaY once on the spec's argument. Two
 * numbers give a single point. A number paired with a matrix is repeated down a column so that it
 * pairs with every row. Two matrices are walked column by column, with a marker pair after each Y
 * column.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mpl.Run;

namespace Elveno
{
    class VectorTrace : Trace
    {
        public VectorTrace( Spec spec, Mcd.Dim xDim, Mcd.Dim yDim ):
            base( spec, xDim, yDim )
        {
            enumerator = PointEnumerator( spec.reserved );
        }

        public override void Process( Engine engine, int currentTrace )
        {
            engine.ProcessTrace( this, currentTrace );
        }

        private static void Fill( Object[] array, Object item )
        {
            for (int i = 0; i < array.Length; ++i)
                array[i] = item;
        }

        /// <summary>
        /// Runs lazily on the first MoveNext. If neither value is a number or matrix, nothing is
        /// yielded; in the single-number case Size is left unset.
        /// </summary>
        private IEnumerator<Pair<object>> PointEnumerator( object argument )
        {
            // process trace
            object xarg = Util.Evaluate( lambdaX, argument );
            object yarg = Util.Evaluate( lambdaY, argument );
            Mcd.NumVal nx = xarg as Mcd.NumVal;
            Mcd.NumVal ny = yarg as Mcd.NumVal;
            Mcd.MatVal xV = xarg as Mcd.MatVal;
            Mcd.MatVal yV = yarg as Mcd.MatVal;

            if (nx != null && ny != null)
            {
                // both x and y are numbers
                yield return new Pair<object>( nx, ny );
            }
            else if ((nx != null || xV != null) && (ny != null || yV != null))
            {
                // mixed stuff
                if (nx != null)
                {
                    // Here nx is set, so ny is null and yV cannot be null; the number is repeated
                    // once per row of the Y matrix.
                    object[] arr = new Object[yV.Rows];
                    Fill( arr, nx );
                    xV = new Mcd.MatVal( arr );
                }
                else if (ny != null)
                {
                    object[] arr = new Object[xV.Rows];
                    Fill( arr, ny );
                    yV = new Mcd.MatVal( arr );
                }

                int cols = xV.Cols;
                int ncols = yV.Cols;
                int rows = Math.Min( xV.Rows, yV.Rows );
                // Each Y column contributes its rows plus one separator pair. For example, X 5x1
                // and Y 4x3 give rows = 4 and Size = 3 * 5 = 15.
                Size = ncols * (rows + 1);

                for (int col = 0; col < ncols; ++col)
                {
                    // Y columns beyond the last X column reuse the last X column, so a single X
                    // column serves every Y column.
                    int c = Math.Min( cols - 1, col );
                    for (int r = 0; r < rows; ++r)
                    {
                        xarg = xV[r, c];
                        yarg = yV[r, col];
                        yield return new Pair<object>( xarg, yarg );
                    }
                    // A Util.VAL_NEG_MARKER pair ends each column, which is the +1 per column
                    // counted in Size.
                    yield return new Pair<object>( Util.VAL_NEG_MARKER, Util.VAL_NEG_MARKER );
                }
            }
        }
    }
}
