using System;
using System.Numerics;
using Mpl.Run;
using Mcd;
using LA = MathNet.Numerics.LinearAlgebra;

namespace Elveno
{
/// <summary>
/// The matrix functions that the built-in table binds and that matrix.cs did not hold. The
/// decompositions, eigenvectors, ranks, norms and inverses go to MathNet.Numerics (Linalg); the
/// numeric ones take a matrix of one unit.
/// </summary>
public partial struct Matrix
{
   static MatVal Uniform(object a, uint arg)
   {
      MatVal m = a as MatVal;
      if (m == null || !m.IsUniformScalar) AppException.Raise("must be scalar matrix", arg);
      return m;
   }

   static MatVal Square(object a) { return Module1.GetScalarSquareMatrixArg(a, 1); }

   public static object identity(object n)
   {
      int k = ((DimVal)n).asInt(1);
      if (k < 1) AppException.Raise("must be positive integer", 1);
      return Linalg.Identity(k);
   }

   /// <summary>
   /// An m x n matrix whose element (i, j) is f(i, j).
   /// </summary>
   public static object matrix(object m, object n, object f)
   {
      int rows = ((DimVal)m).asInt(1), cols = ((DimVal)n).asInt(2);
      if (rows < 1) AppException.Raise("must be positive integer", 1);
      if (cols < 1) AppException.Raise("must be positive integer", 2);
      Function fn = ((DimVal)f).asFunction(3);
      MatVal r = new MatVal(rows, cols);
      for (int i = 0; i < rows; i++)
         for (int j = 0; j < cols; j++)
            r.set(i, j, fn.Call(new NumVal(i), new NumVal(j)));
      return r;
   }

   public static object tr(object a)
   {
      MatVal m = Square(a);
      double re = 0.0, im = 0.0;
      for (int i = 0; i < m.Rows; i++) {
         num_val v = Module1.At(m, i, i);
         re += v.rp;
         im += v.ip;
      }
      return new NumVal(re, im, m.m_dim);
   }

   public static object reverse(object a)
   {
      if (!(a is MatVal)) AppException.Raise("must be matrix", 1);
      MatVal m = (MatVal)a, r = new MatVal(m.Rows, m.Cols, m.HasImag);
      r.m_dim = m.m_dim;
      for (int i = 0; i < m.Rows; i++)
         r.setblock(m.Rows - 1 - i, 0, m.SubMatrix((uint)i, (uint)i + 1, 0, (uint)m.Cols));
      return r;
   }

   /// <summary>
   /// Rows ir to jr and columns ic to jc of A, counted from ORIGIN o; ends may come in either order.
   /// </summary>
   public static object submatrix(int o, object A, object ir, object jr, object ic, object jc)
   {
      if (!(A is MatVal)) AppException.Raise("must be matrix", 1);
      MatVal m = (MatVal)A;
      int r0 = ((DimVal)ir).asInt(2) - o, r1 = ((DimVal)jr).asInt(3) - o;
      int c0 = ((DimVal)ic).asInt(4) - o, c1 = ((DimVal)jc).asInt(5) - o;
      if (r0 > r1) { int t = r0; r0 = r1; r1 = t; }
      if (c0 > c1) { int t = c0; c0 = c1; c1 = t; }
      if (r0 < 0 || r1 >= m.Rows) AppException.Raise("index out of range", 2);
      if (c0 < 0 || c1 >= m.Cols) AppException.Raise("index out of range", 4);
      return new MatVal(m.SubMatrix((uint)r0, (uint)r1 + 1, (uint)c0, (uint)c1 + 1));
   }

   // The rows of A sorted by column j (csort), the columns by row i (rsort), from ORIGIN o.
   public static object csort(int o, object A, object j) { return SortBy(o, A, j, 1); }
   public static object rsort(int o, object A, object i) { return SortBy(o, A, i, 0); }

   static object SortBy(int o, object A, object k, int orient)
   {
      if (!(A is MatVal)) AppException.Raise("must be matrix", 1);
      MatVal m = (MatVal)A;
      int key = ((DimVal)k).asInt(2) - o;
      if (key < 0 || key >= (orient != 0 ? m.Cols : m.Rows)) AppException.Raise("index out of range", 2);
      return Module1.sortMat(m, key, orient);
   }

   public static object max(object[] a) { return Extreme(a, 1); }
   public static object min(object[] a) { return Extreme(a, -1); }

   /// <summary>
   /// The largest (sign 1) or smallest (sign -1) of all elements of all arguments, which share one
   /// unit: real and imaginary parts apart for numbers, string order for strings.
   /// </summary>
   static object Extreme(object[] a, int sign)
   {
      if (a.Length == 0) AppException.Raise("must have at least one argument", uint.MaxValue);
      Dim d = Module1.UniformArgumentDimension(a);
      bool strings = d == Dim.string_dim;
      string best = null;
      double re = double.NaN, im = double.NaN;
      foreach (object arg in a) {
         DimVal v = (DimVal)arg;
         for (int i = 0; i < v.Isize; i++) {
            object e = v is MatVal ? ((MatVal)v).get(i) : v;
            if (strings) {
               string s = ((DimVal)e).IsString;
               if (best == null || Math.Sign(string.CompareOrdinal(s, best)) == sign) best = s;
               continue;
            }
            NumVal n = (NumVal)e;
            if (double.IsNaN(re) || (n.Data.rp - re) * sign > 0) re = n.Data.rp;
            if (double.IsNaN(im) || (n.Data.ip - im) * sign > 0) im = n.Data.ip;
         }
      }
      if (strings) return new StrVal(best);
      return new NumVal(re, im, d);
   }

   public static object gcd(object[] a) { return Integers(a, true); }
   public static object lcm(object[] a) { return Integers(a, false); }

   static object Integers(object[] a, bool gcd)
   {
      double r = gcd ? 0.0 : 1.0;
      for (int k = 0; k < a.Length; k++) {
         DimVal v = (DimVal)a[k];
         for (int i = 0; i < v.Isize; i++) {
            NumVal n = (v is MatVal ? ((MatVal)v).get(i) : v) as NumVal;
            if (n == null || n.IsInt == 0 || n.Data.rp < 0) AppException.Raise("must be nonnegative integer", (uint)(k + 1));
            if (n.m_dim != Dim.identity) Dim.Id(n.m_dim, (uint)(k + 1));
            r = gcd ? Module1.Gcd(r, n.Data.rp) : (r == 0.0 || n.Data.rp == 0.0 ? 0.0 : Module1.Lcm(r, n.Data.rp));
         }
      }
      return new NumVal(r);
   }

   public static object rank(object a)
   {
      MatVal m = Uniform(a, 1);
      double[] s = Linalg.Singular_values(Linalg.From(m));
      double tol = s.Length == 0 ? 0.0 : s[0] * Math.Max(m.Rows, m.Cols) * 2.2e-16;
      int r = 0;
      foreach (double x in s) if (x > tol) r++;
      return new NumVal(r);
   }

   /// <summary>
   /// The reduced row echelon form, by Gauss-Jordan elimination with partial pivoting.
   /// </summary>
   public static object rref(object a)
   {
      MatVal m = Uniform(a, 1);
      LA.Matrix<Complex> x = Linalg.From(m);
      double tol = Math.Max(x.L1Norm(), 1.0) * Math.Max(m.Rows, m.Cols) * 2.2e-16;
      int row = 0;
      for (int c = 0; c < x.ColumnCount && row < x.RowCount; c++) {
         int p = row;
         for (int r = row + 1; r < x.RowCount; r++) if (x[r, c].Magnitude > x[p, c].Magnitude) p = r;
         if (x[p, c].Magnitude <= tol) continue;
         LA.Vector<Complex> t = x.Row(p);
         x.SetRow(p, x.Row(row));
         x.SetRow(row, t / t[c]);
         for (int r = 0; r < x.RowCount; r++)
            if (r != row) x.SetRow(r, x.Row(r) - x.Row(row) * x[r, c]);
         row++;
      }
      return Linalg.To(x, Dim.identity);
   }

   /// <summary>
   /// [P L U], augmented, with P A = L U, L unit lower triangular, U upper triangular.
   /// </summary>
   public static object lu(object a)
   {
      MatVal m = Square(a);
      LA.Factorization.LU<Complex> f = Linalg.From(m).LU();
      LA.Matrix<Complex> u = f.U, l = f.L;
      LA.Matrix<Complex> p = LA.Matrix<Complex>.Build.DenseIdentity(m.Rows);
      p.PermuteRows(f.P);
      return augment(new object[] { Linalg.To(p, Dim.identity), Linalg.To(l, Dim.identity), Linalg.To(u, m.m_dim) });
   }

   /// <summary>
   /// [Q R], augmented, with A = Q R, Q orthonormal and R upper triangular.
   /// </summary>
   public static object qr(object a)
   {
      MatVal m = Uniform(a, 1);
      LA.Factorization.QR<Complex> f = Linalg.From(m).QR();
      return augment(new object[] { Linalg.To(f.Q, Dim.identity), Linalg.To(f.R, m.m_dim) });
   }

   /// <summary>
   /// The lower triangular L with L L* = A, for a symmetric (Hermitian) positive definite A.
   /// </summary>
   public static object cholesky(object a)
   {
      MatVal m = Square(a);
      LA.Matrix<Complex> x = Linalg.From(m);
      if (!x.IsHermitian()) AppException.Raise("must be symmetric", 1);
      LA.Matrix<Complex> l = null;
      try {
         l = x.Cholesky().Factor;
      } catch (ArgumentException) {
         AppException.Raise("must be positive definite", 1);
      }
      return Linalg.To(l, Dim.Pwr(m.m_dim, 0.5));
   }

   /// <summary>
   /// U stacked over V, with A = U diag(svds(A)) V* (m >= n).
   /// </summary>
   public static object svd(object a)
   {
      MatVal m = Uniform(a, 1);
      if (m.Rows < m.Cols) AppException.Raise("must have at least as many rows as columns", 1);
      LA.Factorization.Svd<Complex> f = Linalg.From(m).Svd(true);
      LA.Matrix<Complex> u = f.U.SubMatrix(0, m.Rows, 0, m.Cols), v = f.VT.ConjugateTranspose();
      return stack(new object[] { Linalg.To(u, Dim.identity), Linalg.To(v, Dim.identity) });
   }

   /// <summary>
   /// The normalized eigenvector of M for the eigenvalue z, by inverse iteration.
   /// </summary>
   public static object eigenvec(object M, object z)
   {
      MatVal m = Square(M);
      NumVal e = z as NumVal;
      if (e == null) AppException.Raise("must be scalar", 2);
      Dim.Eq(e.m_dim, m.m_dim, 2);
      Complex[] v;
      int status = Linalg.InverseIteration(Linalg.From(m).ToArray(), new Complex(e.Data.rp, e.Data.ip), out v);
      if (status == 1) AppException.Raise("singularity", uint.MaxValue);
      if (status == 2) AppException.Raise("not converging", uint.MaxValue);
      return Linalg.To(LA.Vector<Complex>.Build.DenseOfArray(v), Dim.identity);
   }

   /// <summary>
   /// The generalized (left) inverse of an m x n matrix with m >= n and full rank, (A* A)^-1 A*.
   /// </summary>
   public static object geninv(double tol, object a)
   {
      MatVal m = Uniform(a, 1);
      if (m.Rows < m.Cols) AppException.Raise("must have at least as many rows as columns", 1);
      LA.Matrix<Complex> x = Linalg.From(m), h = x.ConjugateTranspose();
      LA.Matrix<Complex> g = h * x;
      if (Linalg.Singular(g)) AppException.Raise("singularity", uint.MaxValue);
      return Linalg.To(g.Inverse() * h, Dim.Pwr(m.m_dim, -1.0));
   }

   // Matrix norms, in the matrix's unit: largest column sum, largest singular value, Frobenius,
   // largest row sum.
   public static object norm1(object a) { return Norm(a, '1'); }
   public static object norm2(object a) { return Norm(a, '2'); }
   public static object norme(object a) { return Norm(a, 'e'); }
   public static object normi(object a) { return Norm(a, 'i'); }

   static double NormOf(LA.Matrix<Complex> x, char kind)
   {
      switch (kind) {
      case '1': return x.L1Norm();
      case '2': return x.RowCount == 0 ? 0.0 : Linalg.Singular_values(x)[0];
      case 'e': return x.FrobeniusNorm();
      default: return x.InfinityNorm();
      }
   }

   static object Norm(object a, char kind)
   {
      MatVal m = Square(a);
      return new NumVal(NormOf(Linalg.From(m), kind), 0.0, m.m_dim);
   }

   // Condition numbers: the norm of M times the norm of its inverse.
   public static object cond1(object a) { return Cond(a, '1'); }
   public static object cond2(object a) { return Cond(a, '2'); }
   public static object conde(object a) { return Cond(a, 'e'); }
   public static object condi(object a) { return Cond(a, 'i'); }

   static object Cond(object a, char kind)
   {
      MatVal m = Square(a);
      LA.Matrix<Complex> x = Linalg.From(m);
      if (Linalg.Singular(x)) AppException.Raise("singularity", uint.MaxValue);
      return new NumVal(NormOf(x, kind) * NormOf(x.Inverse(), kind));
   }
}
}
