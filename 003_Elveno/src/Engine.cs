/*
 * Builds plot data for one set of Y traces against a shared X axis, then sets each axis's limits.
 * Run reads the limit arguments and creates each Trace from its Spec. Each trace calls back into
 * ProcessTrace, which turns every raw pair into coordinates, stores the point in the trace and
 * feeds good points into xStats and yStats. ScalePlot then finds outlier bounds over the good
 * points and sets lower and upper limits per axis. CreateOutput packs the traces and statistics of
 * two engines into one nested Mcd.MatVal.
 */
using System.Collections.Generic;
using Mpl.Run;

namespace Elveno
{
    internal class Engine
    {
        static readonly double AXIS_FUZZ = 0.001; // .1 percent !

        /// <summary>
        /// Base coordinate for category axes: the point at zero-based position n in a trace is
        /// placed at origin + n.
        /// </summary>
        public readonly int origin;
        public readonly PlotOptions options;
        public readonly AxisOptions X;
        public readonly AxisOptions Y;

        // processing
        private bool bHasGoodPoint;
        /// <summary>
        /// Starts empty so that CreateOutput can read traces.Length on an engine whose Run never
        /// executed; Run replaces it with one Trace per input.
        /// </summary>
        private Trace[] traces = new Trace[0];
        private AxisStats xStats = new AxisStats();
        /// <summary>
        /// Y uses the derived YAxisStats, which carries the median, trace count and extra bounds
        /// that CreateStatsVector exports; X uses the base AxisStats.
        /// </summary>
        private YAxisStats yStats = new YAxisStats();

        public Engine( PlotOptions popt, AxisOptions xopt, AxisOptions yopt, int orig )
        {
            X = xopt;
            Y = yopt;
            options = popt;
            origin = orig;
        }

        /// <summary>
        /// Widens a pair of limits that are fuzzily equal, but only on the ends marked auto. Both
        /// auto: 0 becomes -1..1, 5 becomes 4.995..5.005, and -5 becomes -5.005..-4.995, so the
        /// fuzz always moves outward. Only the upper end auto: minV 2 gives maxV 2.002, and minV 0
        /// gives maxV 1. Only the lower end auto: maxV -4 gives minV -4.004, and maxV 0 gives minV
        /// -1. With neither end auto, the limits stay equal.
        /// </summary>
        private void MakeLimitsDifferent( AxisOptions options, ref double minV, ref double maxV )
        {
            if (options.isULAuto() && options.isLLAuto())
            {
                if (minV == 0)
                {
                    minV = -1;
                    maxV = 1;
                }
                else if (minV < 0)
                {
                    minV = (1 + AXIS_FUZZ) * minV;
                    maxV = (1 - AXIS_FUZZ) * maxV;
                }
                else
                {
                    minV = (1 - AXIS_FUZZ) * minV;
                    maxV = (1 + AXIS_FUZZ) * maxV;
                }
            }
            else if (options.isULAuto())
            {
                if (minV == 0)
                    maxV = 1;
                else
                    maxV = maxV + AXIS_FUZZ * ((minV < 0) ? -minV : minV);
            }
            else if (options.isLLAuto())
            {
                if (maxV == 0)
                    minV = -1;
                else
                    minV = minV - AXIS_FUZZ * ((maxV < 0) ? -maxV : maxV);
            }
        }

        /// <summary>
        /// Picks each limit separately. An explicit axis value wins. If the end is auto and scales
        /// are equal, it is left as Util.MARKER. Otherwise it takes the outlier bound QPmin/QPmax,
        /// falling back to the raw min/max when that bound is still Util.MARKER. The result is
        /// stored in stats.lowerLimit and stats.upperLimit.
        /// </summary>
        private void ScaleAxis( AxisOptions axis, AxisStats stats, bool equalScales )
        {
            double ll, ul;
            if (axis.isULAuto())
            {
                if (equalScales)
                    ul = Util.MARKER;
                else if (Util.MARKER == stats.QPmax)
                    ul = stats.max;
                else
                    ul = stats.QPmax;
            }
            else
                ul = axis.ul;
            if (axis.isLLAuto())
            {
                if (equalScales)
                    ll = Util.MARKER;
                else if (Util.MARKER == stats.QPmin)
                    ll = stats.min;
                else
                    ll = stats.QPmin;
            }
            else
                ll = axis.ll;

            // Annoying stuff for when limits are equal
            if (Util.FuzzyEquals( ll, ul ))
            {
                //check if a fuzz is allowed and use it
                MakeLimitsDifferent( axis, ref ll, ref ul );
            }

            // Save the data
            stats.lowerLimit = ll;
            stats.upperLimit = ul;
        }

        /// <summary>
        /// Copies the good points of all traces into two parallel arrays sized for every point,
        /// then lets Util.FixOutliers compute outlier bounds over the first k entries.
        /// </summary>
        private void FixOutliers()
        {
            int count = 0;
            foreach (Trace trace in traces)
                count += trace.Points.Count;
            double[] yTrace = new double[count];
            double[] xTrace = new double[count];
            int k = 0;
            foreach (Trace trace in traces)
            {
                foreach (Pair<double> point in trace.Points)
                {
                    // AddPoint stores rejected points as Util.NEG_MARKER, so this filter keeps
                    // only points with both coordinates good. Entries from k onward are left
                    // unused.
                    if (point.y != Util.NEG_MARKER && point.y != Util.MARKER &&
                        point.x != Util.NEG_MARKER && point.x != Util.MARKER)
                    {
                        xTrace[k] = point.x;
                        yTrace[k] = point.y;
                        ++k;
                    }
                }
            }

            // remove outliers
            Util.FixOutliers( yTrace, k, ref yStats.dataQPmin, ref yStats.dataQPmax,
                out yStats.median );

            // The Y bounds and median are always computed, so dataQPmin and dataQPmax are exported
            // either way, but only an autoscaled Y axis adopts them as QPmin/QPmax.
            if (Y.isAutoscale())
            {
                yStats.QPmin = yStats.dataQPmin;
                yStats.QPmax = yStats.dataQPmax;
            }

            // X bounds are computed only for an autoscaled X axis; otherwise QPmin/QPmax keep
            // whatever they held, and ScaleAxis may fall back to min/max.
            if (X.isAutoscale())
                Util.FixOutliers( xTrace, k, ref xStats.QPmin, ref xStats.QPmax );
        }

        /// <summary>
        /// FixOutliers must run first because ScaleAxis reads the QP bounds it sets. X is not
        /// scaled in polar mode. Y is scaled in polar mode, or when scales are not equal; in a
        /// non-polar plot with equal scales, Y limits come only from Run's restore step.
        /// </summary>
        private void ScalePlot()
        {
            FixOutliers();

            // Scale the X axis - only if it is a normal X axis
            if (!options.isPolar())
                ScaleAxis( X, xStats, false );

            // Scale the Y axis
            if (options.isPolar() || !options.equalScales())
                ScaleAxis( Y, yStats, options.equalScales() );
        }

        /// <summary>
        /// Every point is appended to its trace, but only points that AddPoint accepts update the
        /// statistics, so min/max ignore bad values.
        /// </summary>
        private bool ProcessPoint( double x, double y, int nCurrentTrace )
        {
            if (!traces[nCurrentTrace].AddPoint( x, y, X, Y ))
                return false;

            // Position of the point just appended, so the statistics can refer back to point idx
            // of trace nCurrentTrace.
            int idx = traces[nCurrentTrace].Points.Count - 1;
            xStats.Adjust( x, y, nCurrentTrace, idx );
            yStats.Adjust( x, y, nCurrentTrace, idx );

            return true;
        }

        private void GetCoordinates( int nCurrentTrace, Pair<object> args, out double x, out double y )
        {
            Trace trace = traces[nCurrentTrace];

            // Count before this point is added, which is the zero-based position of the current
            // point.
            int index = trace.Points.Count;
            if (X.isCategory())
            {
                if (nCurrentTrace == 0)
                {
                    // Labels are taken only from the first trace and sized by its Size. The
                    // trace's iterator sets Size before yielding its first pair, and that happens
                    // before this method runs.
                    if (xStats.labels == null)
                        xStats.labels = new string[trace.Size];
                    xStats.labels[index] = args.x.ToString();
                }

                // For example, with origin 1 the third point (index 2) gets coordinate 3, whatever
                // its raw value.
                x = origin + index;
            }
            else
                x = trace.CheckValueX( args.x );

            if (Y.isCategory())
            {
                if (nCurrentTrace == 0)
                {
                    if (yStats.labels == null)
                        yStats.labels = new string[trace.Size];
                    yStats.labels[index] = args.y.ToString();
                }

                y = origin + index;
            }
            else
                y = trace.CheckValueY( args.y );
        }

        /// <summary>
        /// Drives the trace's enumerator through foreach, converting each pair and counting the
        /// points accepted by ProcessPoint. bHasGoodPoint accumulates across traces and is cleared
        /// at the start of Run.
        /// </summary>
        public int ProcessTrace( Trace trace, int nCurrentTrace )
        {
            int nGoodPoints = 0;
            double x, y;
            foreach (Pair<object> args in trace)
            {
                GetCoordinates( nCurrentTrace, args, out x, out y );
                if (ProcessPoint( x, y, nCurrentTrace ))
                    ++nGoodPoints;
            }
            bHasGoodPoint |= nGoodPoints > 0;
            return nGoodPoints;
        }

        /// <summary>
        /// Each limits array is read at indices 0 to 3 as lower limit, upper limit, marker1 and
        /// marker2. After ScalePlot, any X.ll, X.ul, Y.ll or Y.ul that is not Util.MARKER
        /// overwrites the computed limit, so explicit limits also apply where ScaleAxis did not
        /// run.
        /// </summary>
        public bool Run( object[] yTraces, int[] args, object[] xlimits, object[] ylimits )
        {
            // X axis
            Mcd.Dim xDim = null;
            // The same xDim variable is passed by ref to all four calls and then to every
            // Trace.Create, so whatever CheckLimit stores in it is seen by later calls and by the
            // traces.
            X.ll = Util.CheckLimit( xlimits[0], X.isLLAuto(), ref xDim );
            X.ul = Util.CheckLimit( xlimits[1], X.isULAuto(), ref xDim );
            xStats.marker1 = Util.CheckLimit( xlimits[2], X.isM1Auto(), ref xDim );
            xStats.marker2 = Util.CheckLimit( xlimits[3], X.isM2Auto(), ref xDim );

            // Y Axis
            Mcd.Dim yDim = null;
            Y.ll = Util.CheckLimit( ylimits[0], Y.isLLAuto(), ref yDim );
            Y.ul = Util.CheckLimit( ylimits[1], Y.isULAuto(), ref yDim );
            yStats.marker1 = Util.CheckLimit( ylimits[2], Y.isM1Auto(), ref yDim );
            yStats.marker2 = Util.CheckLimit( ylimits[3], Y.isM2Auto(), ref yDim );

            // process the data
            int traceCount = yTraces.Length;
            yStats.traces = traceCount;

            traces = new Trace[traceCount];
            bHasGoodPoint = false;
            int k;
            // Traces are created and processed one at a time, in input order. Index k is both the
            // array slot and the trace number used for labels and statistics.
            for (k = 0; k < traceCount; ++k)
            {
                // create the new trace.
                traces[k] = Trace.Create((Trace.Spec)yTraces[k], args[k], xDim, yDim);
                // Evaluate the lambdas for each point.
                traces[k].Process(this, k);
            }
            // if no points -> fail
            if (!bHasGoodPoint)
            {
                AppException.Raise("NoPointsToPlot");
            }

            // Scale the graph
            ScalePlot();
            // Restore specified limits
            if (X.ll != Util.MARKER) xStats.lowerLimit = X.ll;
            if (X.ul != Util.MARKER) xStats.upperLimit = X.ul;
            if (Y.ll != Util.MARKER) yStats.lowerLimit = Y.ll;
            if (Y.ul != Util.MARKER) yStats.upperLimit = Y.ul;

            return bHasGoodPoint;
        }

        /// <summary>
        /// Interleaves the coordinates: points (1,2) and (3,4) become [1, 2, 3, 4].
        /// </summary>
        static private Mcd.MatVal CreatePointsVector( List<Pair<double>> points )
        {
            int size = points.Count * 2;
            double[] data = new double[size];
            for (int i = 0; i < points.Count; ++i)
            {
                data[2 * i] = points[i].x;
                data[2 * i + 1] = points[i].y;
            }
            return new Mcd.MatVal( data );
        }

        /// <summary>
        /// The style slot holds the Name of a QuickTrace and 0.0 for other trace types.
        /// </summary>
        static private Mcd.MatVal CreateTraceVector( Trace trace )
        {
            Mcd.MatVal value = new Mcd.MatVal( (int)Mcd.QP_Trace_info.QP_Trace_info_MAX );
            if (trace is QuickTrace)
                value[(int)Mcd.QP_Trace_info.QP_Trace_style] = ((QuickTrace)trace).Name;
            else
                value[(int)Mcd.QP_Trace_info.QP_Trace_style] = 0.0;
            value[(int)Mcd.QP_Trace_info.QP_Trace_dim_x] = new Mcd.NumVal().dv(trace.DimX);
            value[(int)Mcd.QP_Trace_info.QP_Trace_dim_y] = new Mcd.NumVal().dv(trace.DimY);
            value[(int)Mcd.QP_Trace_info.QP_Trace_coord] = CreatePointsVector( trace.Points );
            return value;
        }

        /// <summary>
        /// A YAxisStats yields 19 values and any other stats object yields 11, in both cases
        /// starting with Util.MARKER. The slot at QP_data_info_xlabels is then overwritten with the
        /// label matrix, or with 0.0 when there are no labels.
        /// </summary>
        static private Mcd.MatVal CreateStatsVector( AxisStats stats )
        {
            double[] data = null;
            if (stats is YAxisStats)
            {
                YAxisStats y = (YAxisStats)stats;
                data = new double[]{ Util.MARKER,
                    y.lowerLimit, y.upperLimit, y.marker1, y.marker2, y.min, y.max,
                    y.min1, y.max1, y.QPmin, y.QPmax, (double)y.traces,
                    y.SQmin, y.SQmax, y.median, y.dataQPmin, y.dataQPmax,
                    (double)y.nmin1, (double)y.nmax1};
            }
            else
            {
                data = new double[]{Util.MARKER,
                    stats.lowerLimit, stats.upperLimit,
                    stats.marker1, stats.marker2, stats.min, stats.max,
                    stats.min1, stats.max1, stats.QPmin, stats.QPmax};
            }
            Mcd.MatVal value = new Mcd.MatVal( data );

            if( stats.labels!=null )
                value[(int)Mcd.QP_data_info.QP_data_info_xlabels ] = new Mcd.MatVal( (object[]) stats.labels );
            else
                value[(int)Mcd.QP_data_info.QP_data_info_xlabels] = 0.0;

            return value;
        }

        /// <summary>
        /// Result layout: [X stats, first Y stats, second Y stats, trace list]. In the trace list,
        /// the traces of yPlot come first and those of y2Plot follow.
        /// </summary>
        static public Mcd.MatVal CreateOutput( Engine yPlot, Engine y2Plot )
        {
            // massage data to create yRes
            int y1Traces = yPlot.traces.Length;
            int y2Traces = y2Plot.traces.Length;
            int totalTraces = y1Traces + y2Traces;
            Mcd.MatVal yData = new Mcd.MatVal( totalTraces );
            int i;
            Trace trace;
            for (i = 0; i < totalTraces; ++i)
            {
                // With 2 traces in yPlot and 1 in y2Plot, i = 2 maps to y2Plot.traces[0].
                trace = (i < y1Traces) ? yPlot.traces[i] : y2Plot.traces[i - y1Traces];
                yData[i] = CreateTraceVector( trace );
            }

            AxisStats xStats = yPlot.xStats;
            // X statistics from y2Plot are merged in only when that engine holds traces; otherwise
            // yPlot's X stats are used alone.
            if (y2Plot.traces.Length != 0)
                xStats = AxisStats.Merge( yPlot.xStats, y2Plot.xStats );
            Mcd.MatVal xRes = CreateStatsVector( xStats );

            Mcd.MatVal y1Res = CreateStatsVector( yPlot.yStats );
            Mcd.MatVal y2Res = CreateStatsVector( y2Plot.yStats );

            Mcd.MatVal yRes = new Mcd.MatVal( 4 );
            yRes[0] = xRes;
            yRes[1] = y1Res;
            yRes[2] = y2Res;
            yRes[3] = yData;
            return yRes;
        }
    }
}
