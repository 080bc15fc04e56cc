using Mcd;
using Mpl.Run;
using System;

namespace Elveno
{
    /// <summary>
    /// The ODE, boundary-value and elliptic PDE solvers that the function table binds. The
    /// capitalized forms take the tolerance that the table supplies first and return the solution
    /// at npoints + 1 equal steps; the lower-case forms take acc, kmax and save and return the
    /// adaptive steps themselves.
    /// </summary>
    public partial struct DiffEq
    {
        private static object fixed_out(double acc, object y, object x1, object x2, object npoints, Function D, Function J, Func<global::Module1.OdeSys, OdeStep> method)
        {
            global::Module1.OdeSys s = new global::Module1.OdeSys(y, x1, x2, D, J);
            s.acc = acc;
            return global::Module1.fixed_output(s, method(s), global::Module1.real(x1, 2u), global::Module1.real(x2, 3u), global::Module1.count(npoints, 4u));
        }

        private static object saved_out(object y, object x1, object x2, object acc, Function D, Function J, object kmax, object save, Func<global::Module1.OdeSys, OdeStep> method)
        {
            global::Module1.OdeSys s = new global::Module1.OdeSys(y, x1, x2, D, J);
            s.acc = global::Module1.tolerance(acc, 4u);
            return global::Module1.saved_output(s, method(s), global::Module1.real(x1, 2u), global::Module1.real(x2, 3u), global::Module1.count(kmax, 6u), global::Module1.real(save, 7u));
        }

        /// <summary>
        /// Classic fourth-order Runge-Kutta in npoints equal steps.
        /// </summary>
        public static object rkfixed(object y, object x1, object x2, object npoints, Function D)
        {
            global::Module1.OdeSys s = new global::Module1.OdeSys(y, x1, x2, D, null);
            double a = global::Module1.real(x1, 2u), b = global::Module1.real(x2, 3u);
            int n = global::Module1.count(npoints, 4u);
            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double> { a };
            System.Collections.Generic.List<double[]> ys = new System.Collections.Generic.List<double[]> { s.y };
            for (int k = 0; k < n; k++)
            {
                xs.Add(a + (b - a) * (k + 1) / n);
                ys.Add(global::Module1.rk4(s, xs[k], ys[k], xs[k + 1] - xs[k]));
            }
            return s.Table(xs, ys);
        }

        public static object Rkadapt(double acc, object y, object x1, object x2, object npoints, Function D)
        {
            return fixed_out(acc, y, x1, x2, npoints, D, null, global::Module1.cashkarp);
        }

        public static object rkadapt(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return saved_out(y, x1, x2, acc, D, null, kmax, save, global::Module1.cashkarp);
        }

        public static object Bulstoer(double acc, object y, object x1, object x2, object npoints, Function D)
        {
            return fixed_out(acc, y, x1, x2, npoints, D, null, global::Module1.bsstep);
        }

        public static object bulstoer(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return saved_out(y, x1, x2, acc, D, null, kmax, save, global::Module1.bsstep);
        }

        /// <summary>
        /// J(x, y) returns [dD/dx, dD/dy], n rows by n + 1 columns.
        /// </summary>
        public static object Stiffb(double acc, object y, object x1, object x2, object npoints, Function D, Function J)
        {
            return fixed_out(acc, y, x1, x2, npoints, D, J, global::Module1.stifbs);
        }

        public static object stiffb(object y, object x1, object x2, object acc, Function D, Function J, object kmax, object save)
        {
            return saved_out(y, x1, x2, acc, D, J, kmax, save, global::Module1.stifbs);
        }

        public static object Stiffr(double acc, object y, object x1, object x2, object npoints, Function D, Function J)
        {
            return fixed_out(acc, y, x1, x2, npoints, D, J, global::Module1.rosenbrock);
        }

        public static object stiffr(object y, object x1, object x2, object acc, Function D, Function J, object kmax, object save)
        {
            return saved_out(y, x1, x2, acc, D, J, kmax, save, global::Module1.rosenbrock);
        }

        public static object Radau(double acc, object y, object x1, object x2, object npoints, Function D)
        {
            return fixed_out(acc, y, x1, x2, npoints, D, null, global::Module1.radau);
        }

        public static object radau(object y, object x1, object x2, object acc, Function D, object kmax, object save)
        {
            return saved_out(y, x1, x2, acc, D, null, kmax, save, global::Module1.radau);
        }

        /// <summary>
        /// The solve-block form of Radau: tolerance, initial values, interval, npoints and mass
        /// matrix (or null), then D, the Jacobian (a function or null) and the options.
        /// </summary>
        public static object radau5_SB(object tol, object y, object x1, object x2, object npoints, object M, Function D, object J, object opts)
        {
            return global::Module1.radau5J(y, x1, x2, npoints, D, J as Function, M, opts ?? tol);
        }

        /// <summary>
        /// The form 038 binds: as above, without the separate tolerance (the options hold it).
        /// </summary>
        public static object radau5_SB(object y, object x1, object x2, object npoints, object M, Function D, object J, object opts)
        {
            return global::Module1.radau5J(y, x1, x2, npoints, D, J as Function, M, opts);
        }

        /// <summary>
        /// Shooting: the initial values v that load completes so that score(x2, y(x2)) = 0.
        /// </summary>
        public static object sbval(object v, object x1, object x2, Function D, Function load, Function score)
        {
            return new DiffEqBase(D, null, load, null, null, score).sbval(v, x1, x2);
        }

        /// <summary>
        /// Shooting from both ends to xf: the initial values v1 at x1.
        /// </summary>
        public static object bvalfit(object v1, object v2, object x1, object x2, object xf, Function D, Function load1, Function load2, Function score)
        {
            return new DiffEqBase(D, null, null, load1, load2, score).bvalfit(v1, v2, x1, x2, xf);
        }

        private static double[,] grid(object o, uint arg, out MatVal m)
        {
            m = null;
            if (!global::Module1.sp(o, ref m))
            {
                AppException.Raise("must be a real matrix", arg);
            }
            double[,] g = new double[m.Rows, m.Cols];
            for (int i = 0; i < m.Rows; i++)
                for (int j = 0; j < m.Cols; j++)
                    g[i, j] = m.get_real_mixed(i, j);
            return g;
        }

        private static MatVal to_mat(double[,] g, Dim d)
        {
            int r = g.GetLength(0), c = g.GetLength(1);
            MatVal m = new MatVal(r, c);
            for (int i = 0; i < r; i++)
                for (int j = 0; j < c; j++)
                    m.m_rarr[j * r + i] = g[i, j];
            return m.dv(d);
        }

        /// <summary>
        /// Solves a u[i+1,j] + b u[i-1,j] + c u[i,j+1] + d u[i,j-1] + e u[i,j] = f[i,j] on the
        /// interior of u, whose border holds the boundary values, by odd-even successive
        /// over-relaxation with Chebyshev acceleration; rjac is the spectral radius of the Jacobi
        /// iteration.
        /// </summary>
        public static object relax(object a, object b, object c, object d, object e, object f, object u, object rjac)
        {
            MatVal mu, m;
            double[][,] k = new double[6][,];
            object[] args = { a, b, c, d, e, f };
            double[,] U = grid(u, 7u, out mu);
            int R = U.GetLength(0), C = U.GetLength(1);
            for (int i = 0; i < 6; i++)
            {
                k[i] = grid(args[i], (uint)(i + 1), out m);
                if (m.Rows != R || m.Cols != C)
                {
                    AppException.Raise("array size mismatch", (uint)(i + 1));
                }
            }
            double rj = global::Module1.real(rjac, 8u);
            if (!(rj > 0.0 && rj < 1.0))
            {
                AppException.Raise("must be between 0 and 1", 8u);
            }
            double anormf = 0.0, omega = 1.0;
            for (int i = 1; i < R - 1; i++)
                for (int j = 1; j < C - 1; j++)
                    anormf += Math.Abs(k[5][i, j]);
            for (int n = 0; n < 10000; n++)
            {
                double anorm = 0.0;
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int i = 1; i < R - 1; i++)
                    {
                        for (int j = 1 + (i + pass + 1) % 2; j < C - 1; j += 2)
                        {
                            double resid = k[0][i, j] * U[i + 1, j] + k[1][i, j] * U[i - 1, j] + k[2][i, j] * U[i, j + 1] + k[3][i, j] * U[i, j - 1] + k[4][i, j] * U[i, j] - k[5][i, j];
                            anorm += Math.Abs(resid);
                            U[i, j] -= omega * resid / k[4][i, j];
                        }
                    }
                    omega = n == 0 && pass == 0 ? 1.0 / (1.0 - 0.5 * rj * rj) : 1.0 / (1.0 - 0.25 * rj * rj * omega);
                }
                if (n > 0 && anorm <= 1e-13 * Math.Max(anormf, 1e-300) || anorm == 0.0)
                {
                    return to_mat(U, mu.m_dim);
                }
            }
            return AppException.Raise("did not converge", uint.MaxValue);
        }

        /// <summary>
        /// Solves Poisson's equation u_xx + u_yy = M on the unit square, with u = 0 on the border,
        /// on M's grid of 2^k + 1 points a side by full multigrid, taking ncycle cycles at each
        /// level.
        /// </summary>
        public static object multigrid(object M, object ncycle)
        {
            MatVal m;
            double[,] f = grid(M, 1u, out m);
            int n = m.Rows;
            if (m.Cols != n || n < 3 || ((n - 1) & (n - 2)) != 0)
            {
                AppException.Raise("must be a square matrix of 2^k + 1 rows", 1u);
            }
            int nc = global::Module1.count(ncycle, 2u);
            return to_mat(global::Module1.fmg(f, nc), m.m_dim);
        }
    }
}
