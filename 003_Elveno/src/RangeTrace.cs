/*
 * Produces a trace's points by walking every combination of values from one or more ranges and
 * evaluating lambdaX and lambdaY on each combination. The last range varies fastest, and Size is
 * the product of the range sizes. All work is lazy and starts when Engine.ProcessTrace first pulls
 * a pair.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Mpl.Run;

namespace Elveno
{
    class RangeTrace : Trace
    {
        public RangeTrace( Spec spec, Mcd.Dim xDim, Mcd.Dim yDim) :
            base( spec, xDim, yDim )
        {
            // PointEnumerator is an iterator, so no range is read and Size stays unset until the
            // first MoveNext.
            enumerator = PointEnumerator( spec.reserved as object[] );
        }

        // derived virtual overrides
        public override void Process( Engine engine, int currentTrace )
        {
            engine.ProcessTrace( this, currentTrace );
        }

        private object[] BuildArguments( IEnumerator<double>[] arguments )
        {
            // Wraps the current value of each range, in range order, as one argument list for the
            // lambdas.
            object[] values = new object[arguments.Length];
            for (int i = 0; i < arguments.Length; ++i)
                values[i] = new Mcd.NumVal( arguments[i].Current );

            return values;
        }

        /// <summary>
        /// Yields the starting combination first, then advances the last range. An exhausted range
        /// is reset and the one before it is advanced. Sizes 2 and 3 give (0,0) (0,1) (0,2) (1,0)
        /// (1,1) (1,2), six combinations, after which every range is reset.
        /// </summary>
        IEnumerator<object[]> MultiRangeEnumerator( IEnumerator<double>[] arguments )
        {
            System.Diagnostics.Trace.Assert( arguments != null );

            yield return BuildArguments( arguments );
            while (true)
            {
                for (int i = arguments.Length - 1; i >= 0; --i)
                {
                    IEnumerator<double> arg = arguments[i];
                    if (arg.MoveNext())
                    {
                        yield return BuildArguments( arguments );
                        // The loop's --i then lands on the last range, so each advance restarts
                        // from the fastest-varying position.
                        i = arguments.Length; // restart from the innermost range
                        continue;
                    }
                    else
                        arg.Reset();
                }
                break;
            }
        }

        private IEnumerator<object[]> ArgumentEnumerator( object[] ranges )
        {
            System.Diagnostics.Trace.Assert( ranges != null );

            IEnumerator<double>[] arguments = new IEnumerator<double>[ranges.Length];
            int count = 1;
            for (int i = 0; i < ranges.Length; ++i)
            {
                Mcd.RngVal rng = ranges[i] as Mcd.RngVal;
                // Product of the range sizes, for example 2 and 3 give 6, which matches the number
                // of combinations MultiRangeEnumerator yields.
                count *= rng.Rsize;
                arguments[i] = new RangeEnumerator( rng );
            }
            Size = count;
            return MultiRangeEnumerator( arguments );
        }

        private IEnumerator<Pair<object>> PointEnumerator( object[] ranges )
        {
            IEnumerator<object[]> arguments = ArgumentEnumerator( ranges );
            while (arguments.MoveNext())
            {
                object ox = Util.Evaluate( lambdaX, arguments.Current );
                object oy = Util.Evaluate( lambdaY, arguments.Current );
                yield return new Pair<object>( ox, oy );
            }
        }

        // derived member classes
        class RangeEnumerator : IEnumerator<double>
        {
            /// <summary>
            /// step starts at 0, so Current is readable before any MoveNext; MultiRangeEnumerator
            /// relies on this for its first combination.
            /// </summary>
            readonly Mcd.RngVal m_range;
            readonly int count;
            int step;

            public RangeEnumerator( Mcd.RngVal range )
            {
                m_range = range;
                count = range.Rsize;
            }

            // IEnumerator<double>
            public double Current
            {
                get { return m_range.get( step ); }
            }

            // IDisposable
            public void Dispose()
            {
            }

            // IEnumerator
            Object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                // Advances first and then tests, so a range of size 3 accepts two moves, to steps
                // 1 and 2.
                return (++step) < count;
            }

            public void Reset()
            {
                // Returns to the first element rather than before it, so Current is valid again
                // right after Reset.
                step = 0;
            }
        }
    }
}
