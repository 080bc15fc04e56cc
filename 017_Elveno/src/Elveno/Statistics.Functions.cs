using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

namespace Elveno
{
  /// <summary>
  /// The statistics functions that 038 binds and no file held: random draws, standard deviations,
  /// median and mode, covariance and correlation, histograms, regression error, prediction,
  /// combinations and permutations. Their kernels are in Module1.
  /// </summary>
  public partial struct Statistics
  {
    // ---- random numbers: m draws of each distribution, its parameters after m ----

    public static object Seed(object a)
    {
      Module1.Reseed(Module1.Int(a, 1));
      return a;
    }

    public static object rbeta(object m, object a, object b) { return Module1.Draw(m, Module1.beta_q, a, b); }
    public static object rbinom(object m, object n, object p) { return Module1.Draw(m, Module1.binom_q, n, p); }
    public static object rcauchy(object m, object l, object s) { return Module1.Draw(m, Module1.cauchy_q, l, s); }
    public static object rchisq(object m, object d) { return Module1.Draw(m, Module1.chisq_q, d); }
    public static object rexp(object m, object r) { return Module1.Draw(m, Module1.exp_q, r); }
    public static object rF(object m, object d1, object d2) { return Module1.Draw(m, Module1.f_q, d1, d2); }
    public static object rgamma(object m, object s) { return Module1.Draw(m, Module1.gamma_q, s); }
    public static object rgeom(object m, object p) { return Module1.Draw(m, Module1.geom_q, p); }
    public static object rhypergeom(object m, object a, object b, object n) { return Module1.Draw(m, Module1.hypergeom_q, a, b, n); }
    public static object rlnorm(object m, object mu, object s) { return Module1.Draw(m, Module1.lnorm_q, mu, s); }
    public static object rlogis(object m, object l, object s) { return Module1.Draw(m, Module1.logis_q, l, s); }
    public static object rnbinom(object m, object n, object p) { return Module1.Draw(m, Module1.nbinom_q, n, p); }
    public static object rnorm(object m, object mu, object s) { return Module1.Draw(m, Module1.norm_q, mu, s); }
    public static object rpois(object m, object l) { return Module1.Draw(m, Module1.pois_q, l); }
    public static object rt(object m, object d) { return Module1.Draw(m, Module1.t_q, d); }
    public static object runif(object m, object a, object b) { return Module1.Draw(m, Module1.unif_q, a, b); }
    public static object rweibull(object m, object s) { return Module1.Draw(m, Module1.weibull_q, s); }

    // ---- spread and position ----

    public static object stdev(object[] a) { return Root(Module1.var_imp(a, SP.POP)); }

    public static object Stdev(object[] a) { return Root(Module1.var_imp(a, SP.LIT)); }

    static object Root(object v)
    {
      NumVal n = (NumVal)v;
      return new NumVal(Math.Sqrt(n.Data.rp), 0, Dim.Root(n.m_dim, 2));
    }

    public static object median(object[] a)
    {
      Dim dim;
      List<num_val> x = Module1.Elements(a, 1, out dim);
      double[] r = new double[x.Count];
      for (int i = 0; i < r.Length; i++)
      {
        if (x[i].ip != 0) AppException.Raise("must be real", 1);
        r[i] = x[i].rp;
      }
      Array.Sort(r);
      int h = r.Length / 2;
      return new NumVal(r.Length % 2 == 1 ? r[h] : (r[h - 1] + r[h]) / 2, 0, dim);
    }

    // The value that occurs most often; of equally frequent values, the first.
    public static object mode(object[] a)
    {
      Dim dim;
      List<num_val> x = Module1.Elements(a, 1, out dim);
      int best = 0, most = 0;
      for (int i = 0; i < x.Count; i++)
      {
        int n = 0;
        foreach (num_val v in x) if (v.rp == x[i].rp && v.ip == x[i].ip) n++;
        if (n > most) { most = n; best = i; }
      }
      if (most < 2) AppException.Raise("no value occurs more than once", 1);
      return new NumVal(x[best], dim);
    }

    // ---- two samples ----

    static void Pair(object a, object b, out double[] x, out double[] y, out Dim da, out Dim db)
    {
      x = Module1.Reals(a, 1, out da);
      y = Module1.Reals(b, 2, out db);
      if (x.Length != y.Length) AppException.Raise("must be the same size", 2);
    }

    // The covariance of the elements of a and b, over their count.
    public static object cvar(object a, object b)
    {
      double[] x, y;
      Dim da, db;
      Pair(a, b, out x, out y, out da, out db);
      return new NumVal(Module1.Covariance(x, y), 0, Dim.Mult(da, db));
    }

    // Pearson's correlation coefficient of the elements of a and b.
    public static object corr(object a, object b)
    {
      double[] x, y;
      Dim da, db;
      Pair(a, b, out x, out y, out da, out db);
      return new NumVal(Module1.Covariance(x, y) / Math.Sqrt(Module1.Covariance(x, x) * Module1.Covariance(y, y)));
    }

    // The standard error of the least-squares line through the points (vx, vy).
    public static object std_err(object vx, object vy)
    {
      double[] x, y;
      Dim dx, dy;
      Pair(vx, vy, out x, out y, out dx, out dy);
      if (x.Length < 3) AppException.Raise("not enough sample points", 1);
      double slope = Module1.Covariance(x, y) / Module1.Covariance(x, x), mx = 0, my = 0, s = 0;
      for (int i = 0; i < x.Length; i++) { mx += x[i] / x.Length; my += y[i] / x.Length; }
      for (int i = 0; i < x.Length; i++) { double e = y[i] - my - slope * (x[i] - mx); s += e * e; }
      return new NumVal(Math.Sqrt(s / (x.Length - 2)), 0, dy);
    }

    // The cross-correlation of two vectors at every lag where they overlap, from -(n-1) to m-1:
    // element j sums vx[i] vy[i + j - (n-1)].
    public static object correl(object vx, object vy)
    {
      Dim dx, dy;
      double[] x = Module1.Reals(vx, 1, out dx), y = Module1.Reals(vy, 2, out dy);
      double[] r = new double[x.Length + y.Length - 1];
      for (int j = 0; j < r.Length; j++)
        for (int i = 0; i < x.Length; i++)
        {
          int k = i + j - (x.Length - 1);
          if (k >= 0 && k < y.Length) r[j] += x[i] * y[k];
        }
      return new MatVal(r).dv(Dim.Mult(dx, dy));
    }

    // The 2-D correlation of m with kernel k centred on each element; m's size, zero outside m.
    public static object correl2d(object m, object k)
    {
      MatVal a = m as MatVal, b = k as MatVal;
      if (a == null) AppException.Raise("must be a matrix", 1);
      if (b == null) AppException.Raise("must be a matrix", 2);
      a.assertRealMatrix(1);
      b.assertRealMatrix(2);
      MatVal r = new MatVal(a.Rows, a.Cols).dv(Dim.Mult(a.m_dim, b.m_dim));
      int kr = (b.Rows - 1) / 2, kc = (b.Cols - 1) / 2;
      for (int row = 0; row < a.Rows; row++)
        for (int c = 0; c < a.Cols; c++)
        {
          double s = 0;
          for (int i = 0; i < b.Rows; i++)
            for (int j = 0; j < b.Cols; j++)
            {
              int ar = row + i - kr, ac = c + j - kc;
              if (ar >= 0 && ar < a.Rows && ac >= 0 && ac < a.Cols) s += a.get_real(ar, ac) * b.get_real(i, j);
            }
          r.set_real(row, c, s);
        }
      return r;
    }

    // ---- histograms ----

    // The bin edges: the vector intvls, ascending, or intvls equal bins from the least to the
    // greatest of the data.
    static double[] Edges(object intvls, double[] data, Dim dim)
    {
      NumVal n = intvls as NumVal;
      if ((object)n == null)
      {
        Dim de;
        double[] e = Module1.Reals(intvls, 1, out de);
        Dim.Eq(de, dim, 2);
        if (e.Length < 2) AppException.Raise("must have at least two elements", 1);
        for (int i = 1; i < e.Length; i++)
          if (!(e[i] > e[i - 1])) AppException.Raise("must be in ascending order", 1);
        return e;
      }
      Dim.Id(n.m_dim, 1);
      int bins = n.asInt(1);
      if (bins < 1) AppException.Raise("must be positive", 1);
      double lo = data[0], hi = data[0];
      foreach (double x in data) { lo = Math.Min(lo, x); hi = Math.Max(hi, x); }
      double[] edges = new double[bins + 1];
      for (int i = 0; i <= bins; i++) edges[i] = i == bins ? hi : lo + (hi - lo) * i / bins;
      return edges;
    }

    public static object hist(object intvls, object data)
    {
      Dim dim;
      double[] x = Module1.Reals(data, 2, out dim);
      return new MatVal(Module1.BinCounts(Edges(intvls, x, dim), x));
    }

    // The bins' midpoints, in the data's unit, beside their counts.
    public static object histogram(object intvls, object data)
    {
      Dim dim;
      double[] x = Module1.Reals(data, 2, out dim), e = Edges(intvls, x, dim), n = Module1.BinCounts(e, x);
      MatVal r = new MatVal(n.Length, 2);
      for (int i = 0; i < n.Length; i++)
      {
        r.set(i, 0, new NumVal((e[i] + e[i + 1]) / 2, 0, dim));
        r.set(i, 1, new NumVal(n[i]));
      }
      return r;
    }

    // ---- prediction and counting ----

    // The next n values of the vector v, each predicted from the m before it by Burg's method.
    public static object predict(object v, object m, object n)
    {
      Dim dim;
      double[] x = Module1.Reals(v, 1, out dim);
      int order = Module1.Int(m, 2), count = Module1.Int(n, 3);
      if (order < 1 || order >= x.Length) AppException.Raise("must be positive and less than the length of argument 1", 2);
      if (count < 1) AppException.Raise("must be positive", 3);
      double[] c = Module1.BurgCoefficients(x, order), all = new double[x.Length + count];
      Array.Copy(x, all, x.Length);
      for (int t = x.Length; t < all.Length; t++)
        for (int i = 0; i < order; i++) all[t] += c[i] * all[t - 1 - i];
      double[] r = new double[count];
      Array.Copy(all, x.Length, r, 0, count);
      return new MatVal(r).dv(dim);
    }

    public static object combin(object n, object k) { return Module1.Map(Module1.combin_k, n, k); }

    public static object permut(object n, object k) { return Module1.Map(Module1.permut_k, n, k); }
  }
}
