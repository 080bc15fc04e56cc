using System;
using System.Collections.Generic;
using System.Numerics;
using Mpl.Run;
using Mcd;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

namespace Elveno
{
/// <summary>
/// Wavelet filters beside daublet: symmlets, coiflets, Battle-Lemarie and biorthogonal spline
/// filters. Each is returned as a column that sums to sqrt(2), ready for dwt and the rest.
/// </summary>
public partial struct Wavelets
{
   /// <summary>
   /// The n coefficients (n even, 2 to 20) of the least asymmetric Daubechies filter (symmlet) with
   /// n/2 vanishing moments: of the spectral factors of daublet's half-band polynomial, the one whose
   /// phase lies nearest a straight line over (0, pi).
   /// </summary>
   public static object symmlet(object n)
   {
      int len = Int(n, 1);
      if (len < 2 || len % 2 != 0 || len > 20) AppException.Raise("must be an even integer from 2 to 20", 1);
      int N = len / 2;
      // roots of the half-band polynomial in y = sin^2(w/2); a conjugate pair is one choice
      List<Complex> ys = new List<Complex>();
      if (N > 1) {
         double[] p = new double[N];
         for (int k = 0; k < N; k++) p[k] = SpecialFunctions.Binomial(N - 1 + k, k);
         foreach (Complex y in FindRoots.Polynomial(p))
            if (y.Imaginary > -1e-9) ys.Add(y);
      }
      double best = double.MaxValue;
      double[] r = null;
      for (int mask = 0; mask < 1 << ys.Count; mask++) {
         Complex[] h = { 1 };
         for (int k = 0; k < N; k++) h = Times(h, new Complex[] { 1, 1 });
         for (int i = 0; i < ys.Count; i++) {
            Complex b = 2 - 4 * ys[i], d = Complex.Sqrt(b * b - 4), z = (b + d) / 2;
            if ((z.Magnitude > 1) != ((mask >> i & 1) == 1)) z = (b - d) / 2;
            h = Times(h, new Complex[] { -z, 1 });
            if (Math.Abs(ys[i].Imaginary) > 1e-9)
               h = Times(h, new Complex[] { -Complex.Conjugate(z), 1 });
         }
         double[] f = new double[len];
         double sum = 0;
         for (int k = 0; k < len; k++) sum += h[k].Real;
         for (int k = 0; k < len; k++) f[k] = h[len - 1 - k].Real * Math.Sqrt(2) / sum;
         double c = PhaseError(f);
         if (c < best - 1e-12) { best = c; r = f; }
      }
      return new MatVal(r);
   }

   /// <summary>Squared distance of the unwrapped phase of f from its best line through 0.</summary>
   static double PhaseError(double[] f)
   {
      const int M = 60;
      double[] w = new double[M], ph = new double[M];
      double prev = 0, sxy = 0, sxx = 0;
      for (int i = 0; i < M; i++) {
         w[i] = Math.PI * (i + 1) / 64;
         Complex H = 0;
         for (int k = 0; k < f.Length; k++) H += f[k] * Complex.Exp(new Complex(0, -k * w[i]));
         double a = H.Phase;
         while (a - prev > Math.PI) a -= 2 * Math.PI;
         while (a - prev < -Math.PI) a += 2 * Math.PI;
         ph[i] = prev = a;
         sxy += w[i] * a; sxx += w[i] * w[i];
      }
      double t = sxy / sxx, e = 0;
      for (int i = 0; i < M; i++) e += (ph[i] - t * w[i]) * (ph[i] - t * w[i]);
      return e;
   }

   /// <summary>
   /// The n = 6K coefficients (K from 1 to 3) of a coiflet: an orthonormal filter whose wavelet has
   /// 2K vanishing moments and whose scaling function has 2K-1 vanishing moments about coefficient
   /// 2K, found by Levenberg-Marquardt on those equations.
   /// </summary>
   public static object coiflet(object n)
   {
      int len = Int(n, 1);
      if (len < 6 || len % 6 != 0 || len > 18) AppException.Raise("must be 6, 12 or 18", 1);
      double[] h = { Math.Sqrt(2) / 4, Math.Sqrt(2) / 2, Math.Sqrt(2) / 4 };
      for (int K = 1; K <= len / 6; K++) {
         // start from the coiflet of the order below, its centre moved to coefficient 2K
         double[] t = new double[6 * K];
         for (int i = 0; i < h.Length; i++) t[i + 2 * K - 1 - (h.Length == 3 ? 0 : 2 * K - 3)] = h[i];
         h = SolveCoiflet(t, K);
         if (h == null) AppException.Raise("no coiflet of this length was found", 1);
      }
      return new MatVal(h);
   }

   static double[] SolveCoiflet(double[] h, int K)
   {
      int len = h.Length;
      double lambda = 1e-3;
      double[] F = CoifletEquations(h, K, out Matrix<double> J);
      for (int it = 0; it < 2000 && Norm(F) > 1e-14; it++) {
         Matrix<double> A = J.TransposeThisAndMultiply(J) + lambda * Matrix<double>.Build.DenseIdentity(len);
         MathNet.Numerics.LinearAlgebra.Vector<double> step = A.Solve(J.TransposeThisAndMultiply(MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(F)));
         double[] t = new double[len];
         for (int i = 0; i < len; i++) t[i] = h[i] - step[i];
         double[] Ft = CoifletEquations(t, K, out Matrix<double> Jt);
         if (Norm(Ft) < Norm(F)) { h = t; F = Ft; J = Jt; lambda = Math.Max(lambda / 3, 1e-12); }
         else lambda *= 4;
      }
      return Norm(F) > 1e-8 ? null : h;
   }

   static double Norm(double[] v) { double s = 0; foreach (double x in v) s += x * x; return Math.Sqrt(s); }

   static double[] CoifletEquations(double[] h, int K, out Matrix<double> J)
   {
      int L = h.Length, rows = 1 + 3 * K + 2 * K + 2 * K - 1, r = 0;
      double[] F = new double[rows];
      J = Matrix<double>.Build.Dense(rows, L);
      for (int k = 0; k < L; k++) { F[r] += h[k]; J[r, k] = 1; }
      F[r++] -= Math.Sqrt(2);
      for (int m = 0; m < 3 * K; m++, r++) {
         for (int k = 0; k + 2 * m < L; k++) {
            F[r] += h[k] * h[k + 2 * m];
            J[r, k] += h[k + 2 * m];
            J[r, k + 2 * m] += h[k];
         }
         if (m == 0) F[r] -= 1;
      }
      for (int p = 0; p < 2 * K; p++, r++)
         for (int k = 0; k < L; k++) {
            double c = (k % 2 == 0 ? 1 : -1) * Math.Pow(k - 2 * K, p);
            F[r] += c * h[k]; J[r, k] = c;
         }
      for (int p = 1; p < 2 * K; p++, r++)
         for (int k = 0; k < L; k++) {
            double c = Math.Pow(k - 2 * K, p);
            F[r] += c * h[k]; J[r, k] = c;
         }
      return F;
   }

   /// <summary>
   /// The Battle-Lemarie filter of the orthonormal spline wavelet of degree m (0 to 5), from its
   /// transform sqrt(2) ((1+e^-iw)/2)^(m+1) sqrt(E(w)/E(2w)), E the symbol of the B-spline of degree
   /// 2m+1 at the integers; the symmetric coefficients above 1e-7 are kept, to an even length.
   /// </summary>
   public static object bl(object m)
   {
      int d = Int(m, 1);
      if (d < 0 || d > 5) AppException.Raise("must be an integer from 0 to 5", 1);
      const int N = 2048, T = 80;
      double[] b = new double[2 * d + 3];
      for (int k = -d - 1; k <= d + 1; k++) b[k + d + 1] = CenteredBspline(2 * d + 1, k);
      Func<double, double> E = w => {
         double s = 0;
         for (int k = -d - 1; k <= d + 1; k++) s += b[k + d + 1] * Math.Cos(k * w);
         return s;
      };
      Complex[] H = new Complex[N];
      for (int j = 0; j < N; j++) {
         double w = 2 * Math.PI * j / N;
         H[j] = Complex.Pow((1 + Complex.Exp(new Complex(0, -w))) / 2, d + 1) * Math.Sqrt(E(w) / E(2 * w));
      }
      // centre of symmetry (d+1)/2: taps c-T..c+T+1 hold all that matters
      int lo = (d + 1) / 2 - T, count = 2 * T + 2 + (d + 1) % 2;
      double[] h = new double[count];
      for (int i = 0; i < count; i++) {
         Complex s = 0;
         for (int j = 0; j < N; j++) s += H[j] * Complex.Exp(new Complex(0, 2 * Math.PI * j * (lo + i) / (double)N));
         h[i] = s.Real / N;
      }
      int first = 0, last = count - 1;
      while (Math.Abs(h[first]) < 1e-7 && Math.Abs(h[last]) < 1e-7) { first++; last--; }
      if ((last - first) % 2 == 0) last++;
      double[] r = new double[last - first + 1];
      double sum = 0;
      for (int i = 0; i < r.Length; i++) sum += r[i] = h[first + i];
      for (int i = 0; i < r.Length; i++) r[i] *= Math.Sqrt(2) / sum;
      return new MatVal(r);
   }

   /// <summary>The B-spline of degree d centred on 0, at x.</summary>
   static double CenteredBspline(int d, double x)
   {
      double s = 0;
      for (int j = 0; j <= d + 1; j++) {
         double t = x + (d + 1) / 2.0 - j;
         if (t > 0) s += (j % 2 == 0 ? 1 : -1) * SpecialFunctions.Binomial(d + 1, j) * Math.Pow(t, d);
      }
      return s / SpecialFunctions.Factorial(d);
   }

   /// <summary>
   /// The biorthogonal spline (Cohen-Daubechies-Feauveau) filter pair of orders m and mt (m + mt
   /// even): two columns of one even length with a common centre, first the synthesis filter
   /// sqrt(2) ((1+z)/2)^m, whose father function is the B-spline of degree m-1, then the analysis
   /// filter sqrt(2) ((1+z)/2)^mt sum(k&lt;l) C(l-1+k,k) (-(1-z)^2/4)^k z^(l-1-k), l = (m+mt)/2.
   /// dwt and idwt take the pair; the dl functions use its analysis filter.
   /// </summary>
   public static object Bspline(object m, object mt)
   {
      int a = Int(m, 1), b = Int(mt, 2);
      if (a < 1 || a > 12) AppException.Raise("must be an integer from 1 to 12", 1);
      if (b < 1 || b > 12 || (a + b) % 2 != 0) AppException.Raise("must be an integer from 1 to 12, of m's parity", 2);
      int l = (a + b) / 2;
      Complex[] p = { Math.Sqrt(2) }, q = { Math.Sqrt(2) }, s = { 0 };
      for (int k = 0; k < a; k++) p = Times(p, new Complex[] { 0.5, 0.5 });
      for (int k = 0; k < b; k++) q = Times(q, new Complex[] { 0.5, 0.5 });
      for (int k = 0; k < l; k++) {
         Complex[] t = { SpecialFunctions.Binomial(l - 1 + k, k) };
         for (int i = 0; i < k; i++) t = Times(t, new Complex[] { -0.25, 0.5, -0.25 });
         Complex[] u = new Complex[2 * l - 1];
         for (int i = 0; i < t.Length; i++) u[i + l - 1 - k] = t[i];
         s = s.Length == 1 ? u : Add(s, u);
      }
      q = Times(q, s);
      int L = Math.Max(p.Length, q.Length);
      if (L % 2 == 1) L++;
      MatVal r = new MatVal(L, 2);
      int c = (L - 1) / 2;  // p and q are centred on a/2 and (q.Length-1)/2, of the same parity
      for (int i = 0; i < p.Length; i++) r.set_real(c - a / 2 + i, 0, p[i].Real);
      for (int i = 0; i < q.Length; i++) r.set_real(c - (q.Length - 1) / 2 + i, 1, q[i].Real);
      return r;
   }

   static Complex[] Add(Complex[] a, Complex[] b)
   {
      Complex[] r = new Complex[Math.Max(a.Length, b.Length)];
      for (int i = 0; i < a.Length; i++) r[i] += a[i];
      for (int i = 0; i < b.Length; i++) r[i] += b[i];
      return r;
   }
}
}
