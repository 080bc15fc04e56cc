/*
 * Builds the data records that a plotting layer consumes: evenly spaced sample ranges, parametric
 * curves evaluated point by point, and x/y matrix pairs packed with their bounds and dimension
 * tails. parametric_plot and format_xy_plot return fixed-slot MatVal records. eval_parametric_plot
 * collects raw samples and then runs massageData, which inserts NaN breaks where the curve jumps
 * across an apparent pole. rangeize and range_eval expand range-valued arguments into repeated
 * calls: rangeize steps one shared range in lockstep, and range_eval walks the full product of all
 * ranges. Both temporarily overwrite entries of the argument array and put the range objects back
 * afterwards.
 */
using System;
using System.Runtime.CompilerServices;
using Mpl.Run;
using Mcd;
using Elveno;

namespace Elveno
{
    public class Plot2D
    {
        /// <summary>
        /// Written into a min or max slot when that bound was never updated, for example when there
        /// are no points or every point failed or was NaN.
        /// </summary>
        public double no_min_max;
        public double default_lo;
        public double default_hi;
        public int default_n;

        /// <summary>
        /// The defaults give 1000 samples from -10 to 10 whenever a caller leaves the range or the
        /// count out.
        /// </summary>
        public Plot2D()
        {
          no_min_max = 0.0;
          default_lo = -10;
          default_hi = 10;
          default_n = 1000;
        }

        /// <summary>
        /// Chooses the step so that n points run from lo to hi with both ends included; for lo=-10,
        /// hi=10 and n=1000 the step is 20/999, about 0.02002.
        /// </summary>
        public RngVal plot_range(double lo, double hi, int n)
        {
            return RngVal.IncrRange(lo, (hi-lo)/(n-1), hi, Dim.identity);
        }
        RngVal plot_range(double lo, double hi)
        {
            return plot_range(lo, hi, default_n);
        }
        RngVal plot_range()
        {
            return plot_range(default_lo, default_hi, default_n);
        }
        RngVal plot_range(int n)
        {
            return plot_range(default_lo, default_hi, n);
        }

        /// <summary>
        /// Dispatches on the argument count: none uses all the defaults, one gives n, two give lo
        /// and hi, and three give lo, hi and n. Any longer argument list reaches the default branch
        /// and raises an error.
        /// </summary>
        public RngVal plot_range(object[] args)
        {
            switch (args.Length) {
                case 0:
                    return plot_range();
                case 1:
                    return plot_range(((DimVal)args[0]).asInt(3));
                case 2:
                    return plot_range(((DimVal)args[0]).asReal(3),
                                      ((DimVal)args[1]).asReal(4));
                case 3:
                    return plot_range(((DimVal)args[0]).asReal(3),
                                      ((DimVal)args[1]).asReal(4),
                                      ((DimVal)args[2]).asInt(5));
                default:
                    AppException.Raise((args.Length==1
                                        ? "too few arguments"
                                        : "too many arguments"));
                    return null;
            }
        }

        /// <summary>
        /// Two arguments use the default range. A third argument on its own is taken as the sample
        /// points themselves. Four add lo and hi with default_n, and five add n as well; fewer than
        /// two or more than five raise an error.
        /// </summary>
        object parametric_quickplot(object[] args)
        {
            switch (args.Length) {
                case 2:
                    return parametric_quickplot((DimVal)args[0], (DimVal)args[1]);
                case 3:
                    return parametric_plot((DimVal)args[0], (DimVal)args[1],
                                           (DimVal)args[2]);
                case 4:
                    return parametric_quickplot((DimVal)args[0], (DimVal)args[1],
                                                ((DimVal)args[2]).asReal(3),
                                                ((DimVal)args[3]).asReal(4));
                case 5:
                    return parametric_quickplot((DimVal)args[0], (DimVal)args[1],
                                                ((DimVal)args[2]).asReal(3),
                                                ((DimVal)args[3]).asReal(4),
                                                ((DimVal)args[4]).asInt(5));
                default:
                    AppException.Raise((args.Length<2
                                        ? "too few arguments"
                                        : "too many arguments"));
                    return null;
            }
        }
        object parametric_quickplot(DimVal xf, DimVal yf)
        {
            return parametric_plot(xf, yf, plot_range());
        }
        object parametric_quickplot(DimVal xf, DimVal yf, double lo, double hi)
        {
            return parametric_plot(xf, yf, plot_range(lo, hi));
        }
        object parametric_quickplot(DimVal xf, DimVal yf, double lo, double hi, int n)
        {
            return parametric_plot(xf, yf, plot_range(lo, hi, n));
        }

        /// <summary>
        /// Evaluates xf and yf at each point. A failed evaluation leaves NaN in that slot and does
        /// not affect the bounds. Slot 0 of the result holds the coordinate matrix, slots 1 and 2
        /// hold the x min and max, and slot 3 holds the x dimension tail as 1.0 in that dimension.
        /// Slots 4 to 6 hold the same three values for y.
        /// </summary>
        public object parametric_plot(DimVal xf, DimVal yf, DimVal points)
        {
            Function xg = xf.asFunction(1);
            Function yg = yf.asFunction(2);
            int size = points.Isize;
            MatVal xres = new MatVal(size);
            MatVal yres = new MatVal(size);
            double xmin = double.PositiveInfinity;
            double xmax = double.NegativeInfinity;
            double ymin = double.PositiveInfinity;
            double ymax = double.NegativeInfinity;
            int i;

            for (i=0; i<size; i++) {
                DimVal dv = (DimVal)points.iterator_get(i);
                eval(xg, dv, i, xres, ref xmin, ref xmax);
                eval(yg, dv, i, yres, ref ymin, ref ymax);
            }

            // The dimensions are saved before either matrix is changed, because they are returned
            // as the tails in slots 3 and 6.
            Dim tailx = xres.m_dim;
            Dim taily = yres.m_dim;

            // xres takes y's dimension while the y column is copied into column 1 and is then
            // reset to identity, so the packed matrix carries no dimension of its own.
            xres.m_dim = taily;
            xres.setcolumn(1, yres);
            xres.m_dim = Dim.identity;

            MatVal res = new MatVal(7);
            res.m_dim = Dim.identity;
            res.set_ptrs_1(0, xres);
            res.set_real_1(1, (xmin==double.PositiveInfinity) ? no_min_max : xmin);
            res.set_real_1(2, (xmax==double.NegativeInfinity) ? no_min_max : xmax);
            res.set_real_1(3, 1.0, tailx);
            res.set_real_1(4, (ymin==double.PositiveInfinity) ? no_min_max : ymin);
            res.set_real_1(5, (ymax==double.NegativeInfinity) ? no_min_max : ymax);
            res.set_real_1(6, 1.0, taily);
            return res;
        }

        /// <summary>
        /// Packs two matrices of coordinates into a nine-slot record: the x and y matrices, the x
        /// min, max and tail, the y min, max and tail, and kind in slot 8.
        /// </summary>
        public object format_xy_plot(DimVal kind, DimVal xs, DimVal ys)
        {
            MatVal xres = xs.asMatrix(1);
            MatVal yres = ys.asMatrix(2);

            // Must run before the scan, because the loop below reads both matrices with the same
            // row index and needs equal row counts.
            nan_fill(ref xres, ref yres);

            int i, j;
            double v;
            object obj;
            RngVal rng;
            int m = xres.Rows;
            int xn = xres.Cols;
            int yn = yres.Cols;
            double xmin = double.PositiveInfinity;
            double xmax = double.NegativeInfinity;
            double ymin = double.PositiveInfinity;
            double ymax = double.NegativeInfinity;

            // The NaN padding added by nan_fill never changes the bounds, because every comparison
            // with NaN is false.
            for (i=0; i<m; i++) {
                for (j=0; j<xn; j++) {
                    v = xres.get_real(i,j);
                    if (v > xmax) {
                        xmax = v;
                    }
                    if (v < xmin) {
                        xmin = v;
                    }
                    // Marks an entry holding an object rather than a real. A range there is
                    // replaced by a singleton of NumVal.ZeroId, while a nested matrix raises an
                    // error.
                    if (MatVal.IsPtrNan(ref v)) {
                        obj = xres.get_mixed(i,j);
                        rng = obj as RngVal;
                        if ((object)rng != null) {
                            xres.set_mixed(i,j, (object)MatVal.Singleton((object)NumVal.ZeroId));
                        } else if (obj is MatVal) {
                            AppException.Raise("may not be nested");
                        }
                    }
                }
                for (j=0; j<yn; j++) {
                    v = yres.get_real(i,j);
                    if (v > ymax) {
                        ymax = v;
                    }
                    if (v < ymin) {
                        ymin = v;
                    }
                    if (MatVal.IsPtrNan(ref v)) {
                        obj = yres.get_mixed(i,j);
                        rng = obj as RngVal;
                        if ((object)rng != null) {
                            yres.set_mixed(i,j, (object)MatVal.Singleton((object)NumVal.ZeroId));
                        } else if (obj is MatVal) {
                            AppException.Raise("may not be nested");
                        }
                    }
                }
            }

            // The default dimension is divided out of each matrix, and what remains is returned as
            // the tail stored in slots 4 and 7.
            Dim xtail = xres.DivideByDefaultDimension();
            Dim ytail = yres.DivideByDefaultDimension();

            MatVal res = new MatVal(9);
            res.m_dim = Dim.identity;
            res.set_ptrs_1(0, xres);
            res.set_ptrs_1(1, yres);
            res.set_real_1(2, (xmin==double.PositiveInfinity) ? no_min_max : xmin);
            res.set_real_1(3, (xmax==double.NegativeInfinity) ? no_min_max : xmax);
            res.set_real_1(4, 1.0, xtail);
            res.set_real_1(5, (ymin==double.PositiveInfinity) ? no_min_max : ymin);
            res.set_real_1(6, (ymax==double.NegativeInfinity) ? no_min_max : ymax);
            res.set_real_1(7, 1.0, ytail);
            res.set_mixed(8, (object)kind);
            return res;
        }

        /// <summary>
        /// Stores fn(p) at slot i and reads it back as a real to widen the running bounds. If
        /// anything throws, slot i gets NaN and the bounds are left alone, so one bad point does
        /// not stop the plot.
        /// </summary>
        void eval(Function fn, DimVal p, int i, MatVal xres,
                  ref double xmin, ref double xmax)
        {

            try {
                object x = fn.DynCall(p);
                xres.set_mixed(i, x);
                double v = xres.get_real(i);
                if (v > xmax) {
                    xmax = v;
                }
                if (v < xmin) {
                    xmin = v;
                }
            } catch (Exception e) {
                xres.set_mixed(i, (object)NumVal.NaN);
            }
        }

        // like eval, it evalues fn(p) and returns that value; however if an
        // exception is tossed during evaluation, this function returns NaN.
        object ev(Function f, DimVal p)
        {
            try {
                return f.DynCall(p);
            } catch(Exception e) {
                // Returns the shared mcNaN instance, and massageData detects failure by comparing
                // references against it.
                return NumVal.mcNaN;
            }
        }

        /// <summary>
        /// Both functions must take one argument. Raw samples are collected first, and then the
        /// non-identity function is checked for poles against the other coordinate. When neither
        /// function or both are the identity, both passes run, and the second pass sees arrays that
        /// may already contain NaN breaks from the first.
        /// </summary>
        public object eval_parametric_plot(DimVal xf, DimVal yf, DimVal points)
        {
            Function xg = xf.asFunctionN(1,1);
            Function yg = yf.asFunctionN(1,2);
            int size = points.Isize;
            MatVal xs = MatVal.reserve(size);
            MatVal ys = MatVal.reserve(size);

            for (int i=0; i<size; i++) {
                DimVal dv = (DimVal)points.iterator_get(i);
                xs.PushRaw(ev(xg,dv));
                ys.PushRaw(ev(yg,dv));
            }

            // When x is the identity, xs holds the parameter values themselves, so yg can be
            // probed at arbitrary x positions inside massageData.
            if (isIdentityFunction(xg) && !isIdentityFunction(yg)) {
                massageData(ref ys, ref xs, yg);
            }
            else if (isIdentityFunction(yg) && !isIdentityFunction(xg)) {
                massageData(ref xs, ref ys, xg);
            }
            else { // neither function is identity, or they both are
                massageData(ref ys, ref xs, yg);
                massageData(ref xs, ref ys, xg);
            }
            return MatVal.Triple(new StrVal("parametric"), xs, ys);
        }

        /// <summary>
        /// Pads the matrix with fewer rows by appending NaN rows in every column. For example, with
        /// 5 x rows and 3 y rows, y is reallocated to 5 rows and rows 3 and 4 become NaN. Equal row
        /// counts leave both matrices untouched.
        /// </summary>
        void nan_fill(ref MatVal x, ref MatVal y)
        {
            int m = x.Rows;
            int xn = x.Cols;
            int n = y.Rows;
            int yn = y.Cols;

            if (m == n) {
                return;
            }
            if (n < m) {
                y = y.ReAllocate(m, yn);
                for (int j=0; j<yn; j++) {
                    for (int i=n; i<m; i++) {
                        y.set_real(i,j,double.NaN);
                    }
                }
                return;
            }
            x = x.ReAllocate(n, xn);
            for (int j=0; j<xn; j++) {
                for (int i=m; i<n; i++) {
                    x.set_real(i,j,double.NaN);
                }
            }
        }

        /// <summary>
        /// Probes fn at -123.4, 0 and 567.8 and requires exact equality at each of them. A result
        /// that is not a NumVal makes the cast null, and the exception this causes is caught and
        /// reported as false.
        /// </summary>
        public bool isIdentityFunction(Function fn)
        {
            try {
                if (((ev(fn, (DimVal)new NumVal(-123.4)) as NumVal).asReal()) != -123.4) {
                    return false;
                }
                if (((ev(fn, (DimVal)new NumVal(0)) as NumVal).asReal()) != 0.0) {
                    return false;
                }
                if (((ev(fn, (DimVal)new NumVal(567.8)) as NumVal).asReal()) != 567.8) {
                    return false;
                }
            } catch (Exception e) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks for poles of f between neighbouring samples and inserts a NaN point after the left
        /// sample of each pole, so a line drawn through the data breaks there. xs supplies the
        /// arguments and ys the values, and both arrays may be replaced.
        /// </summary>
        public void massageData(ref MatVal ys, ref MatVal xs, object Fd)
        {
            Function f = Fd as Function;

            // The first and last entries are used as the interval ends, so the data are assumed to
            // be ordered along x.
            double xmin = xs.get_real_mixed(0);
            double xmax = xs.get_real_mixed(xs.Rows-1);
            double del = 0.4487989505128276; // surely this is enough for a delta x
            int n = 5;
            NumVal nv;
            int i, nbad = 0;

            // Probes five points beyond each end of the interval. With xmin=0 the left probes are
            // -0.4488, -0.8976 and so on down to about -2.244. If all ten probes fail, f is
            // treated as defined only on the sampled interval and the data are left unchanged.
            for (i = 1; i <= n; i++) {
                nv = this.ev(f, new NumVal(xmin - i*del)) as NumVal;
                if ((object)nv == (object)NumVal.mcNaN) {
                    nbad++;
                }
                nv = this.ev(f, new NumVal(xmax + i*del)) as NumVal;
                if ((object)nv == (object)NumVal.mcNaN) {
                    nbad++;
                }
            }

            if (nbad == 2*n) {
                // the function value is bogus outside of the interval [xmin..xmax]
                return;
            }

            NumVal prev_off_fcn = ys.get_mixed(0) as NumVal;
            if (prev_off_fcn == null) {
                return; // prev_off_fcn has class Mat, cannot find singularity.
            }

            int[] bad = new int[ys.Rows];
            for (i = 0; i < ys.Rows; i++) {
                bad[i] = 0;
            }

            // now search over all data points to find bad data.
            int nfound = 0;
            // The scan stops short of both ends so that indices j-2 through j+3 stay in bounds.
            for (int j = 2; j < ys.Rows-3; j++) {
                double yjm = ys.get_real_mixed(j-1);
                double yj = ys.get_real_mixed(j);
                double yjp = ys.get_real_mixed(j+1);
                double yprime = (yjp-yj);
                double yjprimeleft = (yj-yjm);

                // A candidate pole needs a sign change between j and j+1 with the slope flipping
                // direction there. The two slopes on each side must also agree with each other,
                // and the right side must agree with the left. For example, the values 1, 2, 4,
                // -4, -2, -1 at j-2 through j+3 pass every test.
                if ((yjp*yj   < 0) &&
                    (yprime*yjprimeleft < 0)) {
                    // we have a sign change, and the derivatives do
                    // not go in the same direction.
                    double pj = ys.get_real_mixed(j-2);
                    double derl__ = (yjm-pj);
                    if (!(derl__*yjprimeleft > 0)) {
                        continue;
                    }
                    double yj3 = ys.get_real_mixed(j+2);
                    double dero__ = (yj3-yjp);
                    double yj4 = ys.get_real_mixed(j+3);
                    double derr = (yj4-yj3);
                    if (!(dero__*derr > 0)) {
                        continue;
                    }
                    if (!(dero__*derl__ > 0)) {
                        continue;
                    }
                    double xmin__ = xs.get_real_mixed(j);
                    double xmax__ = xs.get_real_mixed(j+1);
                    // del is reused here as a step one ten-thousandth of the gap, so the probes
                    // below stay very close to x_{j+1} and x_j.
                    del = (xmax__-xmin__)/10000;

                    double prev_fbj = yjp;

                    // now we do a (second-)backward difference from xj+1,
                    // attempting to determine if there is a singularity
                    // between xj and xj+1.

                    bool found_singularity = true;
                    nbad = 0;
                    // Moving back from x_{j+1}, f must keep heading away from y_{j+1} in the
                    // direction opposite to the right-hand slope; with the example values it must
                    // keep falling below -4. Failed evaluations are skipped, but if all five fail,
                    // the gap is not treated as a pole.
                    for (i = 1; i <= n; i++) {
                        double xx = xmax__ - i*del;
                        NumVal nxx = this.ev(f, new NumVal(xx)) as NumVal;

                        if ((object)nxx == (object)NumVal.mcNaN) {
                            nbad++;
                            continue;
                        }

                        double fb = nxx.asReal();
                        if (dero__ < 0) {
                            if (fb < prev_fbj) {
                                found_singularity = false;
                                break;
                            }
                        } else if (fb > prev_fbj) {
                            found_singularity = false;
                            break;
                        }

                        prev_fbj = fb;
                    }

                    if (!found_singularity || (nbad == n)) {
                        // no singularity between xj and xj+1.
                        // search for the next singularity.
                        continue;
                    }

                    // now do the same forward from xj.
                    double prev_fbij = yj;
                    nbad = 0;
                    // Moving forward from x_j over four probes, f must keep heading away from y_j
                    // in the direction of the left-hand slope; with the example values it must
                    // keep rising above 4.
                    for (i = 1; i < 5; i++) {
                        double xx = xmin__ + i*del;
                        NumVal nxx = this.ev(f, new NumVal(xx)) as NumVal;

                        if ((object)nxx == (object)NumVal.mcNaN) {
                            nbad++;
                            continue;
                        }

                        double fb = nxx.asReal();
                        if (yjprimeleft < 0) {
                            if (fb > prev_fbij) {
                                found_singularity = false;
                                break;
                            }
                        } else if (fb < prev_fbij) {
                            found_singularity = false;
                            break;
                        }

                        prev_fbij = fb;
                    }

                    if (!found_singularity || (nbad==n)) {
                        // no singularity between xj and xj+1.
                        // search for the next singularity.
                        continue;
                    }

                    // we have found a singularity that we will
                    // mark for deletion.
                    nfound++;

                    // i know that this looks strange, but we don't want
                    // to search the next j+1, because it will just be the
                    // other half of the singularity.
                    bad[j] = 1;
                    // Skips j+1, because that gap is the other half of the same pole.
                    j++;
                }
            }

            // now process the points thought to be bad.
            if (nfound > 0) {
                // Each flagged index adds one extra point, so the output has Rows + nfound
                // entries, and the NaN is pushed to both arrays to keep them the same length.
                MatVal xout = MatVal.reserve(ys.Rows + nfound);
                MatVal yout = MatVal.reserve(ys.Rows + nfound);

                for (i = 0; i < ys.Rows; i++) {
                    yout.PushRaw(ys.get_mixed(i));
                    xout.PushRaw(xs.get_mixed(i));
                    if (bad[i] == 1) {
                        yout.PushRaw(NumVal.mcNaN);
                        xout.PushRaw(NumVal.mcNaN);
                    }
                }
                xs = xout;
                ys = yout;
            }
        }

        // for "rangeize" functions of more than one argument
        public object rangeize(Function f, object[] args)
        {
            int nrngs; // not used in this overload
            // Discards the range count for callers that only need the values.
            return rangeize(f, args, out nrngs);
        }

        // This just evaluates f for all combinations of the range variables in args.
        // It also returns, through pass-by-ref, how many range variables there are.
        public object rangeize(Function f, object[] args, out int nrngs)
        {
            int i;
            int sz = args.Length;
            RngVal rv;
            DimVal dv;
            arg_desc [] rngs = null;
            nrngs = 0;

            f.AssertFullApp(sz);
            for (i=0; i<sz; i++) {
                rv = args[i] as RngVal;
                if (rv != null) {
                    if (nrngs == 0) {
                        // The array is sized by the number of remaining arguments, which bounds
                        // how many range positions can follow.
                        rngs = new arg_desc[sz-i];
                    }
                    else if (!Object.ReferenceEquals(rv,rngs[0].m_rng)) {
                        AppException.Raise("too many range variables");
                    }

                    rngs[nrngs].m_rng = rv;
                    rngs[nrngs].m_pos = i;
                    rngs[nrngs].m_idx = 0;
                    rngs[nrngs].rsize = rv.Rsize;
                    nrngs++;
                }
            }

            if (nrngs == 0) {
                // With no range arguments, f is applied once and its result is returned as it is,
                // not wrapped in a matrix.
                return f.Apply(args);
            }

            MatVal res = MatVal.reserve(rngs[0].rsize);
            object x;

            for (i=0; i<rngs[0].rsize; i++) {
                int j;
                for (j=0; j<nrngs; j++) {
                    rngs[j].FetchInto(args, i);
                }

                x = null;
                try {
                    // A call that throws yields mcNaN for that element, so the result always has
                    // one entry per range element.
                    x = f.Apply(args);
                } catch (Exception e) {
                    x = NumVal.mcNaN;
                }
                res.PushRaw(x);
            }

            // args belongs to the caller and was overwritten element by element, so each range
            // object is written back into its position.
            for (i=0; i<nrngs; i++) {
                rngs[i].Restore(args);
            }

            return res;
        }

        // Calls f once for every combination of the range variables in args.
        public object range_eval(Function f, object args)
        {
            f.AssertFullApp(1);
            if (args == null) {
                return f.Call(args);
            }
            Plot2D.args argset = new Plot2D.args(args);
            if (argset.nrngs == 0) {
                return f.Call(args);
            }

            MatVal res = MatVal.reserve(argset.jsize);
            argset.Init();
            // Init has already loaded the first combination, so the do-while calls f before the
            // first Incr.
            do {
                res.PushRaw(f.Call(argset.arg));
            } while (argset.Incr());
            argset.Restore();

            return res;
        }

        /// <summary>
        /// Records one range argument and where it sits in the argument array. m_idx is the
        /// per-range counter that only args.Incr advances.
        /// </summary>
        struct arg_desc
        {
            public int m_pos; // index of position this arg is in the original function call
            public RngVal m_rng; // value of range variable
            public int rsize; // Rsize of the range below
            public int m_idx; // index of current position

            // Put the relevant part of the range value into the appropriate position of 'args'.
            public void FetchInto(object[] args, int i)
            {
                args[m_pos] = m_rng.range_get(i);
            }

            // Put back the whole range variable into its original position of 'args'.
            public void Restore(object[] args)
            {
                args[m_pos] = m_rng;
            }
        }

        /// <summary>
        /// Holds a mutable counter over all range arguments. Because it is a struct, it is kept in
        /// a local variable, and its methods change that copy in place.
        /// </summary>
        struct args
        {
            public object[] argv;
            public arg_desc[] rngs;
            public int nrngs; // # of ranges
            public int jsize;
            public bool singleton;

            /// <summary>
            /// A value that is not an object array is wrapped as a one-element vector, so a single
            /// range argument can be walked the same way.
            /// </summary>
            public args(object v)
            {
                argv = v as object[];
                if (argv == null) {
                    singleton = true;
                    argv = new object[1] { v };
                }
                else {
                    singleton = false;
                }
                int i;
                int sz = argv.Length;
                jsize = 1;
                rngs = null;
                nrngs = 0;
                for (i=0; i<sz; i++) {
                    RngVal rv = argv[i] as RngVal;
                    if (rv!=null) {
                        if (nrngs == 0) {
                            rngs = new arg_desc[sz-i];
                        }
                        rngs[nrngs].m_rng = rv;
                        rngs[nrngs].m_pos = i;
                        rngs[nrngs].m_idx = 0;
                        rngs[nrngs].rsize = rv.Rsize;
                        // jsize is the product of every range size, which is the total number of
                        // combinations.
                        jsize *= rv.Rsize;
                        nrngs++;
                    }
                }
            }

            /// <summary>
            /// For a wrapped single value this returns the current element itself, so f receives
            /// the same shape the caller passed.
            /// </summary>
            public object arg
            {
                get {
                    if (singleton) {
                        return argv[0];
                    }
                    return argv;
                }
            }

            /// <summary>
            /// Works like an odometer in which the first range turns fastest. A counter that
            /// overflows resets to 0, reloads element 0 and carries into the next range. With sizes
            /// 2 and 3 the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2), and then false, with
            /// every counter back at 0.
            /// </summary>
            public bool Incr()
            {
                int i = 0;

                do {
                    // incr the counter
                    if (++rngs[i].m_idx < rngs[i].rsize) {
                        // update the arguments
                        rngs[i].FetchInto(argv, rngs[i].m_idx);
                        return true;
                    }
                    // reset the counter and update the args
                    rngs[i].m_idx = 0;
                    rngs[i].FetchInto(argv, 0);
                } while (++i < nrngs);

                // completed all combinations of range variables.
                return false;
            }

            // Initialize the arguments, starting the counter from 0.
            public void Init()
            {
                int i;
                for (i=0; i<nrngs; i++) {
                    rngs[i].FetchInto(argv, 0);
                }
            }

            // Restore the whole range variables into the argument vector.
            public void Restore()
            {
                int i;
                for (i=0; i<nrngs; i++) {
                    rngs[i].Restore(argv);
                }
            }
        }
    }
}
