// Stand-in for the Knitro nonlinear optimisation library (commercial, not served): the members of
// its C API that 034's solver glue calls, with its reverse-communication protocol. KTR_solve asks the
// caller for the objective and the constraints at a point (returns 1, KTR_RC_EVALFC) until it ends
// with a status code. It minimises for real: an augmented Lagrangian (Powell-Hestenes-Rockafellar)
// over the constraint and variable bounds, inner BFGS steps with backtracking, central-difference
// gradients. Only the parameter ids 034 sets are held; any other id, the library's licence
// handshake among them, is refused, as a stand-in passes no licence check.
using System;
using System.Collections.Generic;

public struct KTR_context { }

public static unsafe class Knitro
{
    const int EvalFC = 1, BadInput = -515, BadParam = -517, Infeasible = -200, NoImprove = -102, Unbounded = -300;
    const double InfBound = 1e20;

    sealed class Problem
    {
        internal readonly Dictionary<int, int> ints = new Dictionary<int, int> { { 1003, 0 }, { 1007, 3 }, { 1008, 2 }, { 1014, 5000 }, { 1015, 0 }, { 1042, 1 } };
        internal readonly Dictionary<int, double> doubles = new Dictionary<int, double> { { 1022, 1e-6 }, { 1023, 1e-6 }, { 1027, 1e-6 }, { 1028, 1e-6 }, { 1030, 1e-8 } };
        internal int n, m, goal, status;
        internal double[] lo, up, x0, point, c, best, mult;
        internal double obj, optError;
        internal bool evalOk;
        internal IEnumerator<double[]> run;
    }

    static readonly Dictionary<int, Problem> s_problems = new Dictionary<int, Problem>();
    static int s_next;

    static Problem Get(KTR_context* kc)
    {
        Problem p;
        lock (s_problems) return s_problems.TryGetValue((int)(nint)kc, out p) ? p : null;
    }

    // The context is a handle, not an address: callers keep it in 32 bits.
    public static KTR_context* KTR_new()
    {
        lock (s_problems) { s_problems[++s_next] = new Problem(); return (KTR_context*)new IntPtr(s_next).ToPointer(); }
    }

    public static int KTR_free(KTR_context** kc)
    {
        if (kc == null || *kc == null) return BadInput;
        lock (s_problems) s_problems.Remove((int)(long)*kc);
        *kc = null;
        return 0;
    }

    public static int KTR_set_int_param(KTR_context* kc, int id, int v)
    {
        Problem p = Get(kc);
        if (p == null || !p.ints.ContainsKey(id)) return BadParam;
        p.ints[id] = v;
        return 0;
    }

    public static int KTR_get_int_param(KTR_context* kc, int id, int* v)
    {
        Problem p = Get(kc);
        if (p == null || !p.ints.ContainsKey(id)) return BadParam;
        *v = p.ints[id];
        return 0;
    }

    public static int KTR_set_double_param(KTR_context* kc, int id, double v)
    {
        Problem p = Get(kc);
        if (p == null || !p.doubles.ContainsKey(id)) return BadParam;
        p.doubles[id] = v;
        return 0;
    }

    public static double KTR_get_abs_opt_error(KTR_context* kc)
    {
        Problem p = Get(kc);
        return p == null ? BadInput : p.optError;
    }

    static double[] Copy(double* a, int n, double dflt)
    {
        double[] r = new double[n];
        for (int i = 0; i < n; i++) r[i] = a == null ? dflt : a[i];
        return r;
    }

    /// <summary>
    /// Variables 0..n-1 then constraints n..n+m-1 share one bounds array; bounds at or beyond
    /// 1e20 in magnitude are infinite. objGoal 1 maximises. Types and the sparsity pattern are not
    /// needed: gradients are differenced over every variable.
    /// </summary>
    public static int KTR_init_problem(KTR_context* kc, int n, int objGoal, int objType, double* xLo, double* xUp, int m, int* cType, double* cLo, double* cUp,
        int nnzJ, int* jacIndexVars, int* jacIndexCons, int nnzH, int* hessRows, int* hessCols, double* xInitial, double* lambdaInitial)
    {
        Problem p = Get(kc);
        if (p == null || n <= 0 || m < 0) return BadInput;
        p.n = n; p.m = m; p.goal = objGoal;
        p.lo = new double[n + m]; p.up = new double[n + m];
        Array.Copy(Copy(xLo, n, -InfBound), p.lo, n); Array.Copy(Copy(cLo, m, -InfBound), 0, p.lo, n, m);
        Array.Copy(Copy(xUp, n, InfBound), p.up, n); Array.Copy(Copy(cUp, m, InfBound), 0, p.up, n, m);
        p.x0 = Copy(xInitial, n, 0.0);
        p.c = new double[m];
        p.run = null;
        return 0;
    }

    public static int KTR_restart(KTR_context* kc, double* xInitial, double* lambdaInitial)
    {
        Problem p = Get(kc);
        if (p == null || p.x0 == null) return BadInput;
        if (xInitial != null) p.x0 = Copy(xInitial, p.n, 0.0);
        p.run = null;
        return 0;
    }

    /// <summary>
    /// Each call that returns 1 leaves in x the point whose objective and constraints the caller
    /// puts in obj and c before calling again, with evalStatus nonzero if it could not evaluate
    /// them. The final call leaves the solution in x, lambda, obj and c and returns the status: 0
    /// optimal, -102 feasible with no further progress, -200 infeasible, -300 unbounded.
    /// </summary>
    public static int KTR_solve(KTR_context* kc, double* x, double* lambda, int evalStatus, double* obj, double* c, double* objGrad, double* jac,
        double* hess, double* hessVector, void* userParams)
    {
        Problem p = Get(kc);
        if (p == null || p.x0 == null) return BadInput;
        if (p.run == null) p.run = Run(p);
        else {
            p.evalOk = evalStatus == 0;
            p.obj = *obj;
            for (int i = 0; i < p.m; i++) p.c[i] = c[i];
        }
        bool more = p.run.MoveNext();
        double[] r = more ? p.run.Current : p.best;
        for (int i = 0; i < p.n; i++) x[i] = r[i];
        if (more) return EvalFC;
        p.run = null;
        *obj = p.obj;
        for (int i = 0; i < p.m; i++) c[i] = p.c[i];
        for (int i = 0; lambda != null && i < p.n + p.m; i++) lambda[i] = p.mult[2 * i + 1] - p.mult[2 * i];
        return p.status;
    }

    // Value of bound row i (variable or constraint) at the point last evaluated.
    static double Row(Problem p, double[] x, int i) { return i < p.n ? x[i] : p.c[i - p.n]; }

    static double Violation(Problem p, double[] x)
    {
        double v = 0.0;
        for (int i = 0; i < p.n + p.m; i++)
            v = Math.Max(v, Math.Max(p.lo[i] > -InfBound ? p.lo[i] - Row(p, x, i) : 0.0, p.up[i] < InfBound ? Row(p, x, i) - p.up[i] : 0.0));
        return v;
    }

    // The augmented Lagrangian at x, from the values the caller returned for x.
    static double Merit(Problem p, double[] x, double rho)
    {
        if (!p.evalOk || double.IsNaN(p.obj)) return double.PositiveInfinity;
        double f = p.goal == 1 ? -p.obj : p.obj;
        for (int i = 0; i < p.n + p.m; i++) {
            double v = Row(p, x, i);
            if (p.lo[i] == p.up[i]) {
                double h = v - p.lo[i];
                f += p.mult[2 * i] * h + 0.5 * rho * h * h;
                continue;
            }
            if (p.lo[i] > -InfBound) f += Phr(p.mult[2 * i], rho, p.lo[i] - v);
            if (p.up[i] < InfBound) f += Phr(p.mult[2 * i + 1], rho, v - p.up[i]);
        }
        return f;
    }

    static double Phr(double mu, double rho, double g) { double t = Math.Max(0.0, mu + rho * g); return (t * t - mu * mu) / (2.0 * rho); }

    static IEnumerator<double[]> Run(Problem p)
    {
        int n = p.n, iters = 0, maxit = p.ints[1014];
        double feastol = Math.Max(p.doubles[1023], p.doubles[1022]), opttol = Math.Max(p.doubles[1028], p.doubles[1027]);
        double rho = 10.0, viol = double.PositiveInfinity;
        double[] x = (double[])p.x0.Clone(), g = new double[n], g2 = new double[n], d = new double[n], xt = new double[n];
        p.mult = new double[2 * (n + p.m)];
        p.status = Infeasible;
        bool converged = false;
        for (int outer = 0; outer < 60 && iters < maxit; outer++) {
            double[,] H = new double[n, n];
            for (int i = 0; i < n; i++) H[i, i] = 1.0;
            yield return x;
            double L = Merit(p, x, rho);
            if (double.IsInfinity(L)) { p.status = Infeasible; break; }
            for (int i = 0; i < n; i++) {
                double h = 1e-6 * Math.Max(1.0, Math.Abs(x[i])), xi = x[i];
                x[i] = xi + h; yield return x; double fp = Merit(p, x, rho);
                x[i] = xi - h; yield return x; double fm = Merit(p, x, rho);
                x[i] = xi; g[i] = (fp - fm) / (2.0 * h);
            }
            converged = false;
            for (; iters < maxit; iters++) {
                double gd = 0.0, gmax = 0.0;
                for (int i = 0; i < n; i++) {
                    d[i] = 0.0;
                    for (int k = 0; k < n; k++) d[i] -= H[i, k] * g[k];
                    gd += g[i] * d[i];
                    gmax = Math.Max(gmax, Math.Abs(g[i]));
                }
                p.optError = gmax;
                if (gmax <= opttol * Math.Max(1.0, Math.Abs(L))) { converged = true; break; }
                if (gd >= 0.0) {
                    for (int i = 0; i < n; i++) { for (int k = 0; k < n; k++) H[i, k] = i == k ? 1.0 : 0.0; d[i] = -g[i]; }
                    gd = -gmax * gmax;
                }
                double t = 1.0, Lt = L;
                bool accepted = false;
                for (int ls = 0; ls < 50 && !accepted; ls++, t *= 0.5) {
                    for (int i = 0; i < n; i++) xt[i] = x[i] + t * d[i];
                    yield return xt;
                    Lt = Merit(p, xt, rho);
                    accepted = Lt <= L + 1e-4 * t * gd;
                }
                if (!accepted) { converged = true; break; }
                if (Lt < -1e30) { p.status = Unbounded; p.best = xt; yield break; }
                double[] s = new double[n];
                for (int i = 0; i < n; i++) { s[i] = xt[i] - x[i]; x[i] = xt[i]; }
                L = Lt;
                for (int i = 0; i < n; i++) {
                    double h = 1e-6 * Math.Max(1.0, Math.Abs(x[i])), xi = x[i];
                    x[i] = xi + h; yield return x; double fp = Merit(p, x, rho);
                    x[i] = xi - h; yield return x; double fm = Merit(p, x, rho);
                    x[i] = xi; g2[i] = (fp - fm) / (2.0 * h);
                }
                double sy = 0.0, yHy = 0.0;
                double[] y = new double[n], Hy = new double[n];
                for (int i = 0; i < n; i++) { y[i] = g2[i] - g[i]; sy += s[i] * y[i]; g[i] = g2[i]; }
                for (int i = 0; i < n; i++) { for (int k = 0; k < n; k++) Hy[i] += H[i, k] * y[k]; yHy += y[i] * Hy[i]; }
                if (sy > 1e-14)
                    for (int i = 0; i < n; i++)
                        for (int k = 0; k < n; k++)
                            H[i, k] += (sy + yHy) * s[i] * s[k] / (sy * sy) - (Hy[i] * s[k] + s[i] * Hy[k]) / sy;
            }
            yield return x;
            double prev = viol;
            viol = Violation(p, x);
            for (int i = 0; i < n + p.m; i++) {
                double v = Row(p, x, i);
                if (p.lo[i] == p.up[i]) { p.mult[2 * i] += rho * (v - p.lo[i]); continue; }
                if (p.lo[i] > -InfBound) p.mult[2 * i] = Math.Max(0.0, p.mult[2 * i] + rho * (p.lo[i] - v));
                if (p.up[i] < InfBound) p.mult[2 * i + 1] = Math.Max(0.0, p.mult[2 * i + 1] + rho * (v - p.up[i]));
            }
            if (viol <= feastol && converged) break;
            if (viol > 0.25 * prev) rho = Math.Min(rho * 10.0, 1e12);
        }
        p.best = x;
        if (viol <= feastol) p.status = converged ? 0 : NoImprove;
    }
}
