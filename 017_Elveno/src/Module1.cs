/*
 * Computes the densities, cumulative probabilities, inverses and random draws of a set of
 * distributions, and the variances, element gathering, covariance, histogram binning and Burg
 * coefficients that the Elveno statistics functions build on. Each distribution kernel takes a
 * double array whose first slot is the point, count or probability and whose later slots are
 * parameters; it checks each parameter and raises at that parameter's 1-based argument position.
 * Map turns a kernel into an elementwise function over scalars and equal-sized real matrices, and
 * the short entry points each hand one kernel to Map. Draw feeds the same inverse kernels uniform
 * numbers from one shared generator, which Reseed replaces.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using Mcd;
using Mpl.Run;

/// <summary>
/// Which variance var_imp computes: POP divides by the count (var), LIT by the count less one (Var).
/// </summary>
internal enum SP { POP, LIT }

/// <summary>
/// The kernels behind Elveno.Statistics that no file held: densities (D), cumulative
/// distributions (P), inverses (Q) and draws of the 17 distributions, elementwise over scalar and
/// vector arguments; the variances; the random number generator. Argument 1 of a D or P function
/// is the point x (or count k), of a Q function the probability p; the distribution's parameters
/// follow. Continuous special functions come from MathNet.Numerics.
/// </summary>
internal partial class Module1
{
    // ---- argument checks; each raises at the 1-based argument position ----

    static double Pos(double v, uint arg) { if (!(v > 0)) AppException.Raise("must be positive", arg); return v; }

    /// <summary>
    /// The negated test also rejects NaN, because every comparison with NaN is false; 0 and 1
    /// themselves pass.
    /// </summary>
    static double Prob(double p, uint arg) { if (!(p >= 0 && p <= 1)) AppException.Raise("must be between 0 and 1", arg); return p; }

    /// <summary>
    /// Returns a whole, non-negative value unchanged: 3 passes, 2.5 raises the integer message and
    /// -1 the non-negative one. The integer test runs first, so -1.5 and NaN report that they are
    /// not integers.
    /// </summary>
    static double Whole(double v, uint arg)
    {
        if (v != Math.Floor(v)) AppException.Raise("must be an integer", arg);
        if (v < 0) AppException.Raise("must be non-negative", arg);
        return v;
    }

    /// <summary>
    /// Returns hi only when it exceeds lo; equal limits raise, which keeps the b - a divisors in
    /// the uniform kernels non-zero.
    /// </summary>
    static double Above(double hi, double lo, uint arg) { if (!(hi > lo)) AppException.Raise("must be greater than the lower limit", arg); return hi; }

    /// <summary>
    /// Applies f elementwise: each argument is a real dimensionless scalar or matrix; scalars stand
    /// for every element, and the matrices must share one size, which the result takes.
    /// </summary>
    internal static object Map(Func<double[], double> f, params object[] args)
    {
        // shape records the first matrix argument and later matrices are compared with it; it
        // stays null when every argument is a scalar.
        MatVal shape = null;
        for (int i = 0; i < args.Length; i++) {
            uint arg = (uint)(i + 1);
            DimVal v = args[i] as DimVal;
            MatVal m = v as MatVal;
            if (!(v is NumVal) && m == null) AppException.Raise("must be a scalar or a vector", arg);
            // Every argument must be dimensionless, so kernels only ever see plain numbers.
            Dim.Id(v.m_dim, arg);
            // For a scalar, asReal serves only as a check and its value is discarded; the value is
            // read again later through Data.rp.
            if (m == null) { v.asReal(arg); continue; }
            m.assertRealMatrix(arg);
            if (shape == null) shape = m;
            else if (m.Rows != shape.Rows || m.Cols != shape.Cols) AppException.Raise("must be the same size", arg);
        }
        // x is reused for every element: slot i holds argument i's value, which the kernel reads
        // as a[i].
        double[] x = new double[args.Length];
        // With no matrix argument the result is one scalar; for example, Map(norm_p, 0, 0, 1)
        // gives 0.5.
        if (shape == null) {
            for (int i = 0; i < x.Length; i++) x[i] = ((NumVal)args[i]).Data.rp;
            return new NumVal(f(x));
        }
        // The result takes the shared matrix size and is filled column by column.
        MatVal r = new MatVal(shape.Rows, shape.Cols);
        for (int c = 0; c < shape.Cols; c++)
            for (int row = 0; row < shape.Rows; row++) {
                for (int i = 0; i < x.Length; i++) {
                    MatVal m = args[i] as MatVal;
                    // A scalar argument supplies the same value to every element.
                    x[i] = m != null ? m.get_real(row, c) : ((NumVal)args[i]).Data.rp;
                }
                // The kernel runs once per element, so its checks raise at the first element whose
                // values fail them.
                r.set_real(row, c, f(x));
            }
        return r;
    }

    /// <summary>
    /// The least k in 0..top whose cumulative probability reaches p (top when p is 1).
    /// </summary>
    static double Search(double p, double top, Func<double, double> cdf)
    {
        // A p of 1 or more returns top at once, so geom, nbinom and pois, whose top is infinite,
        // never walk toward infinity.
        if (p >= 1) return top;
        // Walks k up from 0 one step at a time until cdf(k) comes within a relative 1e-12 of p.
        // For binomial n=2, p=0.5 and target 0.75: cdf(0)=0.25, then cdf(1)=0.75 stops the loop at
        // k=1.
        double k = 0;
        while (k < top && cdf(k) < p * (1 - 1e-12)) k++;
        // The loop also stops at k == top, so the result never exceeds top.
        return k;
    }

    // ---- kernels: a[0] is x, k or p, the parameters follow ----

    internal static double beta_d(double[] a) { return Beta.PDF(Pos(a[1], 2), Pos(a[2], 3), a[0]); }
    /// <summary>
    /// x is clamped to [0, 1] before the CDF, so points below 0 give 0 and points above 1 give 1.
    /// </summary>
    internal static double beta_p(double[] a) { return Beta.CDF(Pos(a[1], 2), Pos(a[2], 3), Math.Min(Math.Max(a[0], 0), 1)); }
    internal static double beta_q(double[] a) { return Beta.InvCDF(Pos(a[1], 2), Pos(a[2], 3), Prob(a[0], 1)); }

    /// <summary>
    /// A non-integer k, or a k outside 0..n, has probability 0; the int casts run only after that
    /// test.
    /// </summary>
    internal static double binom_d(double[] a)
    {
        double k = a[0], n = Whole(a[1], 2), p = Prob(a[2], 3);
        return k != Math.Floor(k) || k < 0 || k > n ? 0 : Binomial.PMF(p, (int)n, (int)k);
    }
    /// <summary>
    /// Below 0 the result is 0 and from n up it is 1; in between, x is floored, so x=1.7 with n=3
    /// gives P(K &lt;= 1).
    /// </summary>
    internal static double binom_p(double[] a)
    {
        double n = Whole(a[1], 2), p = Prob(a[2], 3);
        return a[0] < 0 ? 0 : a[0] >= n ? 1 : Binomial.CDF(p, (int)n, Math.Floor(a[0]));
    }
    /// <summary>
    /// Searches counts 0..n under the binomial cdf. n is checked here, while p's range is checked
    /// inside each cdf call.
    /// </summary>
    internal static double binom_q(double[] a) { double n = Whole(a[1], 2); return Search(Prob(a[0], 1), n, k => binom_p(new[] { k, n, a[2] })); }

    /// <summary>
    /// The location a[1] is unchecked; only the scale must be positive.
    /// </summary>
    internal static double cauchy_d(double[] a) { return Cauchy.PDF(a[1], Pos(a[2], 3), a[0]); }
    internal static double cauchy_p(double[] a) { return Cauchy.CDF(a[1], Pos(a[2], 3), a[0]); }
    internal static double cauchy_q(double[] a) { return Cauchy.InvCDF(a[1], Pos(a[2], 3), Prob(a[0], 1)); }

    /// <summary>
    /// d is checked before the x test, so a bad d raises even where the density would be 0.
    /// </summary>
    internal static double chisq_d(double[] a) { double d = Pos(a[1], 2); return a[0] < 0 ? 0 : ChiSquared.PDF(d, a[0]); }
    /// <summary>
    /// A point of 0 or below returns 0 without calling the library.
    /// </summary>
    internal static double chisq_p(double[] a) { double d = Pos(a[1], 2); return a[0] <= 0 ? 0 : ChiSquared.CDF(d, a[0]); }
    internal static double chisq_q(double[] a) { return ChiSquared.InvCDF(Pos(a[1], 2), Prob(a[0], 1)); }

    /// <summary>
    /// a[1] is the rate and must be positive.
    /// </summary>
    internal static double exp_d(double[] a) { return Exponential.PDF(Pos(a[1], 2), a[0]); }
    internal static double exp_p(double[] a) { return Exponential.CDF(Pos(a[1], 2), a[0]); }
    internal static double exp_q(double[] a) { return Exponential.InvCDF(Pos(a[1], 2), Prob(a[0], 1)); }

    /// <summary>
    /// Both degrees of freedom are checked before the point, as in the other kernels.
    /// </summary>
    internal static double f_d(double[] a) { double d1 = Pos(a[1], 2), d2 = Pos(a[2], 3); return a[0] < 0 ? 0 : FisherSnedecor.PDF(d1, d2, a[0]); }
    internal static double f_p(double[] a) { double d1 = Pos(a[1], 2), d2 = Pos(a[2], 3); return a[0] <= 0 ? 0 : FisherSnedecor.CDF(d1, d2, a[0]); }
    internal static double f_q(double[] a) { return FisherSnedecor.InvCDF(Pos(a[1], 2), Pos(a[2], 3), Prob(a[0], 1)); }

    // The gamma distribution of shape s and scale 1.
    internal static double gamma_d(double[] a) { double s = Pos(a[1], 2); return a[0] < 0 ? 0 : Gamma.PDF(s, 1, a[0]); }
    /// <summary>
    /// The scale is fixed at 1; only the shape a[1] is an argument.
    /// </summary>
    internal static double gamma_p(double[] a) { double s = Pos(a[1], 2); return a[0] <= 0 ? 0 : Gamma.CDF(s, 1, a[0]); }
    internal static double gamma_q(double[] a) { return Gamma.InvCDF(Pos(a[1], 2), 1, Prob(a[0], 1)); }

    // The number of failures before the first success, each trial succeeding with probability p.
    internal static double geom_d(double[] a)
    {
        // p passes Pos and then Prob, so it must lie in (0, 1]. The density is p(1-p)^k: p=0.5 and
        // k=2 give 0.125.
        double k = a[0], p = Prob(Pos(a[1], 2), 2);
        return k != Math.Floor(k) || k < 0 ? 0 : p * Math.Pow(1 - p, k);
    }
    /// <summary>
    /// P(K &lt;= floor(x)) = 1 - (1-p)^(floor(x)+1); for p=0.5 and x=1.9 that is 1 - 0.25 = 0.75.
    /// </summary>
    internal static double geom_p(double[] a) { double p = Prob(Pos(a[1], 2), 2); return a[0] < 0 ? 0 : 1 - Math.Pow(1 - p, Math.Floor(a[0]) + 1); }
    /// <summary>
    /// With no upper count, a p of 1 returns positive infinity through Search's first test.
    /// </summary>
    internal static double geom_q(double[] a) { return Search(Prob(a[0], 1), double.PositiveInfinity, k => geom_p(new[] { k, a[1] })); }

    // m successes in n draws without replacement from a successes and b failures.
    static int[] HyperArgs(double[] a)
    {
        // a[1] and a[2] are the success and failure counts and a[3] the draws; all must be whole
        // and non-negative, and the draws may not exceed successes plus failures.
        double s = Whole(a[1], 2), f = Whole(a[2], 3), n = Whole(a[3], 4);
        if (n > s + f) AppException.Raise("must be at most the population size", 4);
        // Returns population size, successes and draws, the order in which hypergeom_d passes them
        // to Hypergeometric.PMF.
        return new[] { (int)(s + f), (int)s, (int)n };
    }
    internal static double hypergeom_d(double[] a)
    {
        int[] h = HyperArgs(a);
        double m = a[0];
        // Outside max(0, draws - failures)..min(successes, draws) the probability is 0. With 5
        // successes, 3 failures and 6 draws, h is {8, 5, 6} and the range is 3..5.
        return m != Math.Floor(m) || m < Math.Max(0, h[2] - (h[0] - h[1])) || m > Math.Min(h[1], h[2]) ? 0 : Hypergeometric.PMF(h[0], h[1], h[2], (int)m);
    }
    internal static double hypergeom_p(double[] a)
    {
        int[] h = HyperArgs(a);
        double sum = 0;
        // Sums point probabilities from 0 up to the floored point, capped at the largest possible
        // count. Terms below the least possible count add 0, and each call repeats the argument
        // checks.
        for (int m = 0; m <= Math.Min(Math.Floor(a[0]), Math.Min(h[1], h[2])); m++) sum += hypergeom_d(new double[] { m, a[1], a[2], a[3] });
        // Capping at 1 keeps accumulated rounding from returning a probability above 1.
        return Math.Min(sum, 1);
    }
    internal static double hypergeom_q(double[] a)
    {
        int[] h = HyperArgs(a);
        // The search stops at min(successes, draws), the largest count with non-zero probability.
        return Search(Prob(a[0], 1), Math.Min(h[1], h[2]), m => hypergeom_p(new[] { m, a[1], a[2], a[3] }));
    }

    /// <summary>
    /// The log-mean a[1] is unchecked. Points of 0 or below have density 0.
    /// </summary>
    internal static double lnorm_d(double[] a) { double s = Pos(a[2], 3); return a[0] <= 0 ? 0 : LogNormal.PDF(a[1], s, a[0]); }
    internal static double lnorm_p(double[] a) { double s = Pos(a[2], 3); return a[0] <= 0 ? 0 : LogNormal.CDF(a[1], s, a[0]); }
    internal static double lnorm_q(double[] a) { return LogNormal.InvCDF(a[1], Pos(a[2], 3), Prob(a[0], 1)); }

    /// <summary>
    /// The exponent uses |x - l|, which gives the same value because the density is symmetric, and
    /// it is never positive. At x = l, e=1 and the density is 1/(4s).
    /// </summary>
    internal static double logis_d(double[] a) { double s = Pos(a[2], 3), e = Math.Exp(-Math.Abs(a[0] - a[1]) / s); return e / (s * (1 + e) * (1 + e)); }
    internal static double logis_p(double[] a) { return 1 / (1 + Math.Exp(-(a[0] - a[1]) / Pos(a[2], 3))); }
    /// <summary>
    /// p=0 gives log 0, negative infinity, and p=1 divides by zero, positive infinity, under double
    /// arithmetic.
    /// </summary>
    internal static double logis_q(double[] a) { double p = Prob(a[0], 1); return a[1] + Pos(a[2], 3) * Math.Log(p / (1 - p)); }

    // The number of failures before the n-th success, each trial succeeding with probability p.
    internal static double nbinom_d(double[] a)
    {
        // n need only be positive, not whole; p must lie in (0, 1].
        double k = a[0], n = Pos(a[1], 2), p = Prob(Pos(a[2], 3), 3);
        return k != Math.Floor(k) || k < 0 ? 0 : NegativeBinomial.PMF(n, p, (int)k);
    }
    internal static double nbinom_p(double[] a) { double n = Pos(a[1], 2), p = Prob(Pos(a[2], 3), 3); return a[0] < 0 ? 0 : NegativeBinomial.CDF(n, p, Math.Floor(a[0])); }
    internal static double nbinom_q(double[] a) { return Search(Prob(a[0], 1), double.PositiveInfinity, k => nbinom_p(new[] { k, a[1], a[2] })); }

    /// <summary>
    /// The mean a[1] is unchecked; the standard deviation must be positive.
    /// </summary>
    internal static double norm_d(double[] a) { return Normal.PDF(a[1], Pos(a[2], 3), a[0]); }
    internal static double norm_p(double[] a) { return Normal.CDF(a[1], Pos(a[2], 3), a[0]); }
    internal static double norm_q(double[] a) { return Normal.InvCDF(a[1], Pos(a[2], 3), Prob(a[0], 1)); }

    /// <summary>
    /// Non-integer or negative counts have probability 0; the rate must be positive.
    /// </summary>
    internal static double pois_d(double[] a) { double k = a[0], l = Pos(a[1], 2); return k != Math.Floor(k) || k < 0 ? 0 : Poisson.PMF(l, (int)k); }
    internal static double pois_p(double[] a) { double l = Pos(a[1], 2); return a[0] < 0 ? 0 : Poisson.CDF(l, Math.Floor(a[0])); }
    internal static double pois_q(double[] a) { return Search(Prob(a[0], 1), double.PositiveInfinity, k => pois_p(new[] { k, a[1] })); }

    /// <summary>
    /// Location 0 and scale 1 are fixed; only the degrees of freedom a[1] are an argument.
    /// </summary>
    internal static double t_d(double[] a) { return StudentT.PDF(0, 1, Pos(a[1], 2), a[0]); }
    internal static double t_p(double[] a) { return StudentT.CDF(0, 1, Pos(a[1], 2), a[0]); }
    internal static double t_q(double[] a) { return StudentT.InvCDF(0, 1, Pos(a[1], 2), Prob(a[0], 1)); }

    /// <summary>
    /// The density is 1/(b - a) on [a, b], ends included, and 0 outside; Above guarantees b - a
    /// &gt; 0.
    /// </summary>
    internal static double unif_d(double[] a) { double b = Above(a[2], a[1], 3); return a[0] < a[1] || a[0] > b ? 0 : 1 / (b - a[1]); }
    /// <summary>
    /// The linear ratio is clamped to [0, 1], so points beyond either limit give 0 or 1.
    /// </summary>
    internal static double unif_p(double[] a) { double b = Above(a[2], a[1], 3); return Math.Min(Math.Max((a[0] - a[1]) / (b - a[1]), 0), 1); }
    internal static double unif_q(double[] a) { double b = Above(a[2], a[1], 3); return a[1] + Prob(a[0], 1) * (b - a[1]); }

    // The Weibull distribution of shape s and scale 1.
    internal static double weibull_d(double[] a) { double s = Pos(a[1], 2); return a[0] < 0 ? 0 : Weibull.PDF(s, 1, a[0]); }
    internal static double weibull_p(double[] a) { double s = Pos(a[1], 2); return a[0] <= 0 ? 0 : Weibull.CDF(s, 1, a[0]); }
    /// <summary>
    /// Inverts 1 - exp(-x^s) as x = (-ln(1-p))^(1/s); p=1 gives positive infinity, and p=0 gives 0.
    /// </summary>
    internal static double weibull_q(double[] a) { return Math.Pow(-Math.Log(1 - Prob(a[0], 1)), 1 / Pos(a[1], 2)); }

    // n! / (n - k)! and n! / (k! (n - k)!) for whole n and k with k at most n.
    internal static double permut_k(double[] a)
    {
        // Multiplies n-k+1 through n: n=5, k=2 gives 4*5 = 20, and k=0 leaves the empty product 1.
        double n = Whole(a[0], 1), k = Whole(a[1], 2);
        if (k > n) AppException.Raise("must be at most argument 1", 2);
        double r = 1;
        // The loop ends once the product overflows to infinity, so a very large n returns infinity
        // without finishing the loop.
        for (double i = n - k + 1; i <= n && !double.IsInfinity(r); i++) r *= i;
        return r;
    }
    /// <summary>
    /// permut_k is called only for its checks of whole n and k with k at most n; its product is
    /// discarded. The binomial coefficient is rounded to the nearest whole number, so n=5, k=2
    /// gives 10.
    /// </summary>
    internal static double combin_k(double[] a) { permut_k(a); return Math.Round(SpecialFunctions.Binomial((int)a[0], (int)a[1])); }

    // ---- the three-argument and four-argument entry points ----

    internal static object iw(object a, object b, object c) { return Map(beta_d, a, b, c); }
    /// <summary>
    /// Like the one above, each entry point passes its arguments unchanged to Map with one kernel.
    /// The group runs densities, then cumulative probabilities, then inverses, each in the same
    /// distribution order.
    /// </summary>
    internal static object ix(object a, object b, object c) { return Map(binom_d, a, b, c); }
    internal static object iy(object a, object b, object c) { return Map(cauchy_d, a, b, c); }
    internal static object iz(object a, object b, object c) { return Map(f_d, a, b, c); }
    /// <summary>
    /// The hypergeometric kernels take four arguments: point, successes, failures and draws.
    /// </summary>
    internal static object ja(object a, object b, object c, object d) { return Map(hypergeom_d, a, b, c, d); }
    internal static object jb(object a, object b, object c) { return Map(lnorm_d, a, b, c); }
    internal static object jc(object a, object b, object c) { return Map(logis_d, a, b, c); }
    internal static object jd(object a, object b, object c) { return Map(nbinom_d, a, b, c); }
    internal static object je(object a, object b, object c) { return Map(norm_d, a, b, c); }
    internal static object jf(object a, object b, object c) { return Map(unif_d, a, b, c); }
    /// <summary>
    /// From here, cumulative probabilities.
    /// </summary>
    internal static object jg(object a, object b, object c) { return Map(beta_p, a, b, c); }
    internal static object jh(object a, object b, object c) { return Map(binom_p, a, b, c); }
    internal static object ji(object a, object b, object c) { return Map(cauchy_p, a, b, c); }
    internal static object jj(object a, object b, object c) { return Map(f_p, a, b, c); }
    internal static object jk(object a, object b, object c, object d) { return Map(hypergeom_p, a, b, c, d); }
    internal static object jl(object a, object b, object c) { return Map(lnorm_p, a, b, c); }
    internal static object jm(object a, object b, object c) { return Map(logis_p, a, b, c); }
    internal static object jn(object a, object b, object c) { return Map(nbinom_p, a, b, c); }
    internal static object jo(object a, object b, object c) { return Map(norm_p, a, b, c); }
    internal static object jp(object a, object b, object c) { return Map(unif_p, a, b, c); }
    /// <summary>
    /// From here, inverses; each takes the probability first.
    /// </summary>
    internal static object jq(object a, object b, object c) { return Map(beta_q, a, b, c); }
    internal static object jr(object a, object b, object c) { return Map(binom_q, a, b, c); }
    internal static object js(object a, object b, object c) { return Map(cauchy_q, a, b, c); }
    internal static object jt(object a, object b, object c) { return Map(f_q, a, b, c); }
    internal static object ju(object a, object b, object c, object d) { return Map(hypergeom_q, a, b, c, d); }
    internal static object jv(object a, object b, object c) { return Map(lnorm_q, a, b, c); }
    internal static object jw(object a, object b, object c) { return Map(logis_q, a, b, c); }
    internal static object jx(object a, object b, object c) { return Map(nbinom_q, a, b, c); }
    internal static object jy(object a, object b, object c) { return Map(norm_q, a, b, c); }
    internal static object jz(object a, object b, object c) { return Map(unif_q, a, b, c); }

    // ---- the two-argument entry points, by scalar (Num) and vector (Mat) arguments ----

    internal static object qh(NumVal a, NumVal b) { return Map(chisq_d, a, b); }
    /// <summary>
    /// For each two-argument kernel, four overloads cover a scalar or a matrix in each position;
    /// Map treats all four alike.
    /// </summary>
    internal static object kb(NumVal a, MatVal b) { return Map(chisq_d, a, b); }
    internal static object ka(MatVal a, NumVal b) { return Map(chisq_d, a, b); }
    internal static object qk(MatVal a, MatVal b) { return Map(chisq_d, a, b); }
    internal static object ql(NumVal a, NumVal b) { return Map(exp_d, a, b); }
    internal static object kd(NumVal a, MatVal b) { return Map(exp_d, a, b); }
    internal static object kc(MatVal a, NumVal b) { return Map(exp_d, a, b); }
    internal static object qo(MatVal a, MatVal b) { return Map(exp_d, a, b); }
    internal static object qp(NumVal a, NumVal b) { return Map(gamma_d, a, b); }
    internal static object kf(NumVal a, MatVal b) { return Map(gamma_d, a, b); }
    internal static object ke(MatVal a, NumVal b) { return Map(gamma_d, a, b); }
    internal static object qs(MatVal a, MatVal b) { return Map(gamma_d, a, b); }
    internal static object qt(NumVal a, NumVal b) { return Map(geom_d, a, b); }
    internal static object kh(NumVal a, MatVal b) { return Map(geom_d, a, b); }
    internal static object kg(MatVal a, NumVal b) { return Map(geom_d, a, b); }
    internal static object qw(MatVal a, MatVal b) { return Map(geom_d, a, b); }
    internal static object qx(NumVal a, NumVal b) { return Map(pois_d, a, b); }
    internal static object kj(NumVal a, MatVal b) { return Map(pois_d, a, b); }
    internal static object ki(MatVal a, NumVal b) { return Map(pois_d, a, b); }
    internal static object ra(MatVal a, MatVal b) { return Map(pois_d, a, b); }
    internal static object rb(NumVal a, NumVal b) { return Map(t_d, a, b); }
    internal static object kl(NumVal a, MatVal b) { return Map(t_d, a, b); }
    internal static object kk(MatVal a, NumVal b) { return Map(t_d, a, b); }
    internal static object re(MatVal a, MatVal b) { return Map(t_d, a, b); }
    internal static object rf(NumVal a, NumVal b) { return Map(weibull_d, a, b); }
    internal static object kn(NumVal a, MatVal b) { return Map(weibull_d, a, b); }
    internal static object km(MatVal a, NumVal b) { return Map(weibull_d, a, b); }
    internal static object ri(MatVal a, MatVal b) { return Map(weibull_d, a, b); }
    /// <summary>
    /// From here, cumulative probabilities of the two-argument distributions.
    /// </summary>
    internal static object rj(NumVal a, NumVal b) { return Map(chisq_p, a, b); }
    internal static object kp(NumVal a, MatVal b) { return Map(chisq_p, a, b); }
    internal static object ko(MatVal a, NumVal b) { return Map(chisq_p, a, b); }
    internal static object rm(MatVal a, MatVal b) { return Map(chisq_p, a, b); }
    internal static object rn(NumVal a, NumVal b) { return Map(exp_p, a, b); }
    internal static object kr(NumVal a, MatVal b) { return Map(exp_p, a, b); }
    internal static object kq(MatVal a, NumVal b) { return Map(exp_p, a, b); }
    internal static object rr(MatVal a, MatVal b) { return Map(exp_p, a, b); }
    internal static object rs(NumVal a, NumVal b) { return Map(gamma_p, a, b); }
    internal static object kt(NumVal a, MatVal b) { return Map(gamma_p, a, b); }
    internal static object ks(MatVal a, NumVal b) { return Map(gamma_p, a, b); }
    internal static object rw(MatVal a, MatVal b) { return Map(gamma_p, a, b); }
    internal static object rx(NumVal a, NumVal b) { return Map(geom_p, a, b); }
    internal static object kv(NumVal a, MatVal b) { return Map(geom_p, a, b); }
    internal static object ku(MatVal a, NumVal b) { return Map(geom_p, a, b); }
    internal static object sa(MatVal a, MatVal b) { return Map(geom_p, a, b); }
    internal static object sb(NumVal a, NumVal b) { return Map(pois_p, a, b); }
    internal static object kx(NumVal a, MatVal b) { return Map(pois_p, a, b); }
    internal static object kw(MatVal a, NumVal b) { return Map(pois_p, a, b); }
    internal static object se(MatVal a, MatVal b) { return Map(pois_p, a, b); }
    internal static object sf(NumVal a, NumVal b) { return Map(t_p, a, b); }
    internal static object kz(NumVal a, MatVal b) { return Map(t_p, a, b); }
    internal static object ky(MatVal a, NumVal b) { return Map(t_p, a, b); }
    internal static object si(MatVal a, MatVal b) { return Map(t_p, a, b); }
    internal static object sj(NumVal a, NumVal b) { return Map(weibull_p, a, b); }
    internal static object lb(NumVal a, MatVal b) { return Map(weibull_p, a, b); }
    internal static object la(MatVal a, NumVal b) { return Map(weibull_p, a, b); }
    internal static object sm(MatVal a, MatVal b) { return Map(weibull_p, a, b); }
    /// <summary>
    /// From here, inverses of the two-argument distributions.
    /// </summary>
    internal static object sn(NumVal a, NumVal b) { return Map(chisq_q, a, b); }
    internal static object ld(NumVal a, MatVal b) { return Map(chisq_q, a, b); }
    internal static object lc(MatVal a, NumVal b) { return Map(chisq_q, a, b); }
    internal static object sq(MatVal a, MatVal b) { return Map(chisq_q, a, b); }
    internal static object sr(NumVal a, NumVal b) { return Map(exp_q, a, b); }
    internal static object lf(NumVal a, MatVal b) { return Map(exp_q, a, b); }
    internal static object le(MatVal a, NumVal b) { return Map(exp_q, a, b); }
    internal static object su(MatVal a, MatVal b) { return Map(exp_q, a, b); }
    internal static object sv(NumVal a, NumVal b) { return Map(gamma_q, a, b); }
    internal static object lh(NumVal a, MatVal b) { return Map(gamma_q, a, b); }
    internal static object lg(MatVal a, NumVal b) { return Map(gamma_q, a, b); }
    internal static object sy(MatVal a, MatVal b) { return Map(gamma_q, a, b); }
    internal static object sz(NumVal a, NumVal b) { return Map(geom_q, a, b); }
    internal static object lj(NumVal a, MatVal b) { return Map(geom_q, a, b); }
    internal static object li(MatVal a, NumVal b) { return Map(geom_q, a, b); }
    internal static object tc(MatVal a, MatVal b) { return Map(geom_q, a, b); }
    internal static object td(NumVal a, NumVal b) { return Map(pois_q, a, b); }
    internal static object ll(NumVal a, MatVal b) { return Map(pois_q, a, b); }
    internal static object lk(MatVal a, NumVal b) { return Map(pois_q, a, b); }
    internal static object tg(MatVal a, MatVal b) { return Map(pois_q, a, b); }
    internal static object th(NumVal a, NumVal b) { return Map(t_q, a, b); }
    internal static object ln(NumVal a, MatVal b) { return Map(t_q, a, b); }
    internal static object lm(MatVal a, NumVal b) { return Map(t_q, a, b); }
    internal static object tk(MatVal a, MatVal b) { return Map(t_q, a, b); }
    internal static object tl(NumVal a, NumVal b) { return Map(weibull_q, a, b); }
    internal static object lp(NumVal a, MatVal b) { return Map(weibull_q, a, b); }
    internal static object lo(MatVal a, NumVal b) { return Map(weibull_q, a, b); }
    internal static object to(MatVal a, MatVal b) { return Map(weibull_q, a, b); }

    // ---- random numbers ----

    static Random generator = new Random();

    /// <summary>
    /// Replacing the generator makes later draws repeat for the same seed. Both rnd and Draw read
    /// generator, so Reseed affects both.
    /// </summary>
    internal static void Reseed(int seed) { generator = new Random(seed); }

    // rnd(x): a uniform random number in [0, x), of x's unit; elementwise over a matrix.
    internal static object tp(NumVal x) { return new NumVal(x.asReal(1) * generator.NextDouble(), 0, x.m_dim); }
    /// <summary>
    /// Each element is scaled by its own NextDouble, taken in column-major order, so one seed
    /// reproduces the same matrix.
    /// </summary>
    internal static object lq(MatVal x)
    {
        x.assertRealMatrix(1);
        // The result keeps x's unit, as the scalar form does.
        MatVal r = new MatVal(x.Rows, x.Cols).dv(x.m_dim);
        for (int c = 0; c < x.Cols; c++)
            for (int row = 0; row < x.Rows; row++) r.set_real(row, c, x.get_real(row, c) * generator.NextDouble());
        return r;
    }

    // A dimensionless integer scalar.
    internal static int Int(object v, uint arg)
    {
        NumVal n = v as NumVal;
        if ((object)n == null) AppException.Raise("must be a scalar", arg);
        // The value must be dimensionless before asInt converts it, with errors reported at arg.
        Dim.Id(n.m_dim, arg);
        return n.asInt(arg);
    }

    /// <summary>
    /// A vector of m draws of a distribution, each its inverse q at a uniform random probability;
    /// the parameters are scalars, checked once before drawing.
    /// </summary>
    internal static object Draw(object m, Func<double[], double> q, params object[] ps)
    {
        // m must be a dimensionless whole scalar; zero or negative counts raise at argument 1.
        int n = Int(m, 1);
        if (n < 1) AppException.Raise("must be positive", 1);
        double[] a = new double[ps.Length + 1];
        // Parameters fill a[1..], each a dimensionless real scalar reported at position i+2,
        // because m is argument 1.
        for (int i = 0; i < ps.Length; i++) {
            NumVal v = ps[i] as NumVal;
            if ((object)v == null) AppException.Raise("must be a scalar", (uint)(i + 2));
            Dim.Id(v.m_dim, (uint)(i + 2));
            a[i + 1] = v.asReal((uint)(i + 2));
        }
        // Calling q once at p = 0.5 runs the kernel's parameter checks before any draw; the result
        // is discarded.
        a[0] = 0.5;
        q(a);
        double[] r = new double[n];
        // Each draw sets only a[0]. NextDouble lies in [0, 1), so the probability check always
        // passes.
        for (int i = 0; i < n; i++) { a[0] = generator.NextDouble(); r[i] = q(a); }
        return new MatVal(r);
    }

    // ---- descriptive statistics ----

    /// <summary>
    /// The numbers of the arguments, scalars and the elements of matrices, which share one unit
    /// (dim); fewer than min raise "not enough sample points".
    /// </summary>
    internal static List<num_val> Elements(object[] a, int min, out Dim dim)
    {
        List<num_val> r = new List<num_val>();
        // dim starts null and goes through Dim.Eq with each argument's unit at that argument's
        // position, holding all arguments to one unit.
        dim = null;
        for (int i = 0; i < a.Length; i++) {
            uint arg = (uint)(i + 1);
            MatVal m = a[i] as MatVal;
            NumVal v = a[i] as NumVal;
            if (m == null && (object)v == null) AppException.Raise("must be a scalar or a matrix", arg);
            // A matrix whose elements are pointers (HasPtrs) is refused as nested.
            if (m != null && m.HasPtrs) AppException.Raise("may not be nested", arg);
            dim = Dim.Eq(dim, ((DimVal)a[i]).m_dim, arg);
            // A scalar adds its num_val; a matrix adds each element column by column, imaginary
            // part included.
            if (m == null) r.Add(v.Data);
            else for (int c = 0; c < m.Cols; c++)
                    for (int row = 0; row < m.Rows; row++) r.Add(new num_val(m.get_real(row, c), m.get_imag(row, c)));
        }
        // A shortfall is reported at argument 1, whichever argument was short; with min 1, a call
        // with no arguments raises here.
        if (r.Count < min) AppException.Raise("not enough sample points", 1);
        return r;
    }

    // The mean squared distance from the mean, over the count (POP) or the count less one (LIT).
    internal static object var_imp(object[] a, SP kind)
    {
        Dim dim;
        // LIT needs two points because it divides by the count less one.
        List<num_val> x = Elements(a, kind == SP.LIT ? 2 : 1, out dim);
        double re = 0, im = 0, sum = 0;
        // The mean is taken over real and imaginary parts, and the distance is the squared
        // modulus. For 1 and 3 the mean is 2 and the sum is 2, so POP gives 1 and LIT gives 2.
        foreach (num_val v in x) { re += v.rp; im += v.ip; }
        re /= x.Count; im /= x.Count;
        foreach (num_val v in x) sum += (v.rp - re) * (v.rp - re) + (v.ip - im) * (v.ip - im);
        // The result is real, and its unit is the data's unit squared.
        return new NumVal(sum / (kind == SP.LIT ? x.Count - 1 : x.Count), 0, Dim.Mult(dim, dim));
    }

    /// <summary>
    /// The real elements of a scalar or matrix, column by column, with its unit.
    /// </summary>
    internal static double[] Reals(object v, uint arg, out Dim dim)
    {
        MatVal m = v as MatVal;
        if (m == null && !(v is NumVal)) AppException.Raise("must be a scalar or a vector", arg);
        // The unit is passed back as it is; callers decide whether to check it.
        dim = ((DimVal)v).m_dim;
        // A scalar becomes a one-element array.
        if (m == null) return new[] { ((NumVal)v).asReal(arg) };
        m.assertRealMatrix(arg);
        double[] r = new double[m.Rows * m.Cols];
        for (int c = 0; c < m.Cols; c++)
            for (int row = 0; row < m.Rows; row++) r[c * m.Rows + row] = m.get_real(row, c);
        return r;
    }

    // The mean of the products of the deviations of x and y from their means.
    internal static double Covariance(double[] x, double[] y)
    {
        // Divides by the count, not the count less one. For x=1,2,3 and y=2,4,6 the means are 2
        // and 4, the products sum to 2+0+2=4, and the result is 4/3.
        double mx = 0, my = 0, s = 0;
        for (int i = 0; i < x.Length; i++) { mx += x[i]; my += y[i]; }
        mx /= x.Length; my /= y.Length;
        for (int i = 0; i < x.Length; i++) s += (x[i] - mx) * (y[i] - my);
        return s / x.Length;
    }

    /// <summary>
    /// The counts of data in the bins between successive edges, each bin holding its lower edge
    /// and the last also its upper edge; data outside the edges are not counted.
    /// </summary>
    internal static double[] BinCounts(double[] edges, double[] data)
    {
        // One count per gap between successive edges.
        double[] n = new double[edges.Length - 1];
        foreach (double x in data) {
            // The negated test skips NaN as well as values outside the outer edges.
            if (!(x >= edges[0] && x <= edges[edges.Length - 1])) continue;
            // BinarySearch returns an exact edge's index, or the complement of the next larger
            // edge's index, so ~i - 1 is the edge below x. For edges 0,1,2 and x=1.5 it returns
            // ~2, so i=1.
            int i = Array.BinarySearch(edges, x);
            if (i < 0) i = ~i - 1;
            // A value equal to the top edge finds the last index, which Min moves into the last
            // bin.
            n[Math.Min(i, n.Length - 1)]++;
        }
        return n;
    }

    /// <summary>
    /// Burg's (maximum entropy) coefficients of the linear prediction of order m:
    /// x[t] is predicted as the sum over i of c[i] x[t - 1 - i].
    /// </summary>
    internal static double[] BurgCoefficients(double[] x, int m)
    {
        // f and b hold the forward and backward prediction errors, both starting as copies of x; a
        // is the error filter, with a[0] = 1.
        int n = x.Length;
        double[] f = (double[])x.Clone(), b = (double[])x.Clone(), a = new double[m + 1];
        a[0] = 1;
        for (int k = 1; k <= m; k++) {
            double num = 0, den = 0;
            // The reflection coefficient is r = -2 Σ f[t] b[t-1] / Σ (f[t]² + b[t-1]²), summed for
            // t from k to n-1; zero energy gives r = 0.
            for (int t = k; t < n; t++) { num += f[t] * b[t - 1]; den += f[t] * f[t] + b[t - 1] * b[t - 1]; }
            double r = den == 0 ? 0 : -2 * num / den;
            // prev keeps the previous order's filter, so a[i] = prev[i] + r prev[k-i] never reads
            // an updated term; at i=k this makes a[k] = r.
            double[] prev = (double[])a.Clone();
            for (int i = 1; i <= k; i++) a[i] = prev[i] + r * prev[k - i];
            // Errors are updated from the top index down, so b[t-1] still holds the previous
            // order's value when f[t] and b[t] are computed.
            for (int t = n - 1; t >= k; t--) { double ft = f[t]; f[t] = ft + r * b[t - 1]; b[t] = b[t - 1] + r * ft; }
        }
        double[] c = new double[m];
        // Negating a[1..m] gives the predictor form. For x=1,1,1 and order 1: num=2, den=4, r=-1,
        // a[1]=-1, so c[0]=1 and the next value is predicted as 1.
        for (int i = 0; i < m; i++) c[i] = -a[i + 1];
        return c;
    }
}
