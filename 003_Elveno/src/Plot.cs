/*
 * Static entry points for the plotting runtime. Most of them build a helper such as Plot2D,
 * Engine, Trace.Spec, Contour, Plot3D or PlotTools for a single call and return its result, while
 * logspace and logpts compute their sequences here. Loosely typed arguments are converted with Utl
 * helpers before use. ContourMain calls OpScaleInverse to divide heights by a scale.
 */
using System;
using Mpl.Run;
using Mcd;

namespace Elveno
{
    public static class Plot
    {
        /// <summary>
        /// With free variables, x and y become functions of those variables, and rangeize expands
        /// them over their ranges and counts the ranges found. If both results are still functions,
        /// the pair goes to eval_parametric_plot. Otherwise scalars are wrapped as one-element
        /// matrices. With exactly one range variable, massageData adjusts only y when x is the
        /// identity function, only x when y is, and both otherwise. The returned triple is tagged
        /// "range" when any range was expanded, else "vector".
        /// </summary>
        public static Object eval_xy_plot(Object x, Object y, Object[] free, Object[] points)
        {
            DimVal xd = x as DimVal;
            DimVal yd = y as DimVal;
            int nrangex = 0;
            int nrangey = 0;
            Plot2D mpl = new Plot2D();

            if (free.Length > 0)
            {
                Function xf = (x as DimVal).asFunction(1);
                Function yf = (y as DimVal).asFunction(2);
                xd = mpl.rangeize(xf, free, out nrangex) as DimVal;
                yd = mpl.rangeize(yf, free, out nrangey) as DimVal;
            }

            if (xd.IsFunction != null && yd.IsFunction != null)
            {
                return mpl.eval_parametric_plot(xd, yd, mpl.plot_range(points));
            }

            if (!(xd is MatVal))
            {
                xd = MatVal.Singleton(xd);
            }

            if (!(yd is MatVal))
            {
                yd = MatVal.Singleton(yd);
            }

            MatVal ymatrix = yd.asMatrix();
            MatVal xmatrix = xd.asMatrix();

            if (free.Length == 1 && free[0] is RngVal)
            {
                if (mpl.isIdentityFunction(x as Function))
                {
                    mpl.massageData(ref ymatrix, ref xmatrix, y);
                }
                else if (mpl.isIdentityFunction(y as Function))
                {
                    mpl.massageData(ref xmatrix, ref ymatrix, x);
                }
                else
                {
                    mpl.massageData(ref ymatrix, ref xmatrix, y);
                    mpl.massageData(ref xmatrix, ref ymatrix, x);
                }
            }

           return MatVal.Triple(new StrVal(nrangex + nrangey > 0 ? "range" : "vector"), xmatrix, ymatrix);
        }
        
        // format_xy_plot(kind:trace, xs:dim, ys:dim)
        public static Object format_xy_plot(DimVal kind, DimVal xs, DimVal ys)
        {
            Plot2D mpl = new Plot2D();
            return mpl.format_xy_plot(kind, xs, ys);
        }

        public static Object parametric_plot(DimVal xf, DimVal yf, DimVal points)
        {
            Plot2D mpl = new Plot2D();
            return mpl.parametric_plot(xf, yf, points);
        }

        public static Object range_eval(Function f, Object args)
        {
            Plot2D mpl = new Plot2D();
            return mpl.range_eval(f, args);
        }

        // cplot(int origin, int options, int ixopt, int iyopt, int iy2opt,
        //       int nparams, int ny2params, int yTraces, int y2Traces, double xmin, double xmax,
        //       double ymin, double ymax, double y2min, double y2max, yt1..ytn, y2t1..y2tn,
        //       yp1..ypn, y2p1..y2pn)

        public static Object cplot(int origin, int ioptions, int ixopt, int iyopt, int iy2opt,
                                   int[] yParams, int[] y2Params, Object[] yTraces, Object[] y2Traces, Object[] _xlimits, Object[] _ylimits, Object[] _y2limits)
        {
            // The left engine draws the y traces. The right engine shares the plot and x options
            // but uses the y2 axis options; it runs only when y2 traces exist, yet is passed to
            // CreateOutput either way. Raises NoPointsToPlot when neither engine plotted anything.
            Engine eLeft = new Engine(new PlotOptions(ioptions), new AxisOptions(ixopt), new AxisOptions(iyopt), origin);
            bool any = eLeft.Run(yTraces, yParams, _xlimits, _ylimits);

            Engine eRight = new Engine(new PlotOptions(ioptions), new AxisOptions(ixopt), new AxisOptions(iy2opt), origin);
                                        
            if(y2Traces.Length > 0)
            {
                any |= eRight.Run(y2Traces, y2Params, _xlimits, _y2limits);
            }

            if (!any)
            {
                AppException.Raise("NoPointsToPlot");
            }

            return Engine.CreateOutput(eLeft, eRight);
        }

        // maketrace(int type, Object x, MathFunction lambdax, MathFunction lambday,
        //       int xtag, int ytag)
        public static Object maketrace(int /*enum PlotType*/ type, Object x, Function lambdax, Function lambday, int xtag, int ytag)
        {
            // type is cast to TraceType without any check.
            return new Trace.Spec((Trace.Spec.TraceType)type, x, lambdax, lambday, xtag, ytag);
        }

        // logspace varargout = logspace(min:number, max:number, n:int)
        // logspace(min, max, n)
        public static Object logspace(Object min, Object max, Object n)
        {
            // Returns n values evenly spaced in log10 between positive min and max, both ends
            // included, as a dimensionless vector. Example: min 1, max 1000 and n 4 give step 1
            // and the values 1, 10, 100, 1000.
            double dmin = Utl.as_preal(min, 1);
            double dmax = Utl.as_preal(max, 2);
            uint un = Utl.as_pint(n, 3);
            MatVal result = new MatVal((int)un);

            double lower = Math.Log10(dmin);
            double upper = Math.Log10(dmax);
            double step = (upper - lower) / (un - 1);

            for (int i = 0; i < un; ++i)
            {
                result[i] = Math.Pow(10, i * step + lower);
            }

            result.m_dim = Dim.identity;

            return result;
        }

        // logpts logpts(base:double, decades:uint, n:uint)
        // Rather weird function is a spiraling logarithm within a decade
        // and a logarithm between decades. Used for initial plotter
        // experimentation.
        public static Object logpts(Object min, Object decades, Object n)
        {
            // For each decade i, p = 10^(min + i), and n points p + j*9p/n run linearly from p up
            // to just under 10p. Example: min 0, 2 decades and n 3 give 1, 4, 7, 10, 40, 70. The
            // result holds n times decades dimensionless values.
            double dmin = Utl.as_real(min, 1);
            uint udecades = Utl.as_pint(decades, 2);
            uint un = Utl.as_pint(n, 3);

            MatVal result = new MatVal((int)(un * udecades));

            for (int i = 0; i < udecades; ++i)
            {
                double p = Math.Pow(10, dmin + i);
                double q = (p * 9) / (double)un;

                for (int j = 0; j < un; ++j)
                {
                    result[j + i * (int)un] = p + j * q;
                }
            }

            result.m_dim = Dim.identity;

            return result;
        }

        public static Object OpScaleInverse(Object x, Object y)
        {
            return ElvenoMatrix.values.op_scale_inverse(x, y);
        }

        public static Function InverseScaleFunction(Function f, Object scale)
        {
            return ElvenoMatrix.values.inverse_scale_function(f, scale) as Function;
        }

        public static Object contour(Int32 origin, Object data, Object scale, Object grid, Object limits, Object levels, Object[] param)
        {
            Contour c = new Contour(origin, data, scale, limits, grid, levels, param);
            return c.plot_Contour();
        }

        public static Object plot3d_(Int32 origin, Object exp, Object scale, Object limits, Object gridn, Object[] param)
        {
            Plot3D plot = new Plot3D(origin, exp, scale, limits, gridn, param);
            return plot.eval_3d_plot();
        }

        public static Object plot3d(Int32 origin, Object exp, Object scale, Object limits, Object gridn, Object param)
        {
            Object[] prms = null;
            if(param != null)
            {
                // The parameters arrive as a vector and are unpacked into an array for plot3d_; a
                // null param passes null.
                MatVal mp = param as MatVal;
                prms = new Object[mp.Rows];
                for (int i = 0; i < mp.Rows; ++i)
                {
                    prms[i] = mp[i];
                }
            }
            return plot3d_(origin, exp, scale, limits, gridn, prms);
        }
        // ReduceData(xmat, ymat, tolerance)
        // or
        // ReduceData(xmat, ymat, tolerance, target)
        public static Object ReduceData(Object X, Object Y, Object P, Object N)
        {
            MatVal xmat = X as MatVal;
            MatVal ymat = Y as MatVal;
            double tol = Utl.as_nnreal(P, 3);
            PlotTools pt = new PlotTools();

            // With a target count, EliminateCollinearPoints reduces the data; otherwise
            // EliminateNearPoints uses the tolerance alone. Both receive the matrices by
            // reference, and the tolerance must be non-negative.
            if (N != null)
            {
                uint target = Utl.as_pint(N, 4);
                return pt.EliminateCollinearPoints(ref xmat, ref ymat, tol, target);
            }
            else
            {
                return pt.EliminateNearPoints(ref xmat, ref ymat, tol);
            }
        }
    }
}
