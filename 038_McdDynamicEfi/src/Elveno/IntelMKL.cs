using System;
using System.Numerics;
using Mcd;
using Mpl.Run;
using MathNet.Numerics;
using LA = MathNet.Numerics.LinearAlgebra;

namespace Elveno
{
    /// <summary>
    /// The LAPACK-style matrix built-ins (factorisations, eigenproblems, singular values, linear
    /// solves), done by MathNet.Numerics, and its thread setting.
    /// </summary>
    public static class IntelMKL
    {
        private static MatVal Mat(object a, uint arg)
        {
            MatVal m = ((DimVal)a).asMatrix(arg);
            if (m.HasPtrs || m.m_dim == Dim.string_dim) AppException.Raise("must be a numeric matrix", arg);
            return m;
        }

        private static LA.Matrix<Complex> From(MatVal m)
        {
            LA.Matrix<Complex> r = LA.Matrix<Complex>.Build.Dense(m.Rows, m.Cols);
            for (int i = 0; i < m.Rows; i++)
                for (int j = 0; j < m.Cols; j++) r[i, j] = new Complex(m.get_real(i, j), m.get_imag(i, j));
            foreach (Complex z in r.Enumerate())
                if (double.IsNaN(z.Real) || double.IsInfinity(z.Real) || double.IsNaN(z.Imaginary)) AppException.Raise("must be finite");
            return r;
        }

        private static MatVal To(LA.Matrix<Complex> a, Dim d)
        {
            bool cx = false;
            foreach (Complex z in a.Enumerate()) cx |= z.Imaginary != 0;
            MatVal m = new MatVal(a.RowCount, a.ColumnCount, cx);
            for (int i = 0; i < a.RowCount; i++)
                for (int j = 0; j < a.ColumnCount; j++) m.set(i, j, new NumVal(a[i, j].Real, a[i, j].Imaginary));
            return m.dv(d);
        }

        private static MatVal To(LA.Vector<Complex> v, Dim d) { return To(v.ToColumnMatrix(), d); }

        private static MatVal Square(object a, uint arg)
        {
            MatVal m = Mat(a, arg);
            if (m.Rows != m.Cols) AppException.Raise("must be square", arg);
            return m;
        }

        private static string Opt(object o, uint arg)
        {
            if (o == null) return null;
            string s = (o as DimVal)?.IsString;
            if (s == null) AppException.Raise("must be a string", arg);
            return s.ToUpperInvariant();
        }

        /// <summary>LU(A): [P L U], augmented, with P A = L U.</summary>
        public static object LU(object a) { return Matrix.lu(a); }

        /// <summary>QR(A, ["economy"]): [Q R], augmented, with A = Q R; the economy form keeps min(m, n) columns of Q.</summary>
        public static object QR(object a, object opt)
        {
            string o = Opt(opt, 2);
            if (o == null) return Matrix.qr(a);
            MatVal m = Mat(a, 1);
            LA.Factorization.QR<Complex> f = From(m).QR(LA.Factorization.QRMethod.Thin);
            return Matrix.augment(new object[] { To(f.Q, Dim.identity), To(f.R, m.m_dim) });
        }

        /// <summary>
        /// Cholesky(A, ["L" | "U", "L" | "U"]): the lower factor L (L L* = A), or its conjugate
        /// transpose for "U"; the third argument names the triangle of A that is read (the other
        /// taken as its conjugate transpose), else A must be Hermitian.
        /// </summary>
        public static object Cholesky(object a, object tri, object from)
        {
            string o = Opt(tri, 2), f = Opt(from, 3);
            if (o != null && o != "L" && o != "U") AppException.Raise("must be \"L\" or \"U\"", 2);
            if (f != null && f != "L" && f != "U") AppException.Raise("must be \"L\" or \"U\"", 3);
            if (f != null)
            {
                MatVal m = Square(a, 1);
                LA.Matrix<Complex> x = From(m);
                LA.Matrix<Complex> t = f == "L" ? x.LowerTriangle() : x.UpperTriangle();
                LA.Matrix<Complex> h = t + t.ConjugateTranspose();
                for (int i = 0; i < h.RowCount; i++) h[i, i] = x[i, i];
                a = To(h, m.m_dim);
            }
            MatVal l = (MatVal)Matrix.cholesky(a);
            return o == "U" ? To(From(l).ConjugateTranspose(), l.m_dim) : l;
        }

        /// <summary>svd(A): U stacked over V, A = U diag(svds(A)) V*, k = min(m, n) columns each.</summary>
        public static object svd(object a)
        {
            MatVal m = Mat(a, 1);
            int k = Math.Min(m.Rows, m.Cols);
            LA.Factorization.Svd<Complex> f = From(m).Svd(true);
            LA.Matrix<Complex> u = f.U.SubMatrix(0, m.Rows, 0, k), v = f.VT.ConjugateTranspose().SubMatrix(0, m.Cols, 0, k);
            return Matrix.stack(new object[] { To(u, Dim.identity), To(v, Dim.identity) });
        }

        /// <summary>svds(A): the singular values, largest first.</summary>
        public static object svds(object a)
        {
            MatVal m = Mat(a, 1);
            LA.Vector<Complex> s = From(m).Svd(false).S;
            return To(s, m.m_dim);
        }

        public static object eigenvals(object a)
        {
            MatVal m = Square(a, 1);
            return To(From(m).Evd().EigenValues, m.m_dim);
        }

        /// <summary>eigenvecs(A, ["L"]): the normalised (right, or left for "L") eigenvectors, in the order of eigenvals.</summary>
        public static object eigenvecs(object a, object opt)
        {
            MatVal m = Square(a, 1);
            string o = Opt(opt, 2);
            if (o != null && o != "L" && o != "R") AppException.Raise("must be \"L\" or \"R\"", 2);
            return Vectors(o == "L" ? From(m).ConjugateTranspose() : From(m));
        }

        private static MatVal Vectors(LA.Matrix<Complex> x)
        {
            LA.Matrix<Complex> v = x.Evd().EigenVectors;
            for (int j = 0; j < v.ColumnCount; j++)
            {
                double n = v.Column(j).L2Norm();
                if (n > 0) v.SetColumn(j, v.Column(j) / n);
            }
            return To(v, Dim.identity);
        }

        private static LA.Matrix<Complex> Pencil(object a, object b)
        {
            MatVal m = Square(a, 1), n = Square(b, 2);
            if (m.Rows != n.Rows) AppException.Raise("must be the same size", 2);
            LA.Matrix<Complex> bm = From(n);
            if (bm.Determinant().Magnitude == 0) AppException.Raise("must be nonsingular", 2);
            return bm.Solve(From(m));
        }

        /// <summary>genvals(A, B): the λ with A v = λ B v.</summary>
        public static object genvals(object a, object b)
        {
            return To(Pencil(a, b).Evd().EigenValues, Dim.Div(DimVal.DimOf(a), DimVal.DimOf(b)));
        }

        /// <summary>genvecs(A, B, ["L"]): the normalised v with A v = λ B v.</summary>
        public static object genvecs(object a, object b, object opt)
        {
            string o = Opt(opt, 3);
            LA.Matrix<Complex> p = Pencil(a, b);
            return Vectors(o == "L" ? p.ConjugateTranspose() : p);
        }

        /// <summary>lsolve(A, b): x with A x = b.</summary>
        public static object lsolve(object a, object b)
        {
            MatVal m = Square(a, 1), v = Mat(b, 2);
            if (v.Rows != m.Rows) AppException.Raise("must have as many rows as the matrix", 2);
            LA.Matrix<Complex> x = From(m);
            if (x.Determinant().Magnitude == 0) AppException.Raise("must be nonsingular", 1);
            return To(x.Solve(From(v)), Dim.Div(v.m_dim, m.m_dim));
        }

        /// <summary>setNumThreads(n): the threads the matrix routines may use; returns n.</summary>
        public static object setNumThreads(object n)
        {
            int k = ((DimVal)n).asDimlessInt();
            if (k < 1) AppException.Raise("must be at least 1", 1);
            Control.MaxDegreeOfParallelism = k;
            return new NumVal(k);
        }

        /// <summary>getMaxThreads(x): the threads the matrix routines may use.</summary>
        public static object getMaxThreads(object x) { return new NumVal(Control.MaxDegreeOfParallelism); }
    }
}
