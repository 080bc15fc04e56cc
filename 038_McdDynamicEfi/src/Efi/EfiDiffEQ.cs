/*
 * Solves numol problems by the method of lines. mc_numol_alt reads xpts and hands the boundary
 * codes from numol_help1 to mc_numol. mc_numol checks the arguments, samples pinit on the grid and
 * then steps in time with fixed-step RK4, taking several substeps per output interval. Rhs
 * evaluates pde_func at each grid point with finite-difference derivatives. Apply writes the
 * boundary values, both before each step and inside every right-hand-side evaluation, and Store
 * copies u into one output column per output time.
 */
using System;
using Mcd;
using Mpl.Run;

namespace EfiDiffEQ
{
    /// <summary>
    /// numol: partial differential equations u_t = F(x, t, u, u_x, u_xx) in one space dimension by
    /// the method of lines: central differences on xpts points, classic Runge-Kutta in time.
    /// </summary>
    public class values
    {
        private static double R(object o, uint arg) { return ((DimVal)o).asReal(arg); }

        private static double[] Pair(object o, uint arg)
        {
            MatVal m = ((DimVal)o).asMatrix(arg);
            // Requires exactly two elements with the first strictly below the second. The negated
            // comparison also rejects NaN endpoints.
            if (m.Isize != 2 || !(m.get_real_mixed(0) < m.get_real_mixed(1))) AppException.Raise("must be a vector of two increasing endpoints", arg);
            return new[] { m.get_real_mixed(0), m.get_real_mixed(1) };
        }

        /// <summary>
        /// numol(x_endpts, xpts, t_endpts, tpts, num_pde, num_pae, pde_func, pinit, bc_func, [opts]).
        /// </summary>
        public static object mc_numol_alt(object xe, object xpts, object te, object tpts, object npde, object npae, object pde, object pinit, object bc, object opts)
        {
            // xpts is read as an integer with argument position 2, matching its place in the numol
            // argument list.
            return mc_numol(xe, ((DimVal)xpts).asInt(2), te, tpts, npde, npae, pde, pinit, bc, opts, Elveno.DiffEq.numol_help1(bc));
        }

        /// <summary>
        /// The solver of numol: codes is the bc_func matrix read by numol_help1 (per equation and
        /// side: 1 none, 2 Dirichlet, 3 Neumann). The result holds u(x_i, t_j) for x down the rows
        /// and t along the columns, the equations' blocks side by side.
        /// </summary>
        public static object mc_numol(object xe, int nx, object te, object tpts, object npde, object npae, object pde, object pinit, object bc, object opts, object codes)
        {
            double[] xr = Pair(xe, 1), tr = Pair(te, 3);
            int nt = ((DimVal)tpts).asInt(4), np = ((DimVal)npde).asInt(5), na = ((DimVal)npae).asInt(6);
            // At least three points are needed so that the three-point u_xx stencil in Rhs always
            // has an interior centre.
            if (nx < 3) AppException.Raise("must be at least 3", 2);
            if (nt < 2) AppException.Raise("must be at least 2", 4);
            if (np < 1) AppException.Raise("must be at least 1", 5);
            if (na != 0) AppException.Raise("algebraic equations are not supported here", 6);
            Function f = ((DimVal)pde).asFunction(7), init = ((DimVal)pinit).asFunction(8);
            MatVal bcm = (MatVal)bc, cm = (MatVal)codes;
            if (bcm.Rows != np) AppException.Raise("invalid bc_func matrix", 9);
            // For example, x from 0 to 1 with nx = 11 gives dx = 0.1.
            double dx = (xr[1] - xr[0]) / (nx - 1);
            double[,] u = new double[np, nx];
            for (int i = 0; i < nx; i++)
            {
                // pinit is called with x alone and must return one value per equation.
                MatVal v = ((DimVal)init.Apply(new object[] { new NumVal(xr[0] + i * dx) })).asMatrix(8);
                if (v.Isize != np) AppException.Raise("must return num_pde values", 8);
                for (int k = 0; k < np; k++) u[k, i] = v.get_real_mixed(k);
            }
            double dtOut = (tr[1] - tr[0]) / (nt - 1);
            // Takes at least 10 substeps and keeps h at or below 0.4·dx². For example, dtOut = 0.1
            // and dx = 0.1 give 0.1 / 0.004 = 25 substeps, so h = 0.004.
            int sub = (int)Math.Max(10, Math.Ceiling(dtOut / (0.4 * dx * dx)));
            double h = dtOut / sub, t = tr[0];
            // nx rows by nt·np columns: equation k's block occupies columns k·nt to k·nt + nt − 1.
            MatVal res = new MatVal(nx, nt * np);
            Store(res, u, 0, nt);
            Func<double, double[,], double[,]> rhs = (tt, w) => Rhs(f, bcm, cm, w, tt, xr[0], dx);
            for (int j = 1; j < nt; j++)
            {
                for (int s = 0; s < sub; s++)
                {
                    // Writes the boundary values for time t before each RK4 stage is evaluated.
                    Apply(bcm, cm, u, t, dx);
                    double[,] k1 = rhs(t, u), k2 = rhs(t + h / 2, Add(u, k1, h / 2)), k3 = rhs(t + h / 2, Add(u, k2, h / 2)), k4 = rhs(t + h, Add(u, k3, h));
                    for (int k = 0; k < np; k++)
                        for (int i = 0; i < nx; i++) u[k, i] += h / 6 * (k1[k, i] + 2 * k2[k, i] + 2 * k3[k, i] + k4[k, i]);
                    // t is recomputed from the interval start instead of adding h repeatedly, so
                    // rounding errors do not build up over many substeps.
                    t = tr[0] + (j - 1) * dtOut + (s + 1) * h;
                }
                // Applies the boundary conditions at the interval's end time so that the stored
                // column matches them.
                Apply(bcm, cm, u, t, dx);
                Store(res, u, j, nt);
            }
            return res;
        }

        /// <summary>
        /// For example, with nt = 5, equation 1 at output time 3 goes to column 1·5 + 3 = 8.
        /// </summary>
        private static void Store(MatVal res, double[,] u, int j, int nt)
        {
            for (int k = 0; k < u.GetLength(0); k++)
                for (int i = 0; i < u.GetLength(1); i++) res.set_real(i, k * nt + j, u[k, i]);
        }

        /// <summary>
        /// Returns a new array, so u stays unchanged while each RK4 stage starts from it.
        /// </summary>
        private static double[,] Add(double[,] u, double[,] d, double h)
        {
            double[,] r = (double[,])u.Clone();
            for (int k = 0; k < u.GetLength(0); k++)
                for (int i = 0; i < u.GetLength(1); i++) r[k, i] += h * d[k, i];
            return r;
        }

        private static double Side(MatVal bcm, int k, int side, double t)
        {
            DimVal v = (DimVal)bcm.get(k, side);
            Function g = v.IsFunction;
            // A bc_func entry is either a number or a function of t, which is evaluated at the
            // current time.
            return g == null ? v.asReal(9) : ((DimVal)g.Apply(new object[] { new NumVal(t) })).asReal(9);
        }

        // Sets the boundary values: Dirichlet u = g(t), Neumann u_x = g(t) (one-sided).
        private static void Apply(MatVal bcm, MatVal cm, double[,] u, double t, double dx)
        {
            int n = u.GetLength(1);
            for (int k = 0; k < u.GetLength(0); k++)
                for (int side = 0; side < 2; side++)
                {
                    // Codes other than 2 and 3 leave the end point alone. For Neumann on the left,
                    // u0 = u1 − dx·g, so that (u1 − u0)/dx equals g.
                    int code = (int)cm.get_real(k, side), i = side == 0 ? 0 : n - 1, inner = side == 0 ? 1 : n - 2;
                    if (code == 2) u[k, i] = Side(bcm, k, side, t);
                    else if (code == 3) u[k, i] = u[k, inner] + (side == 0 ? -dx : dx) * Side(bcm, k, side, t);
                }
        }

        private static double[,] Rhs(Function f, MatVal bcm, MatVal cm, double[,] w, double t, double x0, double dx)
        {
            int np = w.GetLength(0), n = w.GetLength(1);
            // Works on a copy, so the boundary values written here do not change the stage input
            // passed in by the caller.
            double[,] u = (double[,])w.Clone(), r = new double[np, n];
            Apply(bcm, cm, u, t, dx);
            for (int i = 0; i < n; i++)
            {
                MatVal uu = new MatVal(np), ux = new MatVal(np), uxx = new MatVal(np);
                for (int k = 0; k < np; k++)
                {
                    // At the ends, u_x becomes a one-sided difference over a single dx. u_xx is
                    // centred on the nearest interior point instead: for n = 5 and i = 0, a = 0, b
                    // = 1 and c = 1.
                    int a = Math.Max(i - 1, 0), b = Math.Min(i + 1, n - 1);
                    int c = i == 0 ? 1 : i == n - 1 ? n - 2 : i;
                    uu.set_real_1(k, u[k, i]);
                    ux.set_real_1(k, (u[k, b] - u[k, a]) / ((b - a) * dx));
                    uxx.set_real_1(k, (u[k, c + 1] - 2 * u[k, c] + u[k, c - 1]) / (dx * dx));
                }
                // pde_func receives x, t and the vectors u, u_x and u_xx, and must return one
                // value per equation.
                MatVal d = ((DimVal)f.Apply(new object[] { new NumVal(x0 + i * dx), new NumVal(t), uu, ux, uxx })).asMatrix(7);
                if (d.Isize != np) AppException.Raise("must return num_pde values", 7);
                for (int k = 0; k < np; k++)
                {
                    // Interior points read the right-hand code, but fixedEnd is false for them, so
                    // that code has no effect there.
                    int code = (int)cm.get_real(k, i == 0 ? 0 : 1);
                    // Ends with a Dirichlet or Neumann condition get a zero rate, so RK4 does not
                    // move them and Apply sets them instead. Ends with code 1 evolve by pde_func.
                    bool fixedEnd = (i == 0 || i == n - 1) && code > 1;
                    r[k, i] = fixedEnd ? 0 : d.get_real_mixed(k);
                }
            }
            return r;
        }
    }
}
