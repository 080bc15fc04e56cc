using System;
using System.Collections.Generic;
using System.Linq;
using Mpl.Run;
using Mcd;
using LA = MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Distributions;

namespace Elveno
{
/// <summary>
/// The data analysis functions the built-in table binds: ranks and rank correlations, percentiles,
/// outlier tests and NaN handling (index arguments and results counted from ORIGIN o), the
/// Durbin-Watson statistic and F test, Neville, rational and Thiele interpolation, and principal
/// components of the columns of a matrix.
/// </summary>
public partial struct Data
{
   static double[] Reals(object a, uint arg)
   {
      MatVal m = a as MatVal;
      if (m == null) m = (a as DimVal ?? (DimVal)AppException.Raise("must be vector", arg)).asMatrix(arg);
      if (!m.IsUniformScalar) AppException.Raise("must be scalar matrix", arg);
      m.assertRealMatrix(arg);
      return m.PackReal();
   }

   static double[] Vector(object a, uint arg)
   {
      MatVal m = a as MatVal;
      if (m != null && m.Cols != 1 && m.Rows != 1) AppException.Raise("must be vector", arg);
      return Reals(a, arg);
   }

   static Dim DimOf(object a) { return DimVal.DimOf(a); }

   static MatVal Column(double[] x, Dim d)
   {
      MatVal r = new MatVal((double[])x.Clone());
      r.m_dim = d;
      return r;
   }

   static MatVal Indices(IEnumerable<int> k, int o) { return new MatVal(k.Select(i => (double)(i + o)).ToArray()); }

   static double Scalar(object a, uint arg) { return ((DimVal)a).asReal(arg); }

   // ---- ranks and order ----

   /// <summary>
   /// The ranks of the elements, from 1, ties sharing their mean rank.
   /// </summary>
   static double[] Ranks(double[] x)
   {
      int[] p = Enumerable.Range(0, x.Length).OrderBy(i => x[i]).ToArray();
      double[] r = new double[x.Length];
      for (int i = 0; i < p.Length;) {
         int j = i;
         while (j + 1 < p.Length && x[p[j + 1]] == x[p[i]]) j++;
         for (int k = i; k <= j; k++) r[p[k]] = (i + j) / 2.0 + 1;
         i = j + 1;
      }
      return r;
   }

   public static object Rank(object v) { return new MatVal(Ranks(Vector(v, 1))); }

   public static object order(int o, object v)
   {
      double[] x = Vector(v, 1);
      return Indices(Enumerable.Range(0, x.Length).OrderBy(i => x[i]), o);
   }

   static double Pearson(double[] x, double[] y)
   {
      double mx = x.Average(), my = y.Average(), sxy = 0, sxx = 0, syy = 0;
      for (int i = 0; i < x.Length; i++) {
         sxy += (x[i] - mx) * (y[i] - my);
         sxx += (x[i] - mx) * (x[i] - mx);
         syy += (y[i] - my) * (y[i] - my);
      }
      return sxy / Math.Sqrt(sxx * syy);
   }

   static void Pair(double[] x, double[] y)
   {
      if (x.Length != y.Length) AppException.Raise("vectors must have the same length", 2);
      if (x.Length < 2) AppException.Raise("must have at least two elements", 1);
   }

   public static object Spear(object vx, object vy)
   {
      double[] x = Vector(vx, 1), y = Vector(vy, 2);
      Pair(x, y);
      return new NumVal(Pearson(Ranks(x), Ranks(y)));
   }

   /// <summary>
   /// Kendall's tau-b: concordant less discordant pairs over the root of the untied pair counts.
   /// </summary>
   static double Tau(double[] x, double[] y)
   {
      double s = 0, tx = 0, ty = 0;
      for (int i = 0; i < x.Length; i++)
         for (int j = i + 1; j < x.Length; j++) {
            double a = Math.Sign(x[i] - x[j]), b = Math.Sign(y[i] - y[j]);
            s += a * b;
            tx += a * a;
            ty += b * b;
         }
      return s / Math.Sqrt(tx * ty);
   }

   public static object kendltau(object vx, object vy)
   {
      double[] x = Vector(vx, 1), y = Vector(vy, 2);
      Pair(x, y);
      return new NumVal(Tau(x, y));
   }

   /// <summary>
   /// The matrix of Kendall's tau between every two columns of M.
   /// </summary>
   public static object kendltau2(object M)
   {
      double[] a = Reals(M, 1);
      MatVal m = (MatVal)M;
      int n = m.Rows, c = m.Cols;
      MatVal r = new MatVal(c, c);
      for (int i = 0; i < c; i++)
         for (int j = 0; j < c; j++)
            r.set_real(i, j, Tau(a.Skip(i * n).Take(n).ToArray(), a.Skip(j * n).Take(n).ToArray()));
      return r;
   }

   /// <summary>
   /// The p-th quantile (0 &lt;= p &lt;= 1), interpolating linearly between the sorted elements.
   /// </summary>
   public static object percentile(object v, object p)
   {
      double[] x = Reals(v, 1).OrderBy(e => e).ToArray();
      double q = Scalar(p, 2);
      if (x.Length == 0) AppException.Raise("must not be empty", 1);
      if (!(q >= 0 && q <= 1)) AppException.Raise("must be between 0 and 1", 2);
      double h = q * (x.Length - 1);
      int k = (int)Math.Floor(h);
      double r = k + 1 < x.Length ? x[k] + (h - k) * (x[k + 1] - x[k]) : x[k];
      return new NumVal(r, 0, DimOf(v));
   }

   /// <summary>
   /// The elements mapped linearly from their own range onto [lo, hi].
   /// </summary>
   public static object Scale(object v, object lo, object hi)
   {
      double[] x = Reals(v, 1);
      double a = Scalar(lo, 2), b = Scalar(hi, 3), min = x.Min(), max = x.Max();
      MatVal m = (MatVal)((DimVal)v).asMatrix(1), r = new MatVal(m.Rows, m.Cols);
      for (int i = 0; i < x.Length; i++) r.m_rarr[i] = max == min ? (a + b) / 2 : a + (x[i] - min) * (b - a) / (max - min);
      r.m_dim = DimOf(lo);
      return r;
   }

   // ---- NaN and outliers ----

   /// <summary>
   /// The rows of A that hold no NaN.
   /// </summary>
   public static object filterNaN(object A)
   {
      MatVal m = ((DimVal)A).asMatrix(1);
      List<int> keep = new List<int>();
      for (int i = 0; i < m.Rows; i++) {
         bool nan = false;
         for (int j = 0; j < m.Cols; j++) nan |= double.IsNaN(m.get_real_mixed(i, j)) && !(m.get(i, j) is MatVal);
         if (!nan) keep.Add(i);
      }
      MatVal r = new MatVal(keep.Count, m.Cols);
      r.m_dim = m.m_dim;
      for (int k = 0; k < keep.Count; k++) r.setblock(k, 0, m.SubMatrix((uint)keep[k], (uint)keep[k] + 1, 0, (uint)m.Cols));
      return r;
   }

   public static object matchNaN(int o, object v)
   {
      double[] x = Reals(v, 1);
      return Indices(Enumerable.Range(0, x.Length).Where(i => double.IsNaN(x[i])), o);
   }

   static int[] IndexList(int o, object idx, int n, uint arg)
   {
      return Reals(idx, arg).Select(e => {
         int k = (int)e - o;
         if (e != Math.Floor(e) || k < 0 || k >= n) AppException.Raise("index out of range", arg);
         return k;
      }).ToArray();
   }

   public static object markNaN(int o, object v, object idx)
   {
      MatVal m = new MatVal(((DimVal)v).asMatrix(1));
      foreach (int k in IndexList(o, idx, m.Isize, 2)) m.set(k, new NumVal(double.NaN, 0, m.m_dim));
      return m;
   }

   /// <summary>
   /// The vector without the elements at the given indices.
   /// </summary>
   public static object trim(int o, object v, object idx)
   {
      double[] x = Vector(v, 1);
      HashSet<int> drop = new HashSet<int>(IndexList(o, idx, x.Length, 2));
      return Column(Enumerable.Range(0, x.Length).Where(i => !drop.Contains(i)).Select(i => x[i]).ToArray(), DimOf(v));
   }

   static double Mean(double[] x, IEnumerable<int> k) { return k.Average(i => x[i]); }

   static double Sd(double[] x, IEnumerable<int> k)
   {
      double m = Mean(x, k);
      return Math.Sqrt(k.Sum(i => (x[i] - m) * (x[i] - m)) / (k.Count() - 1));
   }

   /// <summary>
   /// The indices of the elements more than three standard deviations from the mean.
   /// </summary>
   public static object ThreeSigma(int o, object v)
   {
      double[] x = Vector(v, 1);
      var all = Enumerable.Range(0, x.Length);
      double m = Mean(x, all), s = Sd(x, all);
      return Indices(all.Where(i => Math.Abs(x[i] - m) > 3 * s), o);
   }

   /// <summary>
   /// Grubbs' test at significance alpha on the elements left: the index of the most extreme one
   /// when it is an outlier, else -1.
   /// </summary>
   static int GrubbsStep(double[] x, List<int> left, double alpha)
   {
      int n = left.Count;
      if (n < 3) return -1;
      double m = Mean(x, left), s = Sd(x, left);
      int worst = left.OrderByDescending(i => Math.Abs(x[i] - m)).First();
      double t = StudentT.InvCDF(0, 1, n - 2, 1 - alpha / (2 * n));
      double g = (n - 1) / Math.Sqrt(n) * Math.Sqrt(t * t / (n - 2 + t * t));
      return s > 0 && Math.Abs(x[worst] - m) / s > g ? worst : -1;
   }

   static double Alpha(object a)
   {
      double alpha = Scalar(a, 3);
      if (!(alpha > 0 && alpha < 1)) AppException.Raise("must be between 0 and 1", 3);
      return alpha;
   }

   public static object GrubbsClassic(int o, object v, object alpha)
   {
      double[] x = Vector(v, 2);
      int k = GrubbsStep(x, Enumerable.Range(0, x.Length).ToList(), Alpha(alpha));
      return Indices(k < 0 ? new int[0] : new[] { k }, o);
   }

   /// <summary>
   /// Grubbs' test repeated, each outlier found taken out, until none is left.
   /// </summary>
   public static object Grubbs(int o, object v, object alpha)
   {
      double[] x = Vector(v, 2);
      double a = Alpha(alpha);
      List<int> left = Enumerable.Range(0, x.Length).ToList(), found = new List<int>();
      for (int k; (k = GrubbsStep(x, left, a)) >= 0;) {
         left.Remove(k);
         found.Add(k);
      }
      return Indices(found, o);
   }

   /// <summary>
   /// The Durbin-Watson statistic of the residuals e.
   /// </summary>
   public static object DWS(object e)
   {
      double[] x = Vector(e, 1);
      double num = 0, den = 0;
      for (int i = 0; i < x.Length; i++) {
         if (i > 0) num += (x[i] - x[i - 1]) * (x[i] - x[i - 1]);
         den += x[i] * x[i];
      }
      return new NumVal(num / den);
   }

   /// <summary>
   /// The F test of equal variances: [F, two-sided p-value], F the ratio of sample variances.
   /// </summary>
   public static object Ftest(object v1, object v2)
   {
      double[] x = Vector(v1, 1), y = Vector(v2, 2);
      if (x.Length < 2 || y.Length < 2) AppException.Raise("must have at least two elements", x.Length < 2 ? 1u : 2u);
      double sx = Sd(x, Enumerable.Range(0, x.Length)), sy = Sd(y, Enumerable.Range(0, y.Length));
      double f = sx * sx / (sy * sy), c = FisherSnedecor.CDF(x.Length - 1, y.Length - 1, f);
      return new MatVal(new[] { f, 2 * Math.Min(c, 1 - c) });
   }

   // ---- interpolation ----

   static void Table(object vx, object vy, out double[] x, out double[] y)
   {
      x = Vector(vx, 1);
      y = Vector(vy, 2);
      Pair(x, y);
   }

   /// <summary>
   /// Neville's algorithm: [p(t), estimate of its error], p the polynomial through the points.
   /// </summary>
   public static object polyint(object vx, object vy, object t)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      double u = Scalar(t, 3);
      int n = x.Length, ns = 0;
      double[] c = (double[])y.Clone(), d = (double[])y.Clone();
      for (int i = 0; i < n; i++) if (Math.Abs(u - x[i]) < Math.Abs(u - x[ns])) ns = i;
      double r = y[ns--], dy = 0;
      for (int m = 1; m < n; m++) {
         for (int i = 0; i < n - m; i++) {
            double ho = x[i] - u, hp = x[i + m] - u, w = c[i + 1] - d[i], den = ho - hp;
            if (den == 0) AppException.Raise("abscissas must be distinct", 1);
            den = w / den;
            d[i] = hp * den;
            c[i] = ho * den;
         }
         r += dy = 2 * (ns + 1) < n - m ? c[ns + 1] : d[ns--];
      }
      return MatVal.Pair(new NumVal(r, 0, DimOf(vy)), new NumVal(dy, 0, DimOf(vy)));
   }

   /// <summary>
   /// The coefficients (constant first) of the polynomial through the points.
   /// </summary>
   public static object polycoeff(object vx, object vy)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      int n = x.Length;
      var V = LA.Matrix<double>.Build.Dense(n, n, (i, j) => Math.Pow(x[i], j));
      return Column(V.Solve(LA.Vector<double>.Build.DenseOfArray(y)).ToArray(), DimOf(vy));
   }

   /// <summary>
   /// Diagonal rational interpolation (Bulirsch-Stoer): [R(t), estimate of its error].
   /// </summary>
   public static object rationalint(object vx, object vy, object t)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      double u = Scalar(t, 3), hh = Math.Abs(u - x[0]), dy = 0;
      int n = x.Length, ns = 0;
      double[] c = new double[n], d = new double[n];
      for (int i = 0; i < n; i++) {
         double h = Math.Abs(u - x[i]);
         if (h == 0) return MatVal.Pair(new NumVal(y[i], 0, DimOf(vy)), new NumVal(0, 0, DimOf(vy)));
         if (h < hh) { ns = i; hh = h; }
         c[i] = y[i];
         d[i] = y[i] + 1e-300;
      }
      double r = y[ns--];
      for (int m = 1; m < n; m++) {
         for (int i = 0; i < n - m; i++) {
            double w = c[i + 1] - d[i], h = x[i + m] - u, tt = (x[i] - u) * d[i] / h, dd = tt - c[i + 1];
            if (dd == 0) AppException.Raise("interpolating function has a pole at this point", 3);
            dd = w / dd;
            d[i] = c[i + 1] * dd;
            c[i] = tt * dd;
         }
         r += dy = 2 * (ns + 1) < n - m ? c[ns + 1] : d[ns--];
      }
      return MatVal.Pair(new NumVal(r, 0, DimOf(vy)), new NumVal(dy, 0, DimOf(vy)));
   }

   /// <summary>
   /// The inverse differences of Thiele's continued fraction through the points.
   /// </summary>
   static double[] ThieleRho(double[] x, double[] y)
   {
      int n = x.Length;
      double[] a = (double[])y.Clone();
      for (int k = 1; k < n; k++)
         for (int i = n - 1; i >= k; i--) {
            double den = a[i] - a[k - 1];
            if (den == 0) AppException.Raise("Thiele's continued fraction does not exist for these points", 2);
            a[i] = (x[i] - x[k - 1]) / den;
         }
      return a;
   }

   public static object Thielecoeff(object vx, object vy)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      return new MatVal(ThieleRho(x, y));
   }

   /// <summary>
   /// a0 + (t - x0) / (a1 + (t - x1) / (a2 + ...)), the coefficients a from Thielecoeff.
   /// </summary>
   public static object Thiele(object vx, object a, object t)
   {
      double[] x = Vector(vx, 1), c = Vector(a, 2);
      if (c.Length > x.Length) AppException.Raise("too many coefficients", 2);
      double u = Scalar(t, 3), r = c[c.Length - 1];
      for (int k = c.Length - 2; k >= 0; k--) r = c[k] + (u - x[k]) / r;
      return new NumVal(r);
   }

   // ---- principal components ----

   static LA.Matrix<double> Centered(object M)
   {
      double[] a = Reals(M, 1);
      MatVal m = ((DimVal)M).asMatrix(1);
      if (m.Rows < 2) AppException.Raise("must have at least two rows", 1);
      var X = LA.Matrix<double>.Build.Dense(m.Rows, m.Cols, a);
      for (int j = 0; j < X.ColumnCount; j++) {
         double mean = X.Column(j).Average();
         X.SetColumn(j, X.Column(j) - mean);
      }
      return X;
   }

   /// <summary>
   /// The eigenvalues of the covariance of the columns, largest first, and their eigenvectors.
   /// </summary>
   static void Pca(object M, out double[] values, out LA.Matrix<double> vectors)
   {
      var X = Centered(M);
      var evd = (X.TransposeThisAndMultiply(X) / (X.RowCount - 1)).Evd(LA.Symmetricity.Symmetric);
      int[] p = Enumerable.Range(0, X.ColumnCount).OrderByDescending(i => evd.EigenValues[i].Real).ToArray();
      values = p.Select(i => evd.EigenValues[i].Real).ToArray();
      vectors = LA.Matrix<double>.Build.Dense(X.ColumnCount, p.Length, (i, j) => evd.EigenVectors[i, p[j]]);
   }

   static MatVal To(LA.Matrix<double> A) { return new MatVal(A.ToColumnMajorArray(), null, A.RowCount, A.ColumnCount); }

   public static object PCAeigenvals(object M) { double[] v; LA.Matrix<double> e; Pca(M, out v, out e); return new MatVal(v); }

   /// <summary>
   /// The percentage of the total variance that each component holds.
   /// </summary>
   public static object PCAvariance(object M)
   {
      double[] v; LA.Matrix<double> e;
      Pca(M, out v, out e);
      double total = v.Sum();
      return new MatVal(v.Select(x => 100 * x / total).ToArray());
   }

   public static object loadings(object M) { double[] v; LA.Matrix<double> e; Pca(M, out v, out e); return To(e); }

   public static object scores(object M) { double[] v; LA.Matrix<double> e; Pca(M, out v, out e); return To(Centered(M) * e); }
}
}
