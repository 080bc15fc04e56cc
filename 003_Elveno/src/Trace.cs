/*
 * Holds the shared state of one plotted trace: the lambdas and tags from its Spec, its dimensions
 * and the list of stored points. Create builds the concrete RangeTrace, VectorTrace or QuickTrace.
 * Each subclass sets enumerator in its constructor. Engine iterates it through GetEnumerator and
 * calls AddPoint, CheckValueX and CheckValueY for each pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mpl.Run;

namespace Elveno
{
    internal abstract class Trace
    {
        public struct Spec
        {
            /// <summary>
            /// RangeTrace expects an object[] of ranges here, while VectorTrace passes the value to
            /// its lambdas unchanged.
            /// </summary>
            public readonly object reserved;

            public readonly TraceType type;
            public readonly Function lambdaX, lambdaY;
            public readonly int tagX, tagY;

            public Spec( TraceType t, object r, Function lx, Function ly, int tx, int ty )
            {
                reserved = r;
                type = t;
                lambdaX = lx;
                lambdaY = ly;
                tagX = tx;
                tagY = ty;
            }

            public enum TraceType
            {
                Vector = 0,
                Range = 1,
                Quick = 2
            };
        }

        /// <summary>
        /// traceOptions matters only for Quick traces, where any nonzero value becomes true.
        /// </summary>
        static public Trace Create( Spec spec, int traceOptions, Mcd.Dim xDim, Mcd.Dim yDim )
        {
            switch (spec.type)
            {
                case Spec.TraceType.Range: return new RangeTrace( spec, xDim, yDim );
                case Spec.TraceType.Vector: return new VectorTrace( spec, xDim, yDim );
                case Spec.TraceType.Quick: return new QuickTrace( spec, xDim, yDim, traceOptions != 0 );
                default:
                    {
                        AppException.Raise( new ArgumentException() ); // should never happen
                        return null;
                    }
            }
        }

        // base trace members
        public List<Pair<double>> Points = new List<Pair<double>>();
        /// <summary>
        /// Passed with every value to Util.CheckValue. dimX and dimY go by ref in those calls, so a
        /// conversion may replace them.
        /// </summary>
        protected readonly int tagX;
        protected readonly int tagY;
        protected readonly Function lambdaX;
        protected readonly Function lambdaY;
        protected Mcd.Dim dimX;
        protected Mcd.Dim dimY;

        /// <summary>
        /// Set by the subclass constructor. GetEnumerator returns this same object, so a trace
        /// yields its pairs only once.
        /// </summary>
        protected IEnumerator<Pair<object>> enumerator;
        private int count;

        public Trace( Spec spec, Mcd.Dim xDim, Mcd.Dim yDim )
        {
            lambdaX = spec.lambdaX;
            lambdaY = spec.lambdaY;
            tagX = spec.tagX;
            tagY = spec.tagY;
            // A dimension for which Mcd.Dim.Id_b reports true is stored as null.
            if (Mcd.Dim.Id_b( xDim )) xDim = null;
            if (Mcd.Dim.Id_b( yDim )) yDim = null;
            dimX = xDim;
            dimY = yDim;
        }

        // base/derived methods: 
        public abstract void Process( Engine engine, int currentTrace );

        // base virtual methods
        public virtual bool AddPoint( double x, double y, AxisOptions X, AxisOptions Y )
        {
            // A bad coordinate is still stored, as Util.NEG_MARKER, so point positions match the
            // source order. The method returns false if either coordinate is bad, and Engine then
            // leaves the statistics unchanged.
            bool badX = Util.IsBad( x, X.isLog() );
            bool badY = Util.IsBad( y, Y.isLog() );

            x = badX ? Util.NEG_MARKER : x;
            y = badY ? Util.NEG_MARKER : y;

            Points.Add( new Pair<double>( x, y ) );
            return !badX && !badY;
        }

        // base public properties/methods
        public Mcd.Dim DimX
        {
            get { return dimX; }
        }

        public Mcd.Dim DimY
        {
            get { return dimY; }
        }

        public int Size
        {
            get { return count; }
            protected set
            {
                count = value;
                // The iterators set Size before their first yield, so this runs while the list is
                // still empty.
                Points.Capacity = count + 10; // assuming some invalid points could get removed
            }
        }

        public IEnumerator<Pair<object>> GetEnumerator()
        {
            return enumerator;
        }

        public double CheckValueX( object val )
        {
            return Util.CheckValue( val, tagX, ref dimX );
        }

        public double CheckValueY( object val )
        {
            return Util.CheckValue( val, tagY, ref dimY );
        }
    }
}
