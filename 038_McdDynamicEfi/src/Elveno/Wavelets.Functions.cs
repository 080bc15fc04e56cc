using System;
using Mpl.Run;
using Mcd;
using MathNet.Numerics.LinearAlgebra;

namespace Elveno
{
/// <summary>
/// Father (scaling) and mother (wavelet) functions of a filter h, by the cascade algorithm: the
/// values at the integers solve phi(i) = sqrt(2) sum h[k] phi(2i-k) with sum phi(i) = 1, and each
/// halving of the grid follows from the same equation, down to steps of 2^-10 over the support
/// [0, L-1]; between grid points the values are interpolated linearly. The mother function is
/// psi(x) = sqrt(2) sum g[k] phi(2x-k), g[k] = (-1)^k hd[L-1-k], hd the filter's other column.
/// The dl functions are those of the dual (analysis) filter of a two-column pair; for a one-column
/// (orthogonal) filter they equal the others. x and y may be vectors or matrices of points.
/// </summary>
public partial struct Wavelets
{
   const int Res = 10;

   /// <summary>phi of f on the grid i 2^-Res, i = 0 .. (L-1) 2^Res.</summary>
   static double[] Cascade(double[] f)
   {
      int L = f.Length, S = 1 << Res;
      Matrix<double> A = Matrix<double>.Build.Dense(L + 2, L);
      Vector<double> b = Vector<double>.Build.Dense(L + 2);
      for (int i = 0; i < L; i++) {
         A[i, i] -= 1;
         for (int k = 0; k < L; k++)
            if (2 * i - k >= 0 && 2 * i - k < L) A[i, 2 * i - k] += Math.Sqrt(2) * f[k];
         A[L, i] = 1;
      }
      A[L + 1, L - 1] = 1;
      b[L] = 1;
      Vector<double> v = A.QR().Solve(b);
      double[] t = new double[(L - 1) * S + 1];
      for (int i = 0; i < L; i++) t[i * S] = v[i];
      for (int step = S / 2; step >= 1; step /= 2)
         for (int i = step; i < t.Length; i += 2 * step) {
            double s = 0;
            for (int k = 0; k < L; k++) {
               int j = 2 * i - k * S;
               if (j >= 0 && j < t.Length) s += f[k] * t[j];
            }
            t[i] = Math.Sqrt(2) * s;
         }
      foreach (double y in t)
         if (!(Math.Abs(y) < 1e6)) AppException.Raise("the filter has no bounded father function", 1);
      return t;
   }

   /// <summary>The basic father (mother false) or mother function of the filter pair, with derivative order d.</summary>
   sealed class Basic
   {
      readonly double[] t;
      readonly int L;

      public Basic(object h, uint arg, bool dual, bool mother, int d)
      {
         double[][] f = Filter(h, arg);
         double[] p = f[dual ? 1 : 0], q = f[dual ? 0 : 1], phi = Cascade(p);
         L = p.Length;
         if (mother) {
            int S = 1 << Res;
            t = new double[phi.Length];
            for (int i = 0; i < t.Length; i++)
               for (int k = 0; k < L; k++) {
                  int j = 2 * i - k * S;
                  if (j >= 0 && j < phi.Length) t[i] += Math.Sqrt(2) * (k % 2 == 0 ? 1 : -1) * q[L - 1 - k] * phi[j];
               }
         } else t = phi;
         for (int o = 0; o < d; o++) {
            double[] u = new double[t.Length];
            for (int i = 0; i < t.Length; i++)
               u[i] = ((i + 1 < t.Length ? t[i + 1] : 0) - (i > 0 ? t[i - 1] : 0)) * (1 << Res) / 2;
            t = u;
         }
      }

      public double this[double x]
      {
         get {
            double u = x * (1 << Res);
            if (u < 0 || u > t.Length - 1) return 0;
            int i = Math.Min((int)u, t.Length - 2);
            return t[i] + (u - i) * (t[i + 1] - t[i]);
         }
      }

      public int Support { get { return L - 1; } }

      /// <summary>2^(j/2) F(2^j x - k), periodised with period 1 when periodic.</summary>
      public double At(double x, int j, int k, bool periodic)
      {
         double sc = Math.Pow(2, j), s = 0;
         if (!periodic) return Math.Sqrt(sc) * this[sc * x - k];
         double u = x - Math.Floor(x);
         for (int q = (int)Math.Floor((k - sc * u) / sc) - 1; sc * (u + q) - k <= Support; q++) s += this[sc * (u + q) - k];
         return Math.Sqrt(sc) * s;
      }
   }

   static double Real(object a, uint arg) { return ((DimVal)a).asReal(arg); }

   static int Opt(object a, int def, uint arg) { return a == null ? def : Int(a, arg); }

   /// <summary>g at each point of x (a number, or a matrix of numbers: the result has its shape).</summary>
   static object Map(object x, Func<double, double> g)
   {
      MatVal m = x as MatVal;
      if (m == null) return new NumVal(g(Real(x, 2)));
      MatVal r = new MatVal(m.Rows, m.Cols);
      for (int c = 0; c < m.Cols; c++)
         for (int i = 0; i < m.Rows; i++) r.set_real(i, c, g(m.get_real_mixed(i, c)));
      return r;
   }

   /// <summary>g at each pair of x and y (numbers, or matrices of one shape).</summary>
   static object Map2(object x, object y, Func<double, double, double> g)
   {
      MatVal mx = x as MatVal, my = y as MatVal;
      if (mx == null && my == null) return new NumVal(g(Real(x, 2), Real(y, 3)));
      MatVal s = mx ?? my;
      if (mx != null && my != null && (mx.Rows != my.Rows || mx.Cols != my.Cols)) AppException.Raise("must have the shape of x", 3);
      MatVal r = new MatVal(s.Rows, s.Cols);
      for (int c = 0; c < s.Cols; c++)
         for (int i = 0; i < s.Rows; i++)
            r.set_real(i, c, g(mx == null ? Real(x, 2) : mx.get_real_mixed(i, c), my == null ? Real(y, 3) : my.get_real_mixed(i, c)));
      return r;
   }

   static object Line(object h, object x, object j, object k, bool dual, bool mother)
   {
      Basic f = new Basic(h, 1, dual, mother, 0);
      int lj = Opt(j, 0, 3), lk = Opt(k, 0, 4);
      return Map(x, t => f.At(t, lj, lk, false));
   }

   static object Plane(object h, object x, object y, int d, object j, object kx, object ky, bool dual)
   {
      Basic phi = new Basic(h, 1, dual, false, 0), psi = d == 0 ? null : new Basic(h, 1, dual, true, 0);
      Basic fx = d == 1 || d == 3 ? psi : phi, fy = d >= 2 ? psi : phi;
      int lj = Opt(j, 0, 4), lx = Opt(kx, 0, 5), ly = Opt(ky, 0, 6);
      return Map2(x, y, (a, b) => fx.At(a, lj, lx, false) * fy.At(b, lj, ly, false));
   }

   static int Orient(object d, uint arg)
   {
      int o = Int(d, arg);
      if (o < 1 || o > 3) AppException.Raise("must be 1, 2 or 3", arg);
      return o;
   }

   /// <summary>father(h, x, [j, k]) = 2^(j/2) phi(2^j x - k) (j and k 0 when left out).</summary>
   public static object father(object h, object x, object j, object k) { return Line(h, x, j, k, false, false); }
   /// <summary>mother(h, x, [j, k]) = 2^(j/2) psi(2^j x - k).</summary>
   public static object mother(object h, object x, object j, object k) { return Line(h, x, j, k, false, true); }
   /// <summary>dlfather(h, x, [j, k]): father of the dual filter.</summary>
   public static object dlfather(object h, object x, object j, object k) { return Line(h, x, j, k, true, false); }
   /// <summary>dlmother(h, x, [j, k]): mother of the dual filter.</summary>
   public static object dlmother(object h, object x, object j, object k) { return Line(h, x, j, k, true, true); }

   /// <summary>father2d(h, x, y, [j, kx, ky]) = father(h, x, j, kx) father(h, y, j, ky).</summary>
   public static object father2d(object h, object x, object y, object j, object kx, object ky) { return Plane(h, x, y, 0, j, kx, ky, false); }
   public static object dlfather2d(object h, object x, object y, object j, object kx, object ky) { return Plane(h, x, y, 0, j, kx, ky, true); }

   /// <summary>
   /// mother2d(h, x, y, d, [j, kx, ky]): the 2-D wavelet of orientation d: 1 psi(x) phi(y),
   /// 2 phi(x) psi(y), 3 psi(x) psi(y), each at scale j and shifts kx, ky.
   /// </summary>
   public static object mother2d(object h, object x, object y, object d, object j, object kx, object ky) { return Plane(h, x, y, Orient(d, 4), j, kx, ky, false); }
   public static object dlmother2d(object h, object x, object y, object d, object j, object kx, object ky) { return Plane(h, x, y, Orient(d, 4), j, kx, ky, true); }

   static void Interval(object a, object b, out double lo, out double width, uint arg)
   {
      lo = a == null ? 0 : Real(a, arg);
      width = (b == null ? 1 : Real(b, arg + 1)) - lo;
      if (!(width > 0)) AppException.Raise("must be above the interval's start", arg + 1);
   }

   static int Kind(object t, uint arg)
   {
      int k = Int(t, arg);
      if (k != 0 && k != 1) AppException.Raise("must be 0 (father) or 1 (mother)", arg);
      return k;
   }

   static object Periodic(object h, object x, object j, object k, object t, object a, object b, bool dual)
   {
      Basic f = new Basic(h, 1, dual, Kind(t, 5) == 1, 0);
      int lj = Int(j, 3), lk = Int(k, 4);
      double lo, w;
      Interval(a, b, out lo, out w, 6);
      return Map(x, u => f.At((u - lo) / w, lj, lk, true) / Math.Sqrt(w));
   }

   static object Periodic2(object h, object x, object y, object j, object kx, object ky, object tx, object ty, object a, object b, bool dual)
   {
      Basic fx = new Basic(h, 1, dual, Kind(tx, 7) == 1, 0), fy = new Basic(h, 1, dual, Kind(ty, 8) == 1, 0);
      int lj = Int(j, 4), lx = Int(kx, 5), ly = Int(ky, 6);
      double lo, w;
      Interval(a, b, out lo, out w, 9);
      return Map2(x, y, (u, v) => fx.At((u - lo) / w, lj, lx, true) * fy.At((v - lo) / w, lj, ly, true) / w);
   }

   /// <summary>
   /// wavelet(h, x, j, k, t, [a, b]): the basis function of the periodic transform on [a, b]
   /// (default [0, 1]) of scale j and shift k, father (t = 0) or mother (t = 1), unit L2 norm there.
   /// </summary>
   public static object wavelet(object h, object x, object j, object k, object t, object a, object b) { return Periodic(h, x, j, k, t, a, b, false); }
   public static object dlwavelet(object h, object x, object j, object k, object t, object a, object b) { return Periodic(h, x, j, k, t, a, b, true); }

   /// <summary>
   /// wavelet2d(h, x, y, j, kx, ky, tx, ty, [a, b]): the product of wavelet(h, x, j, kx, tx, a, b)
   /// and wavelet(h, y, j, ky, ty, a, b), on the square [a, b]^2.
   /// </summary>
   public static object wavelet2d(object h, object x, object y, object j, object kx, object ky, object tx, object ty, object a, object b) { return Periodic2(h, x, y, j, kx, ky, tx, ty, a, b, false); }
   public static object dlwavelet2d(object h, object x, object y, object j, object kx, object ky, object tx, object ty, object a, object b) { return Periodic2(h, x, y, j, kx, ky, tx, ty, a, b, true); }

   /// <summary>sum over i of v[i mod n] F(u - i), F the (derivative of the) father function.</summary>
   static double Expand(double[] v, Basic f, double u)
   {
      int n = v.Length, top = (int)Math.Floor(u);
      double s = 0;
      for (int i = top - f.Support; i <= top; i++) s += v[(i % n + n) % n] * f[u - i];
      return s;
   }

   static object Terp(object h, object w, object levels, object x, object d, object a, object b, bool samples)
   {
      double[] v = ((MatVal)idwt(w, levels, h, null, null)).real_column(0);
      int p = Int(d, 5);
      if (p < 0 || p > 4) AppException.Raise("must be a derivative order from 0 to 4", 5);
      Basic f = new Basic(h, 1, false, false, p);
      double lo = 0, width = v.Length;
      if (!samples) Interval(a, b, out lo, out width, 6);
      double scale = Math.Pow(v.Length / width, p);
      return Map(x, u => scale * Expand(v, f, (u - lo) / width * v.Length));
   }

   /// <summary>
   /// waveterp(h, w, L, x, p, [a, b]): the p-th derivative (p 0 to 4) at x of the periodic function
   /// on [a, b] (default [0, 1]) that the transform w (dwt over L levels with h) of n samples
   /// represents: sum v[i] phi(n (x-a)/(b-a) - i), v = idwt(w, L, h).
   /// </summary>
   public static object waveterp(object h, object w, object levels, object x, object p, object a, object b) { return Terp(h, w, levels, x, p, a, b, false); }

   /// <summary>swaveterp(h, w, L, x, p): as waveterp, with x counted in samples (sample i at x = i).</summary>
   public static object swaveterp(object h, object w, object levels, object x, object p) { return Terp(h, w, levels, x, p, null, null, true); }

   static object Terp2(object h, object w, object levels, object x, object y, object dx, object dy, object a, object b, bool samples)
   {
      MatVal m = new MatVal(Matrix2(w, 2));
      int L = Int(levels, 3), R = m.Rows, C = m.Cols;
      if (R < 2 || (R & (R - 1)) != 0 || C < 2 || (C & (C - 1)) != 0) AppException.Raise("must have 2^m rows and 2^k columns", 2);
      if (L < 0 || (R >> L) < 1 || (C >> L) < 1) AppException.Raise("too many levels for the data", 3);
      double[][] f = Filter(h, 1);
      double[][] g = new double[R][];
      for (int i = 0; i < R; i++) { g[i] = new double[C]; for (int c = 0; c < C; c++) g[i][c] = m.get_real(i, c); }
      for (int k = L - 1; k >= 0; k--) {
         int r = R >> k, c = C >> k;
         double[] col = new double[r];
         for (int q = 0; q < c; q++) {
            for (int i = 0; i < r; i++) col[i] = g[i][q];
            Step(col, r, f, false);
            for (int i = 0; i < r; i++) g[i][q] = col[i];
         }
         for (int i = 0; i < r; i++) Step(g[i], c, f, false);
      }
      int px = Int(dx, 6), py = Int(dy, 7);
      if (px < 0 || px > 4) AppException.Raise("must be a derivative order from 0 to 4", 6);
      if (py < 0 || py > 4) AppException.Raise("must be a derivative order from 0 to 4", 7);
      Basic bx = new Basic(h, 1, false, false, px), by = new Basic(h, 1, false, false, py);
      double lo = 0, wx = R, wy = C;
      if (!samples) { Interval(a, b, out lo, out wx, 8); wy = wx; }
      double scale = Math.Pow(R / wx, px) * Math.Pow(C / wy, py);
      return Map2(x, y, (u, v) => {
         double s = 0, uu = (u - lo) / wx * R, vv = (v - lo) / wy * C;
         int tu = (int)Math.Floor(uu);
         for (int i = tu - bx.Support; i <= tu; i++) {
            double fx = bx[uu - i];
            if (fx != 0) s += fx * Expand(g[(i % R + R) % R], by, vv);
         }
         return scale * s;
      });
   }

   /// <summary>
   /// waveterp2d(h, w, L, x, y, px, py, [a, b]): the derivative of orders px in x (the row index)
   /// and py in y (the column index) of the periodic function on [a, b]^2 that the 2-D transform w
   /// (smooth block top left, L levels, rows then columns) represents.
   /// </summary>
   public static object waveterp2d(object h, object w, object levels, object x, object y, object px, object py, object a, object b) { return Terp2(h, w, levels, x, y, px, py, a, b, false); }

   /// <summary>swaveterp2d(h, w, L, x, y, px, py): as waveterp2d, with x and y counted in samples.</summary>
   public static object swaveterp2d(object h, object w, object levels, object x, object y, object px, object py) { return Terp2(h, w, levels, x, y, px, py, null, null, true); }
}
}
