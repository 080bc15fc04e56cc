/*
 * Integrates systems of ordinary differential equations for worksheet functions. OdeSys turns the
 * worksheet's D and J into plain double arrays through F and Jac, and Err scales error estimates
 * against acc. Step factories (cashkarp, bsstep, stifbs, rosenbrock, radau) return OdeStep
 * closures over one OdeSys. Each closure takes one step and reports an error and an order. drive
 * loops those steps, accepting or rejecting each one and resizing h from err and order.
 * fixed_output and saved_output call drive on the shared array s.y, which drive overwrites in
 * place, and hand the collected points to OdeSys.Table.
 */
using Mcd;
using Mpl.Run;
using System;
using System.Collections.Generic;

/// <summary>
/// One step of an integrator from (x, y) over h into yout; err is the error estimate scaled so
/// that 1 is the tolerance, order the order that the step size is adapted by.
/// </summary>
internal delegate void OdeStep(double x, double[] y, double h, double[] yout, out double err, out int order);

/// <summary>
/// The ODE solvers of the DiffEq functions, in managed code: classic and adaptive Runge-Kutta
/// (Cash-Karp), Bulirsch-Stoer, semi-implicit extrapolation and Rosenbrock for stiff systems, and
/// Radau IIA (order 5, with a mass matrix) for stiff systems and DAEs.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// A system y' = D(x, y) built from worksheet functions: D returns a vector of y's length; J,
    /// when given, returns the n x (n+1) matrix [dD/dx, dD/dy], or the n x n matrix dD/dy.
    /// </summary>
    internal class OdeSys
    {
        /// <summary>
        /// The number of equations; every working array is sized by it.
        /// </summary>
        public int n;
        /// <summary>
        /// The dimension of x taken from x1; the constructor requires x2 to have the same one.
        /// </summary>
        public Dim xdim;
        /// <summary>
        /// The initial vector as a matrix; it gives each element's dimension to arg and the shape
        /// of y to Table.
        /// </summary>
        public MatVal y0;
        /// <summary>
        /// The working state; the output drivers pass it to drive, which overwrites it, so after a
        /// run it holds the values at the end.
        /// </summary>
        public double[] y;
        /// <summary>
        /// The tolerance that Err and radau_step divide by; the caller sets it before integrating.
        /// </summary>
        public double acc = 1e-6;
        /// <summary>
        /// When null, radau_step uses the identity as the mass matrix.
        /// </summary>
        public Func<double, double[], double[,]> mass;
        private ODEFuncWrap m_wrap;
        private MatVal m_yarg;
        private Function m_jac;
        /// <summary>
        /// When set, F calls this delegate instead of going through the wrapper.
        /// </summary>
        private Func<double, double[], object> m_call;

        /// <summary>
        /// A system of n equations whose right-hand side call hands back D(x, y).
        /// </summary>
        public OdeSys(int count, Func<double, double[], object> call)
        {
            // Only n and the call are set here; y, y0, xdim and the wrapper stay null, so callers
            // keep their own state arrays, as DiffEqBase.integrate does.
            n = count;
            m_call = call;
        }

        public OdeSys(object init, object x1, object x2, Function D, Function J)
        {
            DimVal v = init as DimVal;
            if (v == null)
            {
                AppException.Raise("must be a vector", 1u);
            }
            y0 = new MatVal(v.asVector());
            n = y0.Rows;
            // The real check runs after n is read, so a complex vector raises against argument 1.
            if (!y0.IsRealMatrixMixed)
            {
                AppException.Raise("must be real", 1u);
            }
            y = new double[n];
            for (int i = 0; i < n; i++)
            {
                y[i] = y0.get_real_mixed(i);
            }
            NumVal a = is_num(x1), b = is_num(x2);
            if ((object)a == null)
            {
                AppException.Raise("must be real", 2u);
            }
            if ((object)b == null)
            {
                AppException.Raise("must be real", 3u);
            }
            // x takes the dimension of x1, and Dim.Eq reports argument 3 when x2 differs.
            xdim = a.m_dim;
            Dim.Eq(xdim, b.m_dim, 3u);
            m_jac = J;
            // A copy of y0 that arg overwrites on every call, so each call gets the same object.
            m_yarg = new MatVal(y0);
            m_wrap = new ODEFuncWrap(D, J, (MatVal)null, n, xdim);
            // The wrapper's dimension check runs at x1, with x's dimension, and at y0, before any
            // step is taken.
            m_wrap.CheckDimensions(new NumVal(a.Real, 0.0, xdim), y0);
        }

        /// <summary>
        /// Writes each yy[i] with y0's element dimension into the shared m_yarg; a returned object
        /// is only good until the next call.
        /// </summary>
        private MatVal arg(double[] yy)
        {
            for (int i = 0; i < n; i++)
            {
                m_yarg.set(i, new NumVal(yy[i], 0.0, y0.get___na788a7a188f1d5659a047c26(i)));
            }
            return m_yarg;
        }

        /// <summary>
        /// Requires exactly rows by cols values and reads them by linear index, column by column; a
        /// result of any other shape raises. For example, values(r, n, n, 1) expects a column of n.
        /// </summary>
        public static double[] values(object r, int n, int rows, int cols)
        {
            DimVal d = r as DimVal;
            MatVal m = d == null ? null : d.asMatrix();
            if (m == null || m.Rows != rows || m.Cols != cols)
            {
                AppException.Raise("function value mismatch", uint.MaxValue);
            }
            double[] o = new double[rows * cols];
            for (int i = 0; i < o.Length; i++)
            {
                o[i] = m.get_real_mixed(i);
            }
            return o;
        }

        public void F(double x, double[] yy, double[] dy)
        {
            // Uses the delegate when given; otherwise the wrapper's Invoke at x yields a Function,
            // which is called on the current y.
            object r = m_call != null ? m_call(x, yy) : ((Function)m_wrap.Invoke(x)).Call(arg(yy));
            Array.Copy(values(r, n, n, 1), dy, n);
        }

        /// <summary>
        /// dfdx and dfdy from J, or by forward differences where J is missing.
        /// </summary>
        public void Jac(double x, double[] yy, double[] dfdx, double[,] dfdy)
        {
            if (m_jac != null)
            {
                object r = ((Function)m_wrap.InvokeJac(x)).Call(arg(yy));
                MatVal m = ((DimVal)r).asMatrix();
                // A J with n + 1 columns carries dD/dx in its first column. With n = 2, the 2 x 3
                // result reads dfdx from v[0..1] and dfdy[i, j] from v[(j + 1) * 2 + i].
                int off = m.Cols == n + 1 ? 1 : 0;
                double[] v = values(r, n, n, n + off);
                for (int i = 0; i < n; i++)
                {
                    dfdx[i] = off == 1 ? v[i] : 0.0;
                    for (int j = 0; j < n; j++)
                    {
                        dfdy[i, j] = v[(j + off) * n + i];
                    }
                }
                // An n x n J has no x column, so control falls through and only dfdx is found by
                // differences; the loop below is skipped because m_jac is set.
                if (off == 1)
                {
                    return;
                }
            }
            double[] f0 = new double[n], f1 = new double[n], yp = (double[])yy.Clone();
            F(x, yy, f0);
            for (int j = 0; m_jac == null && j < n; j++)
            {
                // The step is relative, with a floor: y = 100 gives d = 1e-5, and y = 0 gives
                // 1e-10.
                double d = 1e-7 * Math.Max(Math.Abs(yy[j]), 1e-3);
                yp[j] = yy[j] + d;
                F(x, yp, f1);
                // yp is restored, so each column perturbs one component only.
                yp[j] = yy[j];
                for (int i = 0; i < n; i++)
                {
                    dfdy[i, j] = (f1[i] - f0[i]) / d;
                }
            }
            double dx = 1e-7 * Math.Max(Math.Abs(x), 1e-3);
            F(x + dx, yy, f1);
            for (int i = 0; i < n; i++)
            {
                dfdx[i] = (f1[i] - f0[i]) / dx;
            }
        }

        public double Err(double[] e, double[] yy)
        {
            double m = 0.0;
            for (int i = 0; i < n; i++)
            {
                // A mixed absolute and relative scale. With acc = 1e-6, y = 9 and e = 5e-6, the
                // ratio is 5e-6 / 1e-5 = 0.5, which is within tolerance. The largest ratio over
                // all components is returned.
                m = Math.Max(m, Math.Abs(e[i]) / (acc * (1.0 + Math.Abs(yy[i]))));
            }
            return m;
        }

        /// <summary>
        /// The solution table: column 0 holds x, the others y, with the dimensions of x and y0.
        /// </summary>
        public MatVal Table(List<double> xs, List<double[]> ys)
        {
            MatVal t = new MatVal(xs.Count, n + 1);
            for (int k = 0; k < xs.Count; k++)
            {
                // m_rarr is column-major: with 3 points, x fills [0..2] and y0 fills [3..5].
                t.m_rarr[k] = xs[k];
                for (int i = 0; i < n; i++)
                {
                    t.m_rarr[(i + 1) * xs.Count + k] = ys[k][i];
                }
            }
            // Applies x's dimension to column 0 and y0's element dimensions to the other columns.
            return m_wrap.TransferVectorDimensionsToMatrix(xdim, y0, t);
        }
    }

    /// <summary>
    /// A real scalar, or null.
    /// </summary>
    internal static NumVal is_num(object o)
    {
        NumVal v = o as NumVal;
        // IsReal is an int flag; a non-zero value counts as real.
        return (object)v != null && v.IsReal != 0 ? v : null;
    }

    /// <summary>
    /// Whether o is a real matrix; outMat receives it.
    /// </summary>
    internal static bool sp(object o, ref MatVal outMat)
    {
        MatVal m = o as MatVal;
        if (m == null || !m.IsRealMatrixMixed)
        {
            return false;
        }
        // outMat is left unchanged when the test fails.
        outMat = m;
        return true;
    }

    internal static double real(object o, uint arg)
    {
        NumVal v = is_num(o);
        if ((object)v == null)
        {
            AppException.Raise("must be real", arg);
        }
        return v.Real;
    }

    internal static int count(object o, uint arg)
    {
        double v = real(o, arg);
        // Rejects fractions (2.5), values below 1 and NaN, since NaN is never equal to its own
        // floor.
        if (v != Math.Floor(v) || v < 1 || v > int.MaxValue)
        {
            AppException.Raise("must be a positive integer", arg);
        }
        return (int)v;
    }

    // ---- linear algebra ----

    /// <summary>
    /// LU factors a in place with partial pivoting; raises when a is singular.
    /// </summary>
    internal static int[] lu(double[,] a)
    {
        int n = a.GetLength(0);
        int[] p = new int[n];
        for (int k = 0; k < n; k++)
        {
            // Partial pivoting picks the row with the largest magnitude in column k; the raise
            // happens only on an exact zero.
            int m = k;
            for (int i = k + 1; i < n; i++)
            {
                if (Math.Abs(a[i, k]) > Math.Abs(a[m, k]))
                {
                    m = i;
                }
            }
            if (a[m, k] == 0.0)
            {
                AppException.Raise("singular matrix", uint.MaxValue);
            }
            // p records the swap made at each step, not a permutation; lusolve replays these swaps
            // in the same order.
            p[k] = m;
            // Whole rows are swapped, including multipliers already stored, so L stays consistent
            // with the swaps.
            for (int j = 0; j < n; j++)
            {
                double t = a[k, j];
                a[k, j] = a[m, j];
                a[m, j] = t;
            }
            for (int i = k + 1; i < n; i++)
            {
                // Multipliers are stored below the diagonal as the unit-lower factor L; U stays on
                // and above the diagonal.
                double f = a[i, k] /= a[k, k];
                for (int j = k + 1; j < n; j++)
                {
                    a[i, j] -= f * a[k, j];
                }
            }
        }
        return p;
    }

    internal static void lusolve(double[,] a, int[] p, double[] b)
    {
        // Uses b.Length as the order, so b must match a's size; b is solved in place.
        int n = b.Length;
        for (int k = 0; k < n; k++)
        {
            double t = b[k];
            b[k] = b[p[k]];
            b[p[k]] = t;
        }
        // Forward substitution with unit-diagonal L, so there is no division.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < i; j++)
            {
                b[i] -= a[i, j] * b[j];
            }
        }
        // Back substitution with U.
        for (int i = n - 1; i >= 0; i--)
        {
            for (int j = i + 1; j < n; j++)
            {
                b[i] -= a[i, j] * b[j];
            }
            b[i] /= a[i, i];
        }
    }

    // ---- explicit methods ----

    internal static double[] rk4(OdeSys s, double x, double[] y, double h)
    {
        // Classical fourth-order Runge-Kutta. Each call returns a new array and leaves y
        // untouched.
        int n = s.n;
        double[] k1 = new double[n], k2 = new double[n], k3 = new double[n], k4 = new double[n], t = new double[n];
        s.F(x, y, k1);
        for (int i = 0; i < n; i++) t[i] = y[i] + 0.5 * h * k1[i];
        s.F(x + 0.5 * h, t, k2);
        for (int i = 0; i < n; i++) t[i] = y[i] + 0.5 * h * k2[i];
        s.F(x + 0.5 * h, t, k3);
        for (int i = 0; i < n; i++) t[i] = y[i] + h * k3[i];
        s.F(x + h, t, k4);
        double[] o = new double[n];
        for (int i = 0; i < n; i++) o[i] = y[i] + h / 6.0 * (k1[i] + 2.0 * k2[i] + 2.0 * k3[i] + k4[i]);
        return o;
    }

    /// <summary>
    /// The Cash-Karp nodes; row st of ck_a holds the weights of the earlier stages for stage st.
    /// </summary>
    private static readonly double[] ck_c = { 0.0, 0.2, 0.3, 0.6, 1.0, 0.875 };
    private static readonly double[][] ck_a =
    {
        new double[0],
        new[] { 0.2 },
        new[] { 3.0 / 40, 9.0 / 40 },
        new[] { 0.3, -0.9, 1.2 },
        new[] { -11.0 / 54, 2.5, -70.0 / 27, 35.0 / 27 },
        new[] { 1631.0 / 55296, 175.0 / 512, 575.0 / 13824, 44275.0 / 110592, 253.0 / 4096 }
    };
    /// <summary>
    /// ck_b5 gives the fifth-order result and ck_b4 the embedded fourth-order one; their difference
    /// is the error estimate.
    /// </summary>
    private static readonly double[] ck_b5 = { 37.0 / 378, 0.0, 250.0 / 621, 125.0 / 594, 0.0, 512.0 / 1771 };
    private static readonly double[] ck_b4 = { 2825.0 / 27648, 0.0, 18575.0 / 48384, 13525.0 / 55296, 277.0 / 14336, 0.25 };

    /// <summary>
    /// The Cash-Karp embedded Runge-Kutta pair of orders 5 and 4.
    /// </summary>
    internal static OdeStep cashkarp(OdeSys s)
    {
        return (double x, double[] y, double h, double[] yout, out double err, out int order) =>
        {
            int n = s.n;
            double[][] k = new double[6][];
            double[] t = new double[n], e = new double[n];
            // Stage st builds its argument from stages 0..st-1 only; the array t is reused for
            // every stage.
            for (int st = 0; st < 6; st++)
            {
                for (int i = 0; i < n; i++)
                {
                    t[i] = y[i];
                    for (int j = 0; j < st; j++) t[i] += h * ck_a[st][j] * k[j][i];
                }
                k[st] = new double[n];
                s.F(x + ck_c[st] * h, t, k[st]);
            }
            for (int i = 0; i < n; i++)
            {
                double a = 0.0, b = 0.0;
                for (int j = 0; j < 6; j++)
                {
                    a += ck_b5[j] * k[j][i];
                    b += ck_b4[j] * k[j][i];
                }
                // The step advances with the fifth-order weights.
                yout[i] = y[i] + h * a;
                e[i] = h * (a - b);
            }
            err = s.Err(e, y);
            // Reporting order 4 makes drive scale h by err to the power -1/5.
            order = 4;
        };
    }

    // ---- extrapolation methods ----

    /// <summary>
    /// Richardson extrapolation to h = 0 of the results of one step taken in nseq[k] substeps, by
    /// polynomials in the squared substep; stops at the first column that meets the tolerance.
    /// </summary>
    private static void extrapolate(OdeSys s, int[] nseq, Func<int, double[]> sub, double[] y, double[] yout, out double err, out int order)
    {
        int n = s.n;
        double[][] T = new double[nseq.Length][];
        // If no column reaches the tolerance, err stays above 1 and drive rejects the step.
        err = double.MaxValue;
        order = 1;
        double[] e = new double[n];
        for (int k = 0; k < nseq.Length; k++)
        {
            T[k] = sub(nseq[k]);
            // Neville-style update in place. With nseq 2 and 4, r = (4/2)^2 - 1 = 3, and T[0]
            // becomes T[1] + (T[1] - T[0]) / 3.
            for (int j = k - 1; j >= 0; j--)
            {
                double r = (double)nseq[k] / nseq[j];
                r = r * r - 1.0;
                for (int i = 0; i < n; i++)
                {
                    double d = (T[j + 1][i] - T[j][i]) / r;
                    e[i] = d;
                    T[j][i] = T[j + 1][i] + d;
                }
            }
            // T[0] now holds the best estimate of order 2k + 2; e its last correction.
            if (k > 0)
            {
                err = s.Err(e, y);
                // This order sets the exponent that drive uses to resize the step.
                order = 2 * k + 1;
                if (err <= 1.0)
                {
                    break;
                }
            }
        }
        // The best estimate is copied even when err exceeds 1.
        Array.Copy(T[0], yout, n);
    }

    /// <summary>
    /// Bulirsch-Stoer: the modified midpoint rule, extrapolated.
    /// </summary>
    internal static OdeStep bsstep(OdeSys s)
    {
        // Even substep counts; each count m costs m + 1 evaluations of F.
        int[] nseq = { 2, 4, 6, 8, 10, 12, 14, 16 };
        return (double x, double[] y, double h, double[] yout, out double err, out int order) =>
        {
            int n = s.n;
            double[] f0 = new double[n];
            // f0 is evaluated once and shared by every substep count.
            s.F(x, y, f0);
            extrapolate(s, nseq, m =>
            {
                double hh = h / m;
                double[] zm = (double[])y.Clone(), z = new double[n], f = new double[n];
                // A first Euler substep, then leapfrog steps, each advancing two levels.
                for (int i = 0; i < n; i++) z[i] = y[i] + hh * f0[i];
                for (int k = 1; k < m; k++)
                {
                    s.F(x + k * hh, z, f);
                    for (int i = 0; i < n; i++)
                    {
                        double t = zm[i] + 2.0 * hh * f[i];
                        zm[i] = z[i];
                        z[i] = t;
                    }
                }
                s.F(x + h, z, f);
                double[] o = new double[n];
                // A final smoothing step averages the last two levels. With m = 2, for example:
                // one Euler substep, one leapfrog step at x + h/2, then this average.
                for (int i = 0; i < n; i++) o[i] = 0.5 * (zm[i] + z[i] + hh * f[i]);
                return o;
            }, y, yout, out err, out order);
        };
    }

    /// <summary>
    /// Semi-implicit extrapolation for stiff systems: the semi-implicit midpoint rule
    /// (Bader-Deuflhard), extrapolated.
    /// </summary>
    internal static OdeStep stifbs(OdeSys s)
    {
        int[] nseq = { 2, 6, 10, 14, 22, 34, 50, 70 };
        return (double x, double[] y, double h, double[] yout, out double err, out int order) =>
        {
            int n = s.n;
            double[] dfdx = new double[n], f0 = new double[n];
            double[,] dfdy = new double[n, n];
            // The Jacobian is taken once at (x, y) and reused for every substep count.
            s.Jac(x, y, dfdx, dfdy);
            s.F(x, y, f0);
            extrapolate(s, nseq, m =>
            {
                double hh = h / m;
                double[,] a = new double[n, n];
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < n; j++)
                        a[i, j] = (i == j ? 1.0 : 0.0) - hh * dfdy[i, j];
                // I - hh J is factored afresh for each m, since hh = h / m changes.
                int[] p = lu(a);
                double[] del = new double[n], yt = new double[n], o = new double[n];
                // The hh * dfdx term accounts for explicit dependence on x.
                for (int i = 0; i < n; i++) del[i] = hh * (f0[i] + hh * dfdx[i]);
                lusolve(a, p, del);
                for (int i = 0; i < n; i++) yt[i] = y[i] + del[i];
                double xx = x + hh;
                s.F(xx, yt, o);
                for (int k = 1; k < m; k++)
                {
                    for (int i = 0; i < n; i++) o[i] = hh * o[i] - del[i];
                    lusolve(a, p, o);
                    for (int i = 0; i < n; i++)
                    {
                        del[i] += 2.0 * o[i];
                        yt[i] += del[i];
                    }
                    xx += hh;
                    s.F(xx, yt, o);
                }
                for (int i = 0; i < n; i++) o[i] = hh * o[i] - del[i];
                lusolve(a, p, o);
                // The final smoothing step adds the last solve to yt.
                for (int i = 0; i < n; i++) o[i] += yt[i];
                return o;
            }, y, yout, out err, out order);
        };
    }

    /// <summary>
    /// A fourth-order Rosenbrock method with an embedded third-order error estimate (Shampine's
    /// parameters).
    /// </summary>
    internal static OdeStep rosenbrock(OdeSys s)
    {
        const double GAM = 0.5, A21 = 2.0, A31 = 48.0 / 25, A32 = 6.0 / 25, C21 = -8.0, C31 = 372.0 / 25, C32 = 12.0 / 5,
            C41 = -112.0 / 125, C42 = -54.0 / 125, C43 = -2.0 / 5, B1 = 19.0 / 9, B2 = 0.5, B3 = 25.0 / 108, B4 = 125.0 / 108,
            E1 = 17.0 / 54, E2 = 7.0 / 36, E3 = 0.0, E4 = 125.0 / 108, C1X = 0.5, C2X = -1.5, C3X = 121.0 / 50, C4X = 29.0 / 250,
            A2X = 1.0, A3X = 3.0 / 5;
        return (double x, double[] y, double h, double[] yout, out double err, out int order) =>
        {
            int n = s.n;
            double[] dfdx = new double[n], f = new double[n], t = new double[n];
            double[] g1 = new double[n], g2 = new double[n], g3 = new double[n], g4 = new double[n], e = new double[n];
            double[,] dfdy = new double[n, n], a = new double[n, n];
            s.Jac(x, y, dfdx, dfdy);
            s.F(x, y, f);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    a[i, j] = (i == j ? 1.0 / (GAM * h) : 0.0) - dfdy[i, j];
            int[] p = lu(a);
            for (int i = 0; i < n; i++) g1[i] = f[i] + h * C1X * dfdx[i];
            lusolve(a, p, g1);
            for (int i = 0; i < n; i++) t[i] = y[i] + A21 * g1[i];
            s.F(x + A2X * h, t, f);
            // The earlier stages enter divided by h because A is scaled by 1/h.
            for (int i = 0; i < n; i++) g2[i] = f[i] + h * C2X * dfdx[i] + C21 * g1[i] / h;
            lusolve(a, p, g2);
            for (int i = 0; i < n; i++) t[i] = y[i] + A31 * g1[i] + A32 * g2[i];
            s.F(x + A3X * h, t, f);
            for (int i = 0; i < n; i++) g3[i] = f[i] + h * C3X * dfdx[i] + (C31 * g1[i] + C32 * g2[i]) / h;
            lusolve(a, p, g3);
            for (int i = 0; i < n; i++) g4[i] = f[i] + h * C4X * dfdx[i] + (C41 * g1[i] + C42 * g2[i] + C43 * g3[i]) / h;
            lusolve(a, p, g4);
            for (int i = 0; i < n; i++)
            {
                yout[i] = y[i] + B1 * g1[i] + B2 * g2[i] + B3 * g3[i] + B4 * g4[i];
                e[i] = E1 * g1[i] + E2 * g2[i] + E3 * g3[i] + E4 * g4[i];
            }
            err = s.Err(e, y);
            // Order 3 makes drive use the exponent -1/4.
            order = 3;
        };
    }

    // ---- Radau IIA ----

    private static readonly double S6 = Math.Sqrt(6.0);
    /// <summary>
    /// The collocation nodes; the last is 1, so the third stage ends at x + h.
    /// </summary>
    private static readonly double[] rd_c = { (4.0 - S6) / 10, (4.0 + S6) / 10, 1.0 };
    /// <summary>
    /// Computed once, when the class is initialized.
    /// </summary>
    private static readonly double[,] rd_w = radau_w();

    /// <summary>
    /// The inverse of the Radau IIA matrix A, which turns the stage increments Z into the stage
    /// slopes: Y' = W Z / h.
    /// </summary>
    private static double[,] radau_w()
    {
        double[,] a =
        {
            { (88 - 7 * S6) / 360, (296 - 169 * S6) / 1800, (-2 + 3 * S6) / 225 },
            { (296 + 169 * S6) / 1800, (88 + 7 * S6) / 360, (-2 - 3 * S6) / 225 },
            { (16 - S6) / 36, (16 + S6) / 36, 1.0 / 9 }
        };
        // Solving A against each unit vector yields W's columns.
        int[] p = lu(a);
        double[,] w = new double[3, 3];
        for (int j = 0; j < 3; j++)
        {
            double[] e = new double[3];
            e[j] = 1.0;
            lusolve(a, p, e);
            for (int i = 0; i < 3; i++) w[i, j] = e[i];
        }
        return w;
    }

    /// <summary>
    /// One Radau IIA step of M(x, y) y' = f(x, y) by simplified Newton iteration on the stage
    /// increments; false when the iteration does not converge.
    /// </summary>
    private static bool radau_step(OdeSys s, double x, double[] y, double h, double[] yout)
    {
        int n = s.n, N = 3 * n;
        double[] dfdx = new double[n];
        double[,] J = new double[n, n];
        // The Jacobian is taken once at the start of the step (simplified Newton).
        s.Jac(x, y, dfdx, J);
        double[][,] M = new double[3][,];
        for (int i = 0; i < 3; i++)
        {
            // The mass at each stage is first taken at y, the starting guess.
            M[i] = s.mass == null ? null : s.mass(x + rd_c[i] * h, y);
        }
        // A 3n x 3n block matrix: block (i, j) is w_ij M_i minus h J on the diagonal blocks.
        double[,] G = new double[N, N];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                for (int r = 0; r < n; r++)
                    for (int c = 0; c < n; c++)
                        G[i * n + r, j * n + c] = rd_w[i, j] * (M[i] == null ? (r == c ? 1.0 : 0.0) : M[i][r, c]) - (i == j ? h * J[r, c] : 0.0);
        // Factored once and reused by every iteration.
        int[] p = lu(G);
        double[] Z = new double[N], yi = new double[n], f = new double[n];
        // Z starts at zero, so the first pass evaluates every stage at y.
        for (int it = 0; it < 12; it++)
        {
            double[] res = new double[N];
            for (int i = 0; i < 3; i++)
            {
                for (int r = 0; r < n; r++) yi[r] = y[r] + Z[i * n + r];
                // From the second iteration on, the mass matrix follows the current stage values.
                if (s.mass != null && it > 0)
                {
                    M[i] = s.mass(x + rd_c[i] * h, yi);
                }
                s.F(x + rd_c[i] * h, yi, f);
                for (int r = 0; r < n; r++)
                {
                    double m = 0.0;
                    for (int c = 0; c < n; c++)
                    {
                        double wz = rd_w[i, 0] * Z[c] + rd_w[i, 1] * Z[n + c] + rd_w[i, 2] * Z[2 * n + c];
                        m += (M[i] == null ? (r == c ? 1.0 : 0.0) : M[i][r, c]) * wz;
                    }
                    // The residual is h f(Y_i) - M_i (W Z)_i; it is zero at the solution.
                    res[i * n + r] = h * f[r] - m;
                }
            }
            lusolve(G, p, res);
            double dn = 0.0;
            for (int k = 0; k < N; k++)
            {
                Z[k] += res[k];
                // k % n maps a stage component to its y index; the correction is scaled like Err.
                dn = Math.Max(dn, Math.Abs(res[k]) / (s.acc * (1.0 + Math.Abs(y[k % n]))));
            }
            // A NaN correction fails the step at once instead of using up the iterations.
            if (double.IsNaN(dn))
            {
                return false;
            }
            // Converged when every correction is below a thousandth of the tolerance.
            if (dn < 1e-3)
            {
                // The last stage's increment gives the end value, since its node is 1.
                for (int r = 0; r < n; r++) yout[r] = y[r] + Z[2 * n + r];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Radau IIA with the error estimated by step doubling.
    /// </summary>
    internal static OdeStep radau(OdeSys s)
    {
        return (double x, double[] y, double h, double[] yout, out double err, out int order) =>
        {
            int n = s.n;
            double[] y1 = new double[n], ym = new double[n], e = new double[n];
            order = 5;
            // A failed stage solve leaves err at 1e10. drive then shrinks h by the largest factor
            // it allows: 0.9 * 1e10^(-1/6) ≈ 0.019, held up to 0.1.
            err = 1e10;
            // Step doubling: one full step, then two half steps from y.
            if (!radau_step(s, x, y, h, y1) || !radau_step(s, x, y, 0.5 * h, ym) || !radau_step(s, x + 0.5 * h, ym, 0.5 * h, yout))
            {
                return;
            }
            for (int i = 0; i < n; i++)
            {
                // 31 is 2^5 - 1; the difference becomes the error estimate and a Richardson
                // correction to yout.
                e[i] = (yout[i] - y1[i]) / 31.0;
                yout[i] += e[i];
            }
            err = s.Err(e, y);
        };
    }

    // ---- drivers ----

    /// <summary>
    /// Integrates adaptively from x to xend, starting with step h (updated for the next call);
    /// record, when given, sees every accepted step. Returns false when maxsteps is exceeded.
    /// </summary>
    internal static bool drive(OdeSys s, OdeStep step, ref double x, double[] y, double xend, ref double h, Action<double, double[]> record, int maxsteps)
    {
        double[] yout = new double[s.n];
        double dir = xend >= x ? 1.0 : -1.0;
        // h's sign follows the direction of integration, whatever its input sign.
        h = dir * Math.Abs(h);
        for (int k = 0; k < maxsteps; k++)
        {
            // Stops once within a relative 1e-12 of xend, snapping x exactly onto it.
            if ((xend - x) * dir <= 1e-12 * Math.Max(Math.Abs(xend), 1e-300))
            {
                x = xend;
                return true;
            }
            // A step that would pass xend is clipped to land on it.
            double hs = (x + h - xend) * dir > 0.0 ? xend - x : h;
            double err;
            int order;
            step(x, y, hs, yout, out err, out order);
            if (err <= 1.0)
            {
                x = hs == xend - x ? xend : x + hs;
                Array.Copy(yout, y, s.n);
                if (record != null)
                {
                    record(x, y);
                }
                // Only an unclipped step grows h, by a factor between 1 and 5. With err = 0.01 and
                // order 4: 0.9 * 0.01^(-0.2) ≈ 2.26.
                if (hs == h)
                {
                    h *= Math.Min(5.0, Math.Max(1.0, 0.9 * Math.Pow(Math.Max(err, 1e-10), -1.0 / (order + 1))));
                }
            }
            else
            {
                // A rejected step shrinks from hs by at least 0.1. With err = 32 and order 4: 0.9
                // * 32^(-0.2) = 0.45.
                h = hs * Math.Max(0.1, 0.9 * Math.Pow(err, -1.0 / (order + 1)));
                if (Math.Abs(h) < 1e-14 * Math.Max(Math.Abs(x), 1.0))
                {
                    AppException.Raise("step size too small", uint.MaxValue);
                }
            }
        }
        // Reached after maxsteps attempts; accepted and rejected steps both count.
        return false;
    }

    /// <summary>
    /// The solution at npoints + 1 equally spaced points of [x1, x2].
    /// </summary>
    internal static MatVal fixed_output(OdeSys s, OdeStep step, double x1, double x2, int npoints)
    {
        List<double> xs = new List<double> { x1 };
        List<double[]> ys = new List<double[]> { (double[])s.y.Clone() };
        // The first h is one segment wide; drive returns the adapted h through ref, so it carries
        // over to the next segment.
        double x = x1, h = (x2 - x1) / npoints;
        for (int k = 1; k <= npoints; k++)
        {
            // Each end point is computed from x1, so rounding does not accumulate across segments.
            double xe = x1 + (x2 - x1) * k / npoints;
            if (!drive(s, step, ref x, s.y, xe, ref h, null, 100000))
            {
                AppException.Raise("too many steps", uint.MaxValue);
            }
            xs.Add(xe);
            // s.y is cloned because drive keeps overwriting it.
            ys.Add((double[])s.y.Clone());
        }
        return s.Table(xs, ys);
    }

    /// <summary>
    /// The accepted steps of one adaptive run over [x1, x2]: at most kmax points, each at least
    /// save beyond the one before.
    /// </summary>
    internal static MatVal saved_output(OdeSys s, OdeStep step, double x1, double x2, int kmax, double save)
    {
        List<double> xs = new List<double> { x1 };
        List<double[]> ys = new List<double[]> { (double[])s.y.Clone() };
        // The first step is a hundredth of the interval.
        double x = x1, h = (x2 - x1) / 100.0;
        drive(s, step, ref x, s.y, x2, ref h, (xx, yy) =>
        {
            // kmax counts the initial point; a point is kept only when it is at least |save| from
            // the last kept one.
            if (xs.Count < kmax && Math.Abs(xx - xs[xs.Count - 1]) >= Math.Abs(save))
            {
                xs.Add(xx);
                // drive reuses y, so each kept point is cloned.
                ys.Add((double[])yy.Clone());
            }
        }, 1000000);
        return s.Table(xs, ys);
    }
}
