using System;
using System.Numerics;
using Mcd;
using Mpl.Run;
using LA = MathNet.Numerics.LinearAlgebra;

namespace Elveno
{
/// <summary>
/// The LAPACK work of the matrix functions, handed on to MathNet.Numerics over complex matrices:
/// the raw numbers of a MatVal go in, and come back real where every imaginary part is zero.
/// </summary>
internal static class Linalg
{
   internal static LA.Matrix<Complex> From(MatVal m)
   {
      return LA.Matrix<Complex>.Build.Dense(m.Rows, m.Cols, (r, c) => {
         num_val v = Module1.At(m, r, c);
         return new Complex(v.rp, v.ip);
      });
   }

   internal static MatVal To(LA.Matrix<Complex> a, Dim d)
   {
      MatVal m = new MatVal(a.RowCount, a.ColumnCount);
      m.m_dim = d;
      for (int c = 0; c < a.ColumnCount; c++)
         for (int r = 0; r < a.RowCount; r++)
            m.set_Item(r, c, a[r, c].Real, a[r, c].Imaginary, d);
      return m;
   }

   internal static MatVal To(LA.Vector<Complex> v, Dim d) { return To(v.ToColumnMatrix(), d); }

   internal static MatVal Identity(int n) { return To(LA.Matrix<Complex>.Build.DenseIdentity(n), Dim.identity); }

   internal static void CheckFinite(LA.Matrix<Complex> a)
   {
      foreach (Complex z in a.Enumerate())
         if (!Module1.kh(z.Real) || !Module1.kh(z.Imaginary)) AppException.Raise("floating point error");
   }

   // The numeric inverse of a square matrix; a singular one raises "singularity".
   internal static MatVal Inverse(MatVal m)
   {
      LA.Matrix<Complex> a = From(m);
      if (Singular(a)) AppException.Raise("singularity", uint.MaxValue);
      LA.Matrix<Complex> inv = a.Inverse();
      CheckFinite(inv);
      return To(inv, Dim.identity);
   }

   internal static bool Singular(LA.Matrix<Complex> a)
   {
      if (a.RowCount == 0) return false;
      double[] s = Singular_values(a);
      return s[s.Length - 1] <= s[0] * a.RowCount * 2.2e-16;
   }

   internal static double[] Singular_values(LA.Matrix<Complex> a)
   {
      LA.Vector<Complex> s = a.Svd(false).S;
      double[] r = new double[s.Count];
      for (int i = 0; i < r.Length; i++) r[i] = s[i].Magnitude;
      return r;
   }

   internal static num_val Determinant(MatVal m)
   {
      Complex d = m.Rows == 0 ? Complex.One : From(m).Determinant();
      return new num_val(d.Real, d.Imaginary);
   }

   /// <summary>
   /// Inverse iteration on a - z I from a start of all ones: 0 and a unit vector, 1 when the
   /// shifted matrix is exactly singular, 2 when the vector does not settle.
   /// </summary>
   internal static int InverseIteration(Complex[,] a, Complex z, out Complex[] v)
   {
      int n = a.GetLength(0);
      LA.Matrix<Complex> s = LA.Matrix<Complex>.Build.DenseOfArray(a);
      double scale = Math.Max(s.L1Norm(), 1e-300);
      // A shift a little off the eigenvalue keeps the solve defined.
      s = s - LA.Matrix<Complex>.Build.DenseIdentity(n) * (z + scale * 1e-10);
      v = null;
      LA.Factorization.LU<Complex> lu = s.LU();
      if (lu.Determinant == Complex.Zero) return 1;
      LA.Vector<Complex> x = LA.Vector<Complex>.Build.Dense(n, Complex.One);
      for (int it = 0; it < 50; it++) {
         LA.Vector<Complex> y = lu.Solve(x);
         double norm = y.L2Norm();
         if (!Module1.kh(norm) || norm == 0.0) return 1;
         y = y / norm;
         // Fix the phase by the largest component so successive vectors compare.
         int k = y.AbsoluteMaximumIndex();
         y = y * (Complex.Conjugate(y[k]) / y[k].Magnitude);
         bool done = (y - x).L2Norm() < 1e-12;
         x = y;
         if (done) {
            v = x.ToArray();
            return 0;
         }
      }
      return 2;
   }
}
}
