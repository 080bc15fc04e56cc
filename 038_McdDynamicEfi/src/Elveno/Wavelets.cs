using System;
using System.Numerics;
using Mpl.Run;
using Mcd;
using MathNet.Numerics;

namespace Elveno
{
/// <summary>
/// The discrete wavelet transform the built-in table binds (first part): Daubechies filters,
/// dwt/idwt over a periodic pyramid, and the smooth and detail parts of a transform. A transform of
/// n = 2^m values holds the smooth terms of its last level first, then the details from the coarsest
/// level to the finest: the details of level j (1 the finest) are the n/2^j values from n/2^j on.
/// </summary>
public partial struct Wavelets
{
   static double[] Vector(object a, uint arg)
   {
      MatVal m = a as MatVal;
      if (m == null || !m.IsUniformScalar) AppException.Raise("must be scalar matrix", arg);
      m.assertRealVector(arg);
      return m.real_column(0);
   }

   static int Int(object a, uint arg) { return ((DimVal)a).asInt(arg); }

   static MatVal Column(double[] x, object like)
   {
      MatVal r = new MatVal(x);
      r.m_dim = DimVal.DimOf(like);
      return r;
   }

   /// <summary>
   /// The n coefficients (n even) of Daubechies' extremal-phase filter with n/2 vanishing moments,
   /// by spectral factorisation of the half-band polynomial, roots inside the unit circle kept.
   /// </summary>
   public static object daublet(object n)
   {
      int len = Int(n, 1);
      if (len < 2 || len % 2 != 0 || len > 40) AppException.Raise("must be an even integer from 2 to 40", 1);
      int N = len / 2;
      double[] p = new double[N];
      for (int k = 0; k < N; k++) p[k] = SpecialFunctions.Binomial(N - 1 + k, k);
      Complex[] h = { 1 };
      for (int k = 0; k < N; k++) h = Times(h, new Complex[] { 1, 1 });
      if (N > 1)
         foreach (Complex y in FindRoots.Polynomial(p)) {
            Complex b = 2 - 4 * y, d = Complex.Sqrt(b * b - 4), z = (b + d) / 2;
            if (z.Magnitude > 1) z = (b - d) / 2;
            h = Times(h, new Complex[] { -z, 1 });
         }
      double sum = 0;
      foreach (Complex c in h) sum += c.Real;
      double[] r = new double[len];
      for (int k = 0; k < len; k++) r[k] = h[len - 1 - k].Real * Math.Sqrt(2) / sum;
      return new MatVal(r);
   }

   static Complex[] Times(Complex[] a, Complex[] b)
   {
      Complex[] r = new Complex[a.Length + b.Length - 1];
      for (int i = 0; i < a.Length; i++)
         for (int j = 0; j < b.Length; j++) r[i + j] += a[i] * b[j];
      return r;
   }

   /// <summary>
   /// One periodic analysis (forward) or synthesis step over the first len values of x with the
   /// low-pass filter h and its quadrature mirror g[k] = (-1)^k h[L-1-k]; h is a column, or two
   /// columns of one length (a biorthogonal pair: the synthesis filter, then the analysis filter).
   /// </summary>
   static void Step(double[] x, int len, double[][] h, bool forward)
   {
      int half = len / 2, L = h[0].Length;
      double[] w = new double[len], a = h[forward ? 1 : 0], b = h[forward ? 0 : 1];
      for (int i = 0; i < half; i++)
         for (int k = 0; k < L; k++) {
            int j = ((2 * i + k) % len + len) % len;
            double g = (k % 2 == 0 ? 1 : -1) * b[L - 1 - k];
            if (forward) {
               w[i] += a[k] * x[j];
               w[half + i] += g * x[j];
            } else w[j] += a[k] * x[i] + g * x[half + i];
         }
      Array.Copy(w, x, len);
   }

   /// <summary>The filter argument: one column (orthogonal) or two (synthesis, analysis).</summary>
   static double[][] Filter(object h, uint arg)
   {
      MatVal m = h as MatVal;
      if (m == null || !m.IsUniformScalar || m.Cols > 2 || m.Rows < 2) AppException.Raise("must be a filter of one or two columns", arg);
      m.assertRealMatrix(arg);
      return new double[][] { m.real_column(0), m.real_column(m.Cols - 1) };
   }

   static double[] Signal(object v, object levels, out int L)
   {
      double[] x = Vector(v, 1);
      int n = x.Length;
      L = Int(levels, 2);
      if (n < 2 || (n & (n - 1)) != 0) AppException.Raise("must have 2^m elements", 1);
      if (L < 0 || (n >> L) < 1) AppException.Raise("too many levels for the data", 2);
      return x;
   }

   /// <summary>
   /// The transform of v over L levels with filter h; the last two arguments, that the table
   /// leaves optional, are not read.
   /// </summary>
   public static object dwt(object v, object levels, object h, object a4, object a5)
   {
      int L;
      double[] x = Signal(v, levels, out L);
      double[][] f = Filter(h, 3);
      for (int k = 0, len = x.Length; k < L; k++, len /= 2) Step(x, len, f, true);
      return Column(x, v);
   }

   public static object idwt(object w, object levels, object h, object a4, object a5)
   {
      int L;
      double[] x = Signal(w, levels, out L);
      double[][] f = Filter(h, 3);
      for (int k = L - 1; k >= 0; k--) Step(x, x.Length >> k, f, false);
      return Column(x, w);
   }

   static void Part(double[] x, int j, bool smooth, out int start, out int count)
   {
      count = x.Length >> j;
      start = smooth ? 0 : count;
      if (j < (smooth ? 0 : 1) || count < 1) AppException.Raise("level out of range", 2);
   }

   static object Get(object w, object level, bool smooth)
   {
      double[] x = Vector(w, 1);
      int start, count;
      Part(x, Int(level, 2), smooth, out start, out count);
      double[] r = new double[count];
      Array.Copy(x, start, r, 0, count);
      return Column(r, w);
   }

   static object Put(object w, object level, object part, bool smooth)
   {
      double[] x = Vector(w, 1), y = Vector(part, 3);
      int start, count;
      Part(x, Int(level, 2), smooth, out start, out count);
      if (y.Length != count) AppException.Raise("must have " + count + " elements", 3);
      Array.Copy(y, 0, x, start, count);
      return Column(x, w);
   }

   public static object get_detail(object w, object j) { return Get(w, j, false); }
   public static object get_smooth(object w, object j) { return Get(w, j, true); }
   public static object put_detail(object w, object j, object d) { return Put(w, j, d, false); }
   public static object put_smooth(object w, object j, object s) { return Put(w, j, s, true); }
}
}
