using Mcd;
using Mpl.Run;
using System;

/// <summary>
/// The entries behind the ODEPACK-style and Radau functions of DiffEq. The stiff ODEPACK
/// methods (BDF) are served by the Radau IIA integrator, Adams by the Cash-Karp pair, and LSODA
/// switches per output interval from the Cash-Karp pair to Radau IIA when the explicit steps
/// run out.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// The tolerance in an options value: a number, or the first element of a vector.
    /// </summary>
    internal static double tolerance(object opts, uint arg)
    {
        if (opts == null)
        {
            return 1e-6;
        }
        MatVal m = null;
        double t = sp(opts, ref m) ? m.get_real_mixed(0) : real(opts, arg);
        if (!(t > 0.0))
        {
            AppException.Raise("must be positive", arg);
        }
        return t;
    }

    internal static double[,] square(object r, int n)
    {
        double[] v = OdeSys.values(r, n, n, n);
        double[,] m = new double[n, n];
        for (int i = 0; i < n; i++)
            for (int j = 0; j < n; j++)
                m[i, j] = v[j * n + i];
        return m;
    }

    private static MatVal run(OdeSys s, object x1, object x2, object npoints, ODEPACK_ALGO algo)
    {
        double a = real(x1, 2u), b = real(x2, 3u);
        int np = count(npoints, 4u);
        switch (algo)
        {
            case ODEPACK_ALGO.ODEPACK_ALGO_LSODE_ADAMS_IN_STIFF:
                return fixed_output(s, cashkarp(s), a, b, np);
            case ODEPACK_ALGO.ODEPACK_ALGO_LSODA:
                OdeStep ex = cashkarp(s), im = radau(s);
                return fixed_output(s, (double x, double[] y, double h, double[] yout, out double err, out int order) =>
                {
                    double xx = x, hh = h / 10;
                    Array.Copy(y, yout, s.n);
                    if (!drive(s, ex, ref xx, yout, x + h, ref hh, null, 500))
                    {
                        Array.Copy(y, yout, s.n);
                        xx = x;
                        hh = h / 10;
                        drive(s, im, ref xx, yout, x + h, ref hh, null, 100000);
                    }
                    err = 0.0;
                    order = 5;
                }, a, b, np);
            default:
                return fixed_output(s, radau(s), a, b, np);
        }
    }

    internal static object odepack(object y, object x1, object x2, object npoints, Function D, Function J, object opts, ODEPACK_ALGO algo)
    {
        OdeSys s = new OdeSys(y, x1, x2, D, J);
        s.acc = tolerance(opts, 7u);
        return run(s, x1, x2, npoints, algo);
    }

    /// <summary>
    /// Linearly implicit systems A(x, y) y' = g(x, y), solved by Radau IIA; J is dg/dy, ydot0 the
    /// slope at x1, which sets the first step.
    /// </summary>
    internal static object odepackmj(object y, object x1, object x2, object npoints, object ydot0, Function g, Function A, Function J, object opts)
    {
        OdeSys s = new OdeSys(y, x1, x2, g, J);
        s.acc = tolerance(opts, 9u);
        MatVal yarg = new MatVal(s.y0);
        s.mass = (x, yy) =>
        {
            for (int i = 0; i < s.n; i++) yarg.set(i, new NumVal(yy[i], 0.0, s.y0.get___na788a7a188f1d5659a047c26(i)));
            return square(A.Call(new NumVal(x, 0.0, s.xdim), yarg), s.n);
        };
        double[] yd = new double[s.n];
        Array.Copy(OdeSys.values(ydot0, s.n, s.n, 1), yd, s.n);
        double[,] m = s.mass(real(x1, 2u), s.y);
        double[] r = new double[s.n];
        s.F(real(x1, 2u), s.y, r);
        for (int i = 0; i < s.n; i++)
        {
            for (int j = 0; j < s.n; j++) r[i] -= m[i, j] * yd[j];
        }
        if (s.Err(r, s.y) > 1e3)
        {
            AppException.Raise("the initial slope does not satisfy the system", 5u);
        }
        return run(s, x1, x2, npoints, ODEPACK_ALGO.ODEPACK_ALGO_LSODE);
    }

    /// <summary>
    /// M y' = D(x, y) with a constant mass matrix M (identity when null) by Radau IIA.
    /// </summary>
    internal static object radau5J(object y, object x1, object x2, object npoints, Function D, Function J, object M, object opts)
    {
        OdeSys s = new OdeSys(y, x1, x2, D, J);
        s.acc = tolerance(opts, 8u);
        if (M != null)
        {
            double[,] mm = square(M, s.n);
            s.mass = (x, yy) => mm;
        }
        return run(s, x1, x2, npoints, ODEPACK_ALGO.ODEPACK_ALGO_LSODE);
    }

    /// <summary>
    /// M(x) y' = D(x, y) with a mass matrix that varies with x (identity when M is null).
    /// </summary>
    internal static object statespace(double tol, object y, object x1, object x2, object npoints, Function D, Function J, Function M, ODEPACK_ALGO algo)
    {
        OdeSys s = new OdeSys(y, x1, x2, D, J);
        s.acc = tolerance(new NumVal(tol), 1u);
        if (M != null)
        {
            s.mass = (x, yy) => square(M.Call(new NumVal(x, 0.0, s.xdim)), s.n);
            algo = ODEPACK_ALGO.ODEPACK_ALGO_LSODE;
        }
        return run(s, x1, x2, npoints, algo);
    }
}
