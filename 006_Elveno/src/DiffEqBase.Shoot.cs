using Mcd;
using Mpl.Run;
using System;

/// <summary>
/// Shooting for two-point boundary-value problems: the missing initial values are found by
/// Newton's method on the discrepancies that shoot (from x1 to x2) or shootf (from both ends to
/// a fitting point) return, with a line search on fmin.
/// </summary>
internal partial class DiffEqBase
{
    private static double[] values(object r, int n)
    {
        return global::Module1.OdeSys.values(r, n, n, 1);
    }

    /// <summary>
    /// Integrates y (nvar values) from x to xend with the derivative function, to tolerance eps.
    /// </summary>
    private unsafe void integrate(double[] y, double x, double xend, double eps)
    {
        global::Module1.OdeSys s = new global::Module1.OdeSys(m_nvar, (xx, yy) =>
        {
            fixed (double* p = yy)
            {
                return m_DerivsDelegate(xx, p);
            }
        });
        s.acc = eps;
        double h = (xend - x) / 10.0;
        if (!global::Module1.drive(s, global::Module1.cashkarp(s), ref x, y, xend, ref h, null, 100000))
        {
            AppException.Raise("too many steps", uint.MaxValue);
        }
    }

    private unsafe double[] load(DiffEqDelegate d, double x, double* v)
    {
        return values(d(x, v), m_nvar);
    }

    /// <summary>
    /// f[1..n] = score(x2, y(x2)), y starting from load(x1, v[1..n]).
    /// </summary>
    public unsafe void shoot(EfiCallContext* cx, int n, double* v, double* f, int* pn3, int* pn4, double* px3, double** pp, double* peps)
    {
        double[] y = load(m_LoadDelegate, m_x1, v + 1);
        integrate(y, m_x1, m_x2, *peps);
        object r;
        fixed (double* p = y)
        {
            r = m_ScoreDelegate(m_x2, p);
        }
        double[] s = values(r, n);
        for (int i = 0; i < n; i++)
        {
            f[i + 1] = s[i];
        }
    }

    /// <summary>
    /// f[1..n] = score(xf, y1) - score(xf, y2), where y1 starts from load1(x1, v[1..n2]) and y2
    /// from load2(x2, v[n2+1..n]), and xf is *px2.
    /// </summary>
    public unsafe void shootf(EfiCallContext* cx, int n, double* v, double* f, int* pn2, double* px2, int* pn3, int* pn4, double* px3, double** pp, double* peps)
    {
        double xf = *px2;
        double[] y1 = load(m_Load1Delegate, m_x1, v + 1);
        double[] y2 = load(m_Load2Delegate, m_x2, v + 1 + *pn2);
        integrate(y1, m_x1, xf, *peps);
        integrate(y2, m_x2, xf, *peps);
        object r1, r2;
        fixed (double* p1 = y1, p2 = y2)
        {
            r1 = m_ScoreDelegate(xf, p1);
            r2 = m_ScoreDelegate(xf, p2);
        }
        double[] s1 = values(r1, n), s2 = values(r2, n);
        for (int i = 0; i < n; i++)
        {
            f[i + 1] = s1[i] - s2[i];
        }
    }

    /// <summary>
    /// Newton's method on the n values v[1..n] with a forward-difference Jacobian, halving the
    /// step until fmin decreases.
    /// </summary>
    private unsafe void newton(FuncEnum fn, double[] v, int n2, double xf, double eps)
    {
        int n = v.Length - 1;
        EfiCallContext ctx = default(EfiCallContext);
        double[] f = new double[n + 1], ft = new double[n + 1], vt = new double[n + 1];
        double fret = 0.0, ftry = 0.0;
        fixed (double* pv = v, pf = f, pvt = vt, pft = ft)
        {
            fmin(&ctx, pv, &fret, fn, &n, pf, &n2, &xf, null, null, null, null, &eps);
            for (int it = 0; it < 100 && fret > 0.0; it++)
            {
                double[,] jac = new double[n, n];
                for (int j = 1; j <= n; j++)
                {
                    Array.Copy(v, vt, n + 1);
                    double d = 1e-7 * Math.Max(Math.Abs(v[j]), 1e-3);
                    vt[j] += d;
                    fmin(&ctx, pvt, &ftry, fn, &n, pft, &n2, &xf, null, null, null, null, &eps);
                    for (int i = 1; i <= n; i++)
                    {
                        jac[i - 1, j - 1] = (ft[i] - f[i]) / d;
                    }
                }
                double[] dx = new double[n];
                for (int i = 0; i < n; i++)
                {
                    dx[i] = -f[i + 1];
                }
                global::Module1.lusolve(jac, global::Module1.lu(jac), dx);
                double lambda = 1.0, dmax = 0.0;
                for (int k = 0; k < 30; k++, lambda *= 0.5)
                {
                    for (int i = 1; i <= n; i++)
                    {
                        vt[i] = v[i] + lambda * dx[i - 1];
                    }
                    fmin(&ctx, pvt, &ftry, fn, &n, pft, &n2, &xf, null, null, null, null, &eps);
                    if (ftry < fret)
                    {
                        break;
                    }
                }
                for (int i = 1; i <= n; i++)
                {
                    dmax = Math.Max(dmax, Math.Abs(vt[i] - v[i]) / (1.0 + Math.Abs(v[i])));
                }
                if (ftry >= fret)
                {
                    return;
                }
                Array.Copy(vt, v, n + 1);
                Array.Copy(ft, f, n + 1);
                fret = ftry;
                if (dmax < 1e-12)
                {
                    return;
                }
            }
        }
    }

    private static double[] vec1(object v, uint arg, out MatVal m)
    {
        DimVal d = v as DimVal;
        m = null;
        if (d == null || !global::Module1.sp(d.asVector(), ref m))
        {
            AppException.Raise("must be real", arg);
        }
        double[] r = new double[m.Rows + 1];
        for (int i = 0; i < m.Rows; i++)
        {
            r[i + 1] = m.get_real_mixed(i);
        }
        return r;
    }

    private static MatVal result(double[] v, int from, int count, MatVal like)
    {
        MatVal r = new MatVal(like);
        for (int i = 0; i < count; i++)
        {
            r.set(i, new NumVal(v[from + i], 0.0, like.get___na788a7a188f1d5659a047c26(i)));
        }
        return r;
    }

    private unsafe void size(double x, double[] v, int from)
    {
        EfiCallContext ctx = default(EfiCallContext);
        int nvar = 0;
        fixed (double* p = v)
        {
            findNvar(&ctx, x, p + from, ref nvar);
        }
        m_nvar = nvar;
        m_NvarDims = nvar;
    }

    /// <summary>
    /// The initial values v that load(x1, v) completes so that the solution meets score(x2, y) = 0.
    /// </summary>
    public MatVal sbval(object v, object x1, object x2)
    {
        MatVal m;
        double[] vv = vec1(v, 1u, out m);
        m_x1 = global::Module1.real(x1, 2u);
        m_x2 = global::Module1.real(x2, 3u);
        m_N2Dims = m.Rows;
        size(m_x1, vv, 1);
        newton(FuncEnum.SHOOT, vv, 0, 0.0, 1e-10);
        return result(vv, 1, m.Rows, m);
    }

    /// <summary>
    /// The initial values v1 at x1, with v2 at x2, for which the solutions from both ends meet in
    /// score at xf.
    /// </summary>
    public MatVal bvalfit(object v1, object v2, object x1, object x2, object xf)
    {
        MatVal m1, m2;
        double[] a = vec1(v1, 1u, out m1), b = vec1(v2, 2u, out m2);
        m_x1 = global::Module1.real(x1, 3u);
        m_x2 = global::Module1.real(x2, 4u);
        double f = global::Module1.real(xf, 5u);
        m_N2Dims = m1.Rows;
        m_N1Dims = m2.Rows;
        double[] vv = new double[m1.Rows + m2.Rows + 1];
        Array.Copy(a, 1, vv, 1, m1.Rows);
        Array.Copy(b, 1, vv, 1 + m1.Rows, m2.Rows);
        m_LoadDelegate = m_Load1Delegate;
        size(m_x1, vv, 1);
        newton(FuncEnum.SHOOTF, vv, m1.Rows, f, 1e-10);
        return result(vv, 1, m1.Rows, m1);
    }
}
