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
/// The rest of the data analysis functions: local extrema, spline, bicubic and bilinear
/// interpolation, smoothing, NIPALS principal components, confidence intervals of fitted
/// parameters, contingency tables, Q-Q plot data, iterated polynomial interpolation and
/// rational function fits.
/// </summary>
public partial struct Data
{
   static MatVal Rows(List<double[]> rows, int cols)
   {
      MatVal r = new MatVal(rows.Count, cols);
      for (int i = 0; i < rows.Count; i++)
         for (int j = 0; j < cols; j++) r.set_real(i, j, rows[i][j]);
      return r;
   }

   static LA.Matrix<double> Mat(object M, uint arg)
   {
      double[] a = Reals(M, arg);
      MatVal m = ((DimVal)M).asMatrix(arg);
      return LA.Matrix<double>.Build.Dense(m.Rows, m.Cols, a);
   }

   static bool IsVector(object a) { MatVal m = a as MatVal; return m != null && m.Isize > 1; }

   // ---- local extrema ----

   /// <summary>
   /// localmax(vy), localmax(vx, vy), localmax(vy, w) or localmax(vx, vy, w): the points that are larger
   /// than every other point within w places on each side (w = 1 when not given), as rows [x, y];
   /// without vx, x is the place of the point counted from 0.
   /// </summary>
   static object Extrema(object[] args, int sign)
   {
      if (args.Length < 1 || args.Length > 3) AppException.Raise("wrong number of arguments");
      double[] x = null, y;
      int w = 1, k = 0;
      if (args.Length >= 2 && IsVector(args[1])) {
         x = Vector(args[0], 1);
         k = 1;
      }
      y = Vector(args[k], (uint)k + 1);
      if (x != null && x.Length != y.Length) AppException.Raise("vectors must have the same length", 2);
      if (args.Length > k + 1) {
         w = (int)Scalar(args[k + 1], (uint)k + 2);
         if (w < 1) AppException.Raise("must be a positive integer", (uint)k + 2);
      }
      List<double[]> found = new List<double[]>();
      for (int i = 0; i < y.Length; i++) {
         bool ext = true;
         for (int j = Math.Max(0, i - w); j <= Math.Min(y.Length - 1, i + w) && ext; j++)
            if (j != i && sign * y[j] >= sign * y[i]) ext = false;
         if (ext && y.Length > 1) found.Add(new[] { x == null ? i : x[i], y[i] });
      }
      return Rows(found, 2);
   }

   public static object localmax(object[] args) { return Extrema(args, 1); }

   /// <summary>
   /// localmin: as localmax, for the points smaller than their neighbours.
   /// </summary>
   public static object localmin(object[] args) { return Extrema(args, -1); }

   // ---- splines ----

   /// <summary>
   /// The second derivatives at the knots of the natural cubic spline through the points.
   /// </summary>
   static double[] SplineM(double[] x, double[] y)
   {
      int n = x.Length;
      double[] m = new double[n], u = new double[n];
      for (int i = 1; i < n - 1; i++) {
         if (!(x[i + 1] > x[i])) AppException.Raise("abscissas must be increasing", 1);
         double sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]), p = sig * m[i - 1] + 2;
         m[i] = (sig - 1) / p;
         u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
         u[i] = (6 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
      }
      m[n - 1] = 0;
      for (int i = n - 2; i >= 0; i--) m[i] = m[i] * m[i + 1] + u[i];
      return m;
   }

   static double SplineAt(double[] x, double[] y, double[] m, double t)
   {
      int lo = 0, hi = x.Length - 1;
      while (hi - lo > 1) {
         int k = (hi + lo) / 2;
         if (x[k] > t) hi = k; else lo = k;
      }
      double h = x[hi] - x[lo], a = (x[hi] - t) / h, b = (t - x[lo]) / h;
      return a * y[lo] + b * y[hi] + ((a * a * a - a) * m[lo] + (b * b * b - b) * m[hi]) * h * h / 6;
   }

   static void Knots(object vx, object vy, out double[] x, out double[] y)
   {
      Table(vx, vy, out x, out y);
      for (int i = 1; i < x.Length; i++) if (!(x[i] > x[i - 1])) AppException.Raise("abscissas must be increasing", 1);
   }

   /// <summary>
   /// Spline2(vx, vy): the natural cubic spline through the points (vx increasing), one row
   /// [a, b, c, d] for each interval i, s(t) = a + b (t - x_i) + c (t - x_i)^2 + d (t - x_i)^3.
   /// Spline2(vx, vy, t): the spline's value at t.
   /// </summary>
   public static object Spline2(object[] args)
   {
      if (args.Length != 2 && args.Length != 3) AppException.Raise("wrong number of arguments");
      double[] x, y;
      Knots(args[0], args[1], out x, out y);
      double[] m = SplineM(x, y);
      if (args.Length == 3) return new NumVal(SplineAt(x, y, m, Scalar(args[2], 3)), 0, DimOf(args[1]));
      List<double[]> rows = new List<double[]>();
      for (int i = 0; i + 1 < x.Length; i++) {
         double h = x[i + 1] - x[i];
         rows.Add(new[] { y[i], (y[i + 1] - y[i]) / h - h * (2 * m[i] + m[i + 1]) / 6, m[i] / 2, (m[i + 1] - m[i]) / (6 * h) });
      }
      return Rows(rows, 4);
   }

   /// <summary>
   /// Bicubic2D(vx, vy, Z, x, y): bicubic spline interpolation of the grid Z, Z[i, j] the value at
   /// (vx[i], vy[j]) (vx and vy increasing): natural cubic splines along the rows, then along vx.
   /// </summary>
   public static object Bicubic2D(object vx, object vy, object Z, object x, object y)
   {
      double[] gx = Vector(vx, 1), gy = Vector(vy, 2);
      var z = Mat(Z, 3);
      if (z.RowCount != gx.Length || z.ColumnCount != gy.Length) AppException.Raise("must have one row for each x and one column for each y", 3);
      if (gx.Length < 2 || gy.Length < 2) AppException.Raise("must have at least two elements", 1);
      double u = Scalar(x, 4), v = Scalar(y, 5);
      double[] col = new double[gx.Length];
      for (int i = 0; i < gx.Length; i++) {
         double[] row = z.Row(i).ToArray();
         col[i] = SplineAt(gy, row, SplineM(gy, row), v);
      }
      return new NumVal(SplineAt(gx, col, SplineM(gx, col), u), 0, DimOf(Z));
   }

   /// <summary>
   /// Binterp(M, p): bilinear interpolation in the table M, whose first column below M[0, 0] holds the
   /// x values and first row right of it the y values (both increasing), at the point p = [x, y].
   /// </summary>
   public static object Binterp(object M, object p)
   {
      var m = Mat(M, 1);
      double[] q = Vector(p, 2);
      if (q.Length != 2) AppException.Raise("must be [x, y]", 2);
      if (m.RowCount < 3 || m.ColumnCount < 3) AppException.Raise("must have at least three rows and columns", 1);
      double[] gx = m.Column(0).ToArray().Skip(1).ToArray(), gy = m.Row(0).ToArray().Skip(1).ToArray();
      int i = Cell(gx, q[0]), j = Cell(gy, q[1]);
      double a = (q[0] - gx[i]) / (gx[i + 1] - gx[i]), b = (q[1] - gy[j]) / (gy[j + 1] - gy[j]);
      double r = (1 - a) * (1 - b) * m[i + 1, j + 1] + a * (1 - b) * m[i + 2, j + 1] + (1 - a) * b * m[i + 1, j + 2] + a * b * m[i + 2, j + 2];
      return new NumVal(r);
   }

   static int Cell(double[] g, double t)
   {
      for (int i = 1; i < g.Length; i++) if (!(g[i] > g[i - 1])) AppException.Raise("table abscissas must be increasing", 1);
      int k = 0;
      while (k + 2 < g.Length && t > g[k + 1]) k++;
      return k;
   }

   // ---- smoothing ----

   /// <summary>
   /// VSmooth(lambda, vx, vy): the penalized least-squares (Whittaker) smoother: the values s minimizing
   /// sum (vy - s)^2 + lambda sum (second divided differences of s over vx)^2; lambda = 0 gives vy back.
   /// </summary>
   public static object VSmooth(double lambda, object vx, object vy)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      if (lambda < 0) AppException.Raise("must not be negative", 1);
      for (int i = 1; i < x.Length; i++) if (!(x[i] > x[i - 1])) AppException.Raise("abscissas must be increasing", 2);
      int n = x.Length;
      double[,] A = new double[n, 3];   // A[i, k] = entry (i, i + k) of the symmetric band I + lambda D'D
      for (int i = 0; i < n; i++) A[i, 0] = 1;
      for (int i = 0; i + 2 < n; i++) {
         double h0 = x[i + 1] - x[i], h1 = x[i + 2] - x[i + 1], hs = h0 + h1;
         double[] d = { 2 / (h0 * hs), -2 / (h0 * h1), 2 / (h1 * hs) };
         for (int a = 0; a < 3; a++)
            for (int b = a; b < 3; b++) A[i + a, b - a] += lambda * d[a] * d[b];
      }
      // banded Cholesky A = L L', L[i, k] the entry (i, i - k), then the two triangular solves
      double[,] L = new double[n, 3];
      double[] s = (double[])y.Clone();
      for (int i = 0; i < n; i++) {
         for (int k = 2; k >= 1; k--) {
            if (i - k < 0) continue;
            double v = A[i - k, k];
            for (int m = k + 1; m <= 2; m++) if (i - m >= 0) v -= L[i, m] * L[i - k, m - k];
            L[i, k] = v / L[i - k, 0];
         }
         double dg = A[i, 0];
         for (int k = 1; k <= 2; k++) if (i - k >= 0) dg -= L[i, k] * L[i, k];
         L[i, 0] = Math.Sqrt(dg);
         for (int k = 1; k <= 2; k++) if (i - k >= 0) s[i] -= L[i, k] * s[i - k];
         s[i] /= L[i, 0];
      }
      for (int i = n - 1; i >= 0; i--) {
         for (int k = 1; k <= 2; k++) if (i + k < n) s[i] -= L[i + k, k] * s[i + k];
         s[i] /= L[i, 0];
      }
      return Column(s, DimOf(vy));
   }

   // ---- NIPALS ----

   /// <summary>
   /// Nipals(M, n, maxiter, tol, scale): the first n principal components of the columns of M by the
   /// NIPALS iteration (each component iterated until the scores change by less than tol relative, at
   /// most maxiter times); the columns are centred, and scaled to unit variance when scale is nonzero.
   /// The result is the nested vector [scores (one column a component), loadings, percentage of the
   /// total variance each component holds].
   /// </summary>
   public static object Nipals(object M, object n, object maxiter, object tol, object scale)
   {
      var X = Centered(M);
      int k = (int)Scalar(n, 2), iters = (int)Scalar(maxiter, 3);
      double eps = Scalar(tol, 4);
      if (k < 1 || k > X.ColumnCount) AppException.Raise("must be between 1 and the number of columns", 2);
      if (iters < 1) AppException.Raise("must be a positive integer", 3);
      if (Scalar(scale, 5) != 0)
         for (int j = 0; j < X.ColumnCount; j++) {
            double s = X.Column(j).L2Norm() / Math.Sqrt(X.RowCount - 1);
            if (s > 0) X.SetColumn(j, X.Column(j) / s);
         }
      double total = X.FrobeniusNorm() * X.FrobeniusNorm();
      var T = LA.Matrix<double>.Build.Dense(X.RowCount, k);
      var P = LA.Matrix<double>.Build.Dense(X.ColumnCount, k);
      double[] pct = new double[k];
      for (int c = 0; c < k; c++) {
         int j0 = Enumerable.Range(0, X.ColumnCount).OrderByDescending(j => X.Column(j).L2Norm()).First();
         var t = X.Column(j0);
         var p = X.TransposeThisAndMultiply(t);
         for (int it = 0; it < iters; it++) {
            p = X.TransposeThisAndMultiply(t) / t.DotProduct(t);
            double pn = p.L2Norm();
            if (pn == 0) break;
            p = p / pn;
            var t1 = X * p;
            double change = (t1 - t).L2Norm();
            t = t1;
            if (change <= eps * t.L2Norm()) break;
         }
         T.SetColumn(c, t);
         P.SetColumn(c, p);
         pct[c] = total > 0 ? 100 * t.DotProduct(t) / total : 0;
         X = X - t.OuterProduct(p);
      }
      return MatVal.Triple(To(T), To(P), new MatVal(pct));
   }

   /// <summary>
   /// Nipals2(M, n): Nipals(M, n, 500, 1e-9, 0), the columns centred only.
   /// </summary>
   public static object Nipals2(object M, object n)
   {
      return Nipals(M, n, new NumVal(500), new NumVal(1e-9), new NumVal(0));
   }

   // ---- confidence of fitted parameters ----

   static double Model(Function F, double x, double[] p)
   {
      return ((DimVal)F.Call(new NumVal(x), new MatVal((double[])p.Clone()))).asReal(3);
   }

   static LA.Matrix<double> Jacobian(Function F, double[] x, double[] p)
   {
      var J = LA.Matrix<double>.Build.Dense(x.Length, p.Length);
      for (int k = 0; k < p.Length; k++) {
         double h = 1e-6 * Math.Max(1, Math.Abs(p[k]));
         double[] a = (double[])p.Clone(), b = (double[])p.Clone();
         a[k] += h;
         b[k] -= h;
         for (int i = 0; i < x.Length; i++) J[i, k] = (Model(F, x[i], a) - Model(F, x[i], b)) / (2 * h);
      }
      return J;
   }

   /// <summary>
   /// The confidence intervals, rows [lower, upper], of parameters p fitted to the points (x, y),
   /// from their covariance s^2 (J'J)^-1 and Student's t with n - k degrees of freedom.
   /// </summary>
   static MatVal Intervals(Function F, double[] x, double[] y, double[] p, double level)
   {
      int n = x.Length, k = p.Length;
      if (n <= k) AppException.Raise("must have more points than parameters", 1);
      double sse = 0;
      for (int i = 0; i < n; i++) { double e = y[i] - Model(F, x[i], p); sse += e * e; }
      var J = Jacobian(F, x, p);
      var C = J.TransposeThisAndMultiply(J).Inverse() * (sse / (n - k));
      double t = StudentT.InvCDF(0, 1, n - k, (1 + level) / 2);
      MatVal r = new MatVal(k, 2);
      for (int j = 0; j < k; j++) {
         double w = t * Math.Sqrt(Math.Max(0, C[j, j]));
         r.set_real(j, 0, p[j] - w);
         r.set_real(j, 1, p[j] + w);
      }
      return r;
   }

   static double Level(object a, uint arg)
   {
      double c = Scalar(a, arg);
      if (!(c > 0 && c < 1)) AppException.Raise("must be between 0 and 1", arg);
      return c;
   }

   /// <summary>
   /// confidence(vx, vy, F, vp, level): the confidence intervals at the given level (e.g. 0.95) of the
   /// parameters vp fitted to the points (vx, vy) with the model F(x, p), p a vector: one row
   /// [lower, upper] for each parameter.
   /// </summary>
   public static object confidence(object vx, object vy, Function F, object vp, object level)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      return Intervals(F, x, y, Vector(vp, 4), Level(level, 5));
   }

   // ---- tables and plots ----

   /// <summary>
   /// contingtbl(M): the contingency table of the two-column matrix M of category pairs: the count of
   /// each pair, one row for each distinct value of the first column and one column for each of the
   /// second, both in increasing order.
   /// </summary>
   public static object contingtbl(object M)
   {
      var m = Mat(M, 1);
      if (m.ColumnCount != 2) AppException.Raise("must have two columns", 1);
      double[] a = m.Column(0).Distinct().OrderBy(e => e).ToArray(), b = m.Column(1).Distinct().OrderBy(e => e).ToArray();
      MatVal r = new MatVal(a.Length, b.Length);
      for (int i = 0; i < m.RowCount; i++) {
         int ia = Array.IndexOf(a, m[i, 0]), ib = Array.IndexOf(b, m[i, 1]);
         r.set_real(ia, ib, r.get_real(ia, ib) + 1);
      }
      return r;
   }

   static double Quantile(double[] sorted, double q)
   {
      double h = q * (sorted.Length - 1);
      int k = (int)Math.Floor(h);
      return k + 1 < sorted.Length ? sorted[k] + (h - k) * (sorted[k + 1] - sorted[k]) : sorted[k];
   }

   /// <summary>
   /// qqplot(v): rows [standard normal quantile, data] for the sorted elements of v, the i-th of n at
   /// probability (i - 3/8) / (n + 1/4). qqplot(v, w): rows [quantile of w, data] at the same probabilities.
   /// </summary>
   public static object qqplot(object v, object w)
   {
      double[] x = Reals(v, 1).OrderBy(e => e).ToArray();
      double[] z = w == null ? null : Reals(w, 2).OrderBy(e => e).ToArray();
      if (x.Length == 0 || (z != null && z.Length == 0)) AppException.Raise("must not be empty", x.Length == 0 ? 1u : 2u);
      MatVal r = new MatVal(x.Length, 2);
      for (int i = 0; i < x.Length; i++) {
         double q = (i + 1 - 0.375) / (x.Length + 0.25);
         r.set_real(i, 0, z == null ? Normal.InvCDF(0, 1, q) : Quantile(z, Math.Min(1, Math.Max(0, (q * z.Length - 0.5) / Math.Max(1, z.Length - 1)))));
         r.set_real(i, 1, x[i]);
      }
      return r;
   }

   // ---- iterated interpolation ----

   /// <summary>
   /// polyiter(vx, vy, t, n, tol): Neville interpolation at t through the 2, 3, ... up to n points
   /// nearest t, stopping when the change between two orders is within tol: [points used, value,
   /// last change].
   /// </summary>
   public static object polyiter(object vx, object vy, object t, object n, object tol)
   {
      double[] x, y;
      Table(vx, vy, out x, out y);
      double u = Scalar(t, 3), eps = Scalar(tol, 5);
      int max = Math.Min((int)Scalar(n, 4), x.Length);
      if (max < 2) AppException.Raise("must be at least 2", 4);
      int[] near = Enumerable.Range(0, x.Length).OrderBy(i => Math.Abs(x[i] - u)).ToArray();
      double prev = y[near[0]], val = prev, change = double.PositiveInfinity;
      int used = 1;
      while (used < max) {
         used++;
         double[] px = near.Take(used).Select(i => x[i]).ToArray(), p = near.Take(used).Select(i => y[i]).ToArray();
         for (int m = 1; m < used; m++)
            for (int i = 0; i < used - m; i++) {
               if (px[i] == px[i + m]) AppException.Raise("abscissas must be distinct", 1);
               p[i] = ((u - px[i + m]) * p[i] + (px[i] - u) * p[i + 1]) / (px[i] - px[i + m]);
            }
         val = p[0];
         change = Math.Abs(val - prev);
         prev = val;
         if (change <= eps) break;
      }
      return MatVal.Triple(new NumVal(used), new NumVal(val, 0, DimOf(vy)), new NumVal(change, 0, DimOf(vy)));
   }

   // ---- rational fits ----

   static double Rational(double[] c, int np, double x)
   {
      double num = 0, den = 0;
      for (int j = np; j >= 0; j--) num = num * x + c[j];
      for (int j = c.Length - 1; j > np; j--) den = den * x + c[j];
      return num / (1 + den * x);
   }

   /// <summary>
   /// The least-squares coefficients [a0..an, b1..bm] of (a0 + ... + an x^n) / (1 + b1 x + ... + bm x^m):
   /// the linearized fit y Q(x) = P(x) first, then Gauss-Newton steps on the true residuals.
   /// </summary>
   static double[] RationalFit(double[] x, double[] y, int np, int mq)
   {
      int n = x.Length, k = np + 1 + mq;
      if (np < 0 || mq < 0) AppException.Raise("degrees must not be negative", 3);
      if (n < k) AppException.Raise("must have at least as many points as coefficients", 1);
      var A = LA.Matrix<double>.Build.Dense(n, k, (i, j) => j <= np ? Math.Pow(x[i], j) : -y[i] * Math.Pow(x[i], j - np));
      double[] c = A.Solve(LA.Vector<double>.Build.DenseOfArray(y)).ToArray();
      Func<double[], double> sse = cc => Enumerable.Range(0, n).Sum(i => Math.Pow(y[i] - Rational(cc, np, x[i]), 2));
      double s = sse(c);
      for (int it = 0; it < 50; it++) {
         var J = LA.Matrix<double>.Build.Dense(n, k);
         var r = LA.Vector<double>.Build.Dense(n);
         for (int i = 0; i < n; i++) {
            double den = 1, num = 0;
            for (int j = 1; j <= mq; j++) den += c[np + j] * Math.Pow(x[i], j);
            for (int j = 0; j <= np; j++) num += c[j] * Math.Pow(x[i], j);
            r[i] = y[i] - num / den;
            for (int j = 0; j <= np; j++) J[i, j] = Math.Pow(x[i], j) / den;
            for (int j = 1; j <= mq; j++) J[i, np + j] = -num * Math.Pow(x[i], j) / (den * den);
         }
         double[] step = J.Solve(r).ToArray(), c1 = c.Select((e, j) => e + step[j]).ToArray();
         double s1 = sse(c1);
         if (!(s1 < s)) break;
         bool done = s - s1 <= 1e-12 * s;
         c = c1;
         s = s1;
         if (done) break;
      }
      return c;
   }

   static double[] RationalArgs(object[] args, int count, out double[] x, out double[] y, out int np)
   {
      if (args.Length != count) AppException.Raise("wrong number of arguments");
      Table(args[0], args[1], out x, out y);
      np = (int)Scalar(args[count - 2], (uint)count - 1);
      return RationalFit(x, y, np, (int)Scalar(args[count - 1], (uint)count));
   }

   /// <summary>
   /// rationalfitnp(vx, vy, n, m): the coefficients [a0, ..., an, b1, ..., bm] of the rational function
   /// (a0 + a1 x + ... + an x^n) / (1 + b1 x + ... + bm x^m) fitted to the points by least squares.
   /// </summary>
   public static object rationalfitnp(object[] args)
   {
      double[] x, y;
      int np;
      return new MatVal(RationalArgs(args, 4, out x, out y, out np));
   }

   /// <summary>
   /// rationalfit(vx, vy, level, n, m): the fit of rationalfitnp with confidence intervals at the given
   /// level: one row [coefficient, lower, upper] for each of a0, ..., an, b1, ..., bm.
   /// </summary>
   public static object rationalfit(object[] args)
   {
      double[] x, y;
      int np;
      double[] c = RationalArgs(args, 5, out x, out y, out np);
      double level = Level(args[2], 3);
      Function F = DelegateFunction.make(new F<object, object, object>((t, p) =>
         new NumVal(Rational(Reals(p, 2), np, ((DimVal)t).asReal(1)))), 2);
      MatVal ci = Intervals(F, x, y, c, level), r = new MatVal(c.Length, 3);
      for (int j = 0; j < c.Length; j++) {
         r.set_real(j, 0, c[j]);
         r.set_real(j, 1, ci.get_real(j, 0));
         r.set_real(j, 2, ci.get_real(j, 1));
      }
      return r;
   }
}
}
