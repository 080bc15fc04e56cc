using System;
using Mcd;
using Mpl.Run;
using Elveno;

/// <summary>
/// The function bodies of 038's worksheet-level built-ins: papply, PartialApply, CreateSpace,
/// CreateMesh, LeastSquaresFit, montecarlo, IsFunction and the coordinate helpers.
/// </summary>
public class Mfunctions : mc
{
    public static readonly Function CreateSpace4 = DelegateFunction.make(new F<object, object>(ax), 1);
    public static readonly Function CreateMesh5 = DelegateFunction.make(new F<object, object>(ba), 1);
    public static readonly Function LeastSquaresFit6 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object>(bc), 8);
    public static readonly Function montecarlo8 = DelegateFunction.make(new F<object, object, object, object, object>(MonteCarlo), 4);
    public static readonly Function IsFunction65 = DelegateFunction.make(new F<object, object>(bg), 1);

    /// <summary>papply(f, v): f applied to the elements of v.</summary>
    public static object av(object args)
    {
        object[] a = (object[])args;
        if (a.Length != 2) AppException.Raise("wrong number of arguments");
        MatVal v = ((DimVal)a[1]).asMatrix(2);
        object[] xs = new object[v.Isize];
        for (int k = 0; k < xs.Length; k++) xs[k] = v.get(k);
        return ((DimVal)a[0]).asFunction(1).Apply(xs);
    }

    /// <summary>PartialApply(f, a1..ak).</summary>
    public static object aw(object args) { return mc.PartialApply(args); }

    /// <summary>The point of the functions fs at t, as a vector.</summary>
    public static object az(object[] fs, object t)
    {
        object[] p = new object[fs.Length];
        for (int k = 0; k < fs.Length; k++) p[k] = ((DimVal)fs[k]).asFunction((uint)k + 1).Apply(new object[] { t });
        return new MatVal(p);
    }

    /// <summary>The point of the functions fs at (s, t), as a vector.</summary>
    public static object bb(object[] fs, object s, object t)
    {
        object[] p = new object[fs.Length];
        for (int k = 0; k < fs.Length; k++) p[k] = ((DimVal)fs[k]).asFunction((uint)k + 1).Apply(new object[] { s, t });
        return new MatVal(p);
    }

    private static double R(object o, uint arg) { return ((DimVal)o).asReal(arg); }

    private static object[] Funcs(object f)
    {
        DimVal d = (DimVal)f;
        if (d.IsFunction != null) return new object[] { d };
        MatVal m = d.asMatrix(1);
        object[] r = new object[m.Isize];
        for (int k = 0; k < r.Length; k++) r[k] = m.get(k);
        return r;
    }

    /// <summary>
    /// CreateSpace(F, [t0, t1, n]): the three column vectors x, y, z of the space curve F(t), F a
    /// function returning a 3-vector or three functions, over n points of [t0, t1] (0..1, 20).
    /// </summary>
    public static object ax(object args)
    {
        object[] a = (object[])args;
        if (a.Length < 1 || a.Length > 4) AppException.Raise("wrong number of arguments");
        object[] fs = Funcs(a[0]);
        double t0 = a.Length > 1 ? R(a[1], 2) : 0, t1 = a.Length > 2 ? R(a[2], 3) : 1;
        int n = a.Length > 3 ? ((DimVal)a[3]).asInt(4) : 20;
        if (n < 2) AppException.Raise("must be at least 2", 4);
        MatVal[] xyz = { new MatVal(n), new MatVal(n), new MatVal(n) };
        for (int i = 0; i < n; i++)
        {
            NumVal t = new NumVal(t0 + (t1 - t0) * i / (n - 1));
            MatVal p = fs.Length == 1 ? ((DimVal)((DimVal)fs[0]).asFunction(1).Apply(new object[] { t })).asMatrix(1) : (MatVal)az(fs, t);
            if (p.Isize != 3) AppException.Raise("must return three values", 1);
            for (int k = 0; k < 3; k++) xyz[k].set(i, p.get(k));
        }
        return new MatVal(new object[] { xyz[0], xyz[1], xyz[2] });
    }

    /// <summary>
    /// CreateMesh(F, [s0, s1, t0, t1, sn, tn]): the matrices x, y, z of the surface F(s, t) (one
    /// function giving z over (x, y) = (s, t), a 3-vector function, or three functions), over an
    /// sn x tn grid (-5..5, 20 x 20).
    /// </summary>
    public static object ba(object args)
    {
        object[] a = (object[])args;
        if (a.Length < 1 || a.Length > 7) AppException.Raise("wrong number of arguments");
        object[] fs = Funcs(a[0]);
        double s0 = a.Length > 1 ? R(a[1], 2) : -5, s1 = a.Length > 2 ? R(a[2], 3) : 5;
        double t0 = a.Length > 3 ? R(a[3], 4) : -5, t1 = a.Length > 4 ? R(a[4], 5) : 5;
        int sn = a.Length > 5 ? ((DimVal)a[5]).asInt(6) : 20, tn = a.Length > 6 ? ((DimVal)a[6]).asInt(7) : 20;
        if (sn < 2 || tn < 2) AppException.Raise("must be at least 2");
        MatVal X = new MatVal(sn, tn), Y = new MatVal(sn, tn), Z = new MatVal(sn, tn);
        for (int i = 0; i < sn; i++)
            for (int j = 0; j < tn; j++)
            {
                NumVal s = new NumVal(s0 + (s1 - s0) * i / (sn - 1)), t = new NumVal(t0 + (t1 - t0) * j / (tn - 1));
                object[] p;
                if (fs.Length == 3) p = new object[] { ((MatVal)bb(fs, s, t)).get(0), ((MatVal)bb(fs, s, t)).get(1), ((MatVal)bb(fs, s, t)).get(2) };
                else
                {
                    DimVal v = (DimVal)((DimVal)fs[0]).asFunction(1).Apply(new object[] { s, t });
                    MatVal m = v.asMatrix(1);
                    p = m.Isize == 3 ? new object[] { m.get(0), m.get(1), m.get(2) } : new object[] { s, t, v };
                }
                X.set(i, j, p[0]); Y.set(i, j, p[1]); Z.set(i, j, p[2]);
            }
        return new MatVal(new object[] { X, Y, Z });
    }

    /// <summary>
    /// LeastSquaresFit(vx, vy, F, vg, [vw, lower, upper, conf]): the parameters p minimising
    /// sum w (F(x, p) - y)^2 by Levenberg-Marquardt from the guess vg, kept within the bounds;
    /// with conf, a matrix of p and its conf-level confidence limits.
    /// </summary>
    public static object bc(object vx, object vy, object F, object vg, object vw, object lower, object upper, object conf)
    {
        double[] p = Fit(vx, vy, F, vg, vw, lower, upper, out double[] se, out int dof);
        if (conf == null) return new MatVal(p);
        double c = R(conf, 8);
        if (!(c > 0 && c < 1)) AppException.Raise("must be between 0 and 1", 8);
        double t = MathNet.Numerics.Distributions.StudentT.InvCDF(0, 1, Math.Max(dof, 1), 0.5 + c / 2);
        MatVal r = new MatVal(p.Length, 3);
        for (int k = 0; k < p.Length; k++)
        {
            r.set_real(k, 0, p[k]); r.set_real(k, 1, p[k] - t * se[k]); r.set_real(k, 2, p[k] + t * se[k]);
        }
        return r;
    }

    private static double[] Vec(object o, uint arg)
    {
        MatVal m = ((DimVal)o).asMatrix(arg);
        double[] r = new double[m.Isize];
        for (int k = 0; k < r.Length; k++) r[k] = m.get_real_mixed(k);
        return r;
    }

    /// <summary>The unbounded fit of LeastSquaresFit(vx, vy, F, vg, [vw]): the parameters.</summary>
    public static object bd(object vx, object vy, object F, object vg, object vw)
    {
        return new MatVal(Fit(vx, vy, F, vg, vw, null, null, out double[] se, out int dof));
    }

    /// <summary>The Levenberg-Marquardt core of LeastSquaresFit: parameters and standard errors.</summary>
    private static double[] Fit(object vx, object vy, object F, object vg, object vw, object lower, object upper, out double[] se, out int dof)
    {
        double[] x = Vec(vx, 1), y = Vec(vy, 2), p = Vec(vg, 4);
        double[] w = vw != null ? Vec(vw, 5) : null, lo = lower != null ? Vec(lower, 6) : null, hi = upper != null ? Vec(upper, 7) : null;
        if (x.Length != y.Length || (w != null && w.Length != x.Length)) AppException.Raise("must have the same number of elements", 2);
        Function f = ((DimVal)F).asFunction(3);
        int n = x.Length, m = p.Length;
        Func<double[], double[]> res = q =>
        {
            double[] r = new double[n];
            MatVal pv = new MatVal((double[])q.Clone());
            for (int i = 0; i < n; i++) r[i] = (((DimVal)f.Apply(new object[] { new NumVal(x[i]), pv })).asReal(3) - y[i]) * (w != null ? Math.Sqrt(w[i]) : 1);
            return r;
        };
        Func<double[], double> ss = r => { double s = 0; foreach (double v in r) s += v * v; return s; };
        double lambda = 1e-3;
        double[] r0 = res(p);
        double s0 = ss(r0);
        double[,] J = new double[n, m];
        for (int it = 0; it < 200; it++)
        {
            for (int j = 0; j < m; j++)
            {
                double h = 1e-7 * Math.Max(1, Math.Abs(p[j]));
                double[] q = (double[])p.Clone(); q[j] += h;
                double[] r1 = res(q);
                for (int i = 0; i < n; i++) J[i, j] = (r1[i] - r0[i]) / h;
            }
            var A = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(J);
            var JtJ = A.TransposeThisAndMultiply(A);
            var g = A.TransposeThisAndMultiply(MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(r0));
            bool improved = false;
            while (lambda < 1e12)
            {
                var M = JtJ.Clone();
                for (int j = 0; j < m; j++) M[j, j] += lambda * Math.Max(JtJ[j, j], 1e-12);
                double[] d = M.Solve(-g).ToArray(), q = new double[m];
                for (int j = 0; j < m; j++)
                {
                    q[j] = p[j] + d[j];
                    if (lo != null) q[j] = Math.Max(q[j], lo[j]);
                    if (hi != null) q[j] = Math.Min(q[j], hi[j]);
                }
                double[] r1 = res(q);
                double s1 = ss(r1);
                if (s1 < s0)
                {
                    bool done = s0 - s1 <= 1e-15 * (1 + s0);
                    p = q; r0 = r1; s0 = s1; lambda /= 10; improved = true;
                    if (done) it = int.MaxValue - 1;
                    break;
                }
                lambda *= 10;
            }
            if (!improved) break;
        }
        dof = n - m;
        se = new double[m];
        var Af = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(J);
        var C = Af.TransposeThisAndMultiply(Af).PseudoInverse() * (dof > 0 ? s0 / dof : 0);
        for (int j = 0; j < m; j++) se[j] = Math.Sqrt(Math.Max(C[j, j], 0));
        return p;
    }

    /// <summary>
    /// montecarlo(n, f, dists, [seed]): n values of f at arguments drawn from the distributions
    /// (Normal, Uniform, LogNormal, Weibull: functions of the count) given as a vector, one per
    /// argument of f.
    /// </summary>
    public static object MonteCarlo(object n, object f, object dists, object seed)
    {
        int count = ((DimVal)n).asInt(1);
        Function fn = ((DimVal)f).asFunction(2);
        if (seed != null) Elveno.Statistics.Seed(seed);
        DimVal dv = (DimVal)dists;
        object[] ds = dv.IsFunction != null ? new object[] { dv } : Funcs(dists);
        MatVal[] draws = new MatVal[ds.Length];
        for (int k = 0; k < ds.Length; k++) draws[k] = ((DimVal)((DimVal)ds[k]).asFunction(3).Apply(new object[] { n })).asMatrix(3);
        MatVal r = new MatVal(count);
        for (int i = 0; i < count; i++)
        {
            object[] a = new object[ds.Length];
            for (int k = 0; k < a.Length; k++) a[k] = draws[k].get(i);
            r.set(i, fn.Apply(a));
        }
        return r;
    }

    /// <summary>The p-norm (sum |v_k|^p)^(1/p) of the components v, with the dimension of the first.</summary>
    public static object be(object[] v, object p)
    {
        double e = ((DimVal)p).asReal(2), s = 0;
        foreach (object o in v) s += Math.Pow(Math.Abs(((DimVal)o).asReal(1)), e);
        return new NumVal(Math.Pow(s, 1 / e), 0, DimVal.DimOf(v[0]));
    }

    /// <summary>The angle of (x, y) in (-pi, pi].</summary>
    public static object bf(object x, object y)
    {
        return new NumVal(Math.Atan2(((DimVal)y).asReal(2), ((DimVal)x).asReal(1)));
    }

    /// <summary>IsFunction(v): 1 when v is a function, else 0.</summary>
    public static object bg(object v)
    {
        DimVal d = v as DimVal;
        return new NumVal(v is Function && (d == null || d.IsFunction != null) ? 1 : 0);
    }
}
