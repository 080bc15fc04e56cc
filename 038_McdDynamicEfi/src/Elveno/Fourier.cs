using System;
using System.Numerics;
using Mpl.Run;
using Mcd;
using MathNet.Numerics.IntegralTransforms;

namespace Elveno
{
/// <summary>
/// The Fourier transforms the built-in table binds, over MathNet.Numerics' FFT. fft/ifft and
/// cfft/icfft take the positive exponent forward and scale by 1/sqrt(n) both ways; FFT/IFFT and
/// CFFT/ICFFT take the negative exponent forward and scale by 1/n forward only; gfft/gifft (and
/// gfftr/gifftr for real data) take the negative exponent forward and scale by 1/n backward. The
/// real transforms give (and take back) the n/2 + 1 leading terms; cfft and its kin transform a
/// matrix in two dimensions. wave/iwave are the Daubechies 4-coefficient wavelet pyramid.
/// </summary>
public partial struct Fourier
{
   const int Plus = 1, Minus = -1;

   public static object fft(object v) { return RealForward(v, Plus, 2, true); }
   public static object FFT(object v) { return RealForward(v, Minus, 1, true); }
   public static object gfftr(object v) { return RealForward(v, Minus, 0, false); }
   public static object ifft(object v) { return RealBackward(v, Minus, 2); }
   public static object IFFT(object v) { return RealBackward(v, Plus, 0); }
   public static object gifftr(object v) { return RealBackward(v, Plus, 1); }
   public static object cfft(object a) { return Full(a, Plus, 2); }
   public static object icfft(object a) { return Full(a, Minus, 2); }
   public static object CFFT(object a) { return Full(a, Minus, 1); }
   public static object ICFFT(object a) { return Full(a, Plus, 0); }
   public static object gfft(object a) { return Full(a, Minus, 0); }
   public static object gifft(object a) { return Full(a, Plus, 1); }

   static MatVal Numbers(object a)
   {
      MatVal m = a as MatVal;
      if (m == null || !m.IsUniformScalar) AppException.Raise("must be scalar matrix", 1);
      return m;
   }

   static Complex[] Column(MatVal m, int c)
   {
      Complex[] x = new Complex[m.Rows];
      for (int i = 0; i < x.Length; i++) x[i] = new Complex(m.get_real(i, c), m.get_imag(i, c));
      return x;
   }

   /// <summary>
   /// The DFT of x with exponent sign s, scaled by 1/sqrt(n) (scale 2), 1/n (scale 1) or not (0).
   /// </summary>
   static void Transform(Complex[] x, int sign, int scale)
   {
      Fourier_(x, sign);
      double f = scale == 2 ? 1.0 / Math.Sqrt(x.Length) : scale == 1 ? 1.0 / x.Length : 1.0;
      for (int i = 0; i < x.Length; i++) x[i] *= f;
   }

   static void Fourier_(Complex[] x, int sign)
   {
      if (x.Length > 1) MathNet.Numerics.IntegralTransforms.Fourier.Forward(x, sign > 0 ? FourierOptions.InverseExponent | FourierOptions.NoScaling : FourierOptions.NoScaling);
   }

   static object RealForward(object a, int sign, int scale, bool pow2)
   {
      MatVal m = Numbers(a);
      m.assertRealVector(1);
      int n = m.Rows;
      if (n < 2 || pow2 && (n & (n - 1)) != 0) AppException.Raise(pow2 ? "must have 2^m elements" : "must have at least two elements", 1);
      Complex[] x = Column(m, 0);
      Transform(x, sign, scale);
      MatVal r = new MatVal(n / 2 + 1, 1, true);
      for (int i = 0; i <= n / 2; i++) r.set_Item(i, 0, x[i].Real, x[i].Imaginary, m.m_dim);
      return r;
   }

   /// <summary>
   /// The real vector of 2(k - 1) elements whose spectrum begins with the k terms of a, the rest
   /// being their conjugates.
   /// </summary>
   static object RealBackward(object a, int sign, int scale)
   {
      MatVal m = Numbers(a);
      if (m.Cols != 1 || m.Rows < 2) AppException.Raise("must be vector", 1);
      int n = 2 * (m.Rows - 1);
      Complex[] x = new Complex[n];
      for (int i = 0; i < m.Rows; i++) {
         x[i] = new Complex(m.get_real(i, 0), m.get_imag(i, 0));
         if (i > 0 && i < n - i) x[n - i] = Complex.Conjugate(x[i]);
      }
      Transform(x, sign, scale);
      MatVal r = new MatVal(n, 1);
      for (int i = 0; i < n; i++) r.m_rarr[i] = x[i].Real;
      r.m_dim = m.m_dim;
      return r;
   }

   /// <summary>
   /// A vector transformed whole; a matrix along its columns, then along its rows.
   /// </summary>
   static object Full(object a, int sign, int scale)
   {
      MatVal m = Numbers(a);
      int rows = m.Rows, cols = m.Cols;
      Complex[][] c = new Complex[cols][];
      for (int j = 0; j < cols; j++) {
         c[j] = Column(m, j);
         Transform(c[j], sign, scale);
      }
      if (cols > 1)
         for (int i = 0; i < rows; i++) {
            Complex[] row = new Complex[cols];
            for (int j = 0; j < cols; j++) row[j] = c[j][i];
            Transform(row, sign, scale);
            for (int j = 0; j < cols; j++) c[j][i] = row[j];
         }
      MatVal r = new MatVal(rows, cols, true);
      for (int j = 0; j < cols; j++)
         for (int i = 0; i < rows; i++) r.set_Item(i, j, c[j][i].Real, c[j][i].Imaginary, m.m_dim);
      return r;
   }

   static readonly double[] D4 = {
      (1 + 1.7320508075688772) / (4 * 1.4142135623730951), (3 + 1.7320508075688772) / (4 * 1.4142135623730951),
      (3 - 1.7320508075688772) / (4 * 1.4142135623730951), (1 - 1.7320508075688772) / (4 * 1.4142135623730951) };

   public static object wave(object v) { return Pyramid(v, true); }
   public static object iwave(object v) { return Pyramid(v, false); }

   /// <summary>
   /// The D4 wavelet transform of a real vector of 2^m elements, periodic at the ends: the
   /// smooth terms first, then the details from the coarsest to the finest level.
   /// </summary>
   static object Pyramid(object a, bool forward)
   {
      MatVal m = Numbers(a);
      m.assertRealVector(1);
      int n = m.Rows;
      if (n < 4 || (n & (n - 1)) != 0) AppException.Raise("must have 2^m elements, m > 1", 1);
      double[] x = m.real_column(0), w = new double[n];
      for (int len = forward ? n : 4; forward ? len >= 4 : len <= n; len = forward ? len / 2 : len * 2) {
         int h = len / 2;
         Array.Clear(w, 0, len);
         for (int i = 0; i < h; i++)
            for (int k = 0; k < 4; k++) {
               int j = (2 * i + k) % len;
               double g = (k % 2 == 0 ? -1 : 1) * D4[3 - k];
               if (forward) {
                  w[i] += D4[k] * x[j];
                  w[i + h] += g * x[j];
               } else w[j] += D4[k] * x[i] + g * x[i + h];
            }
         Array.Copy(w, x, len);
      }
      MatVal r = new MatVal(x);
      r.m_dim = m.m_dim;
      return r;
   }
}
}
