using System;

/// <summary>
/// Multigrid for the Poisson equation on a square grid of 2^k + 1 points a side, spacing
/// 1 / (n - 1), zero on the border.
/// </summary>
internal partial class Module1
{
    private static void smooth(double[,] u, double[,] f, int sweeps)
    {
        int n = u.GetLength(0);
        double h2 = 1.0 / ((n - 1) * (double)(n - 1));
        for (int s = 0; s < sweeps; s++)
            for (int pass = 0; pass < 2; pass++)
                for (int i = 1; i < n - 1; i++)
                    for (int j = 1 + (i + pass + 1) % 2; j < n - 1; j += 2)
                        u[i, j] = 0.25 * (u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - h2 * f[i, j]);
    }

    /// <summary>
    /// Full weighting onto the grid of (n + 1) / 2 points.
    /// </summary>
    private static double[,] restrict(double[,] r)
    {
        int n = r.GetLength(0), nc = (n + 1) / 2;
        double[,] c = new double[nc, nc];
        for (int i = 1; i < nc - 1; i++)
            for (int j = 1; j < nc - 1; j++)
            {
                int a = 2 * i, b = 2 * j;
                c[i, j] = 0.25 * r[a, b] + 0.125 * (r[a + 1, b] + r[a - 1, b] + r[a, b + 1] + r[a, b - 1])
                    + 0.0625 * (r[a + 1, b + 1] + r[a + 1, b - 1] + r[a - 1, b + 1] + r[a - 1, b - 1]);
            }
        return c;
    }

    /// <summary>
    /// Bilinear interpolation onto the grid of 2 nc - 1 points.
    /// </summary>
    private static double[,] prolong(double[,] c)
    {
        int nc = c.GetLength(0), n = 2 * nc - 1;
        double[,] u = new double[n, n];
        for (int i = 0; i < n; i++)
            for (int j = 0; j < n; j++)
                u[i, j] = 0.25 * (c[i / 2, j / 2] + c[(i + 1) / 2, j / 2] + c[i / 2, (j + 1) / 2] + c[(i + 1) / 2, (j + 1) / 2]);
        return u;
    }

    /// <summary>
    /// One cycle on u, recursing gamma times on each coarser grid (1: V-cycle, 2: W-cycle).
    /// </summary>
    private static void cycle(double[,] u, double[,] f, int gamma)
    {
        int n = u.GetLength(0);
        if (n == 3)
        {
            u[1, 1] = -0.25 * 0.25 * f[1, 1];
            return;
        }
        smooth(u, f, 2);
        double h2 = (n - 1) * (double)(n - 1);
        double[,] r = new double[n, n];
        for (int i = 1; i < n - 1; i++)
            for (int j = 1; j < n - 1; j++)
                r[i, j] = f[i, j] - h2 * (u[i + 1, j] + u[i - 1, j] + u[i, j + 1] + u[i, j - 1] - 4.0 * u[i, j]);
        double[,] rc = restrict(r), ec = new double[rc.GetLength(0), rc.GetLength(0)];
        for (int g = 0; g < gamma; g++)
        {
            cycle(ec, rc, gamma);
        }
        double[,] e = prolong(ec);
        for (int i = 1; i < n - 1; i++)
            for (int j = 1; j < n - 1; j++)
                u[i, j] += e[i, j];
        smooth(u, f, 2);
    }

    /// <summary>
    /// Full multigrid: the coarse solution, interpolated, starts ncycle cycles on each finer grid.
    /// </summary>
    internal static double[,] fmg(double[,] f, int ncycle)
    {
        int n = f.GetLength(0);
        double[,] u;
        if (n == 3)
        {
            u = new double[3, 3];
            cycle(u, f, 1);
            return u;
        }
        u = prolong(fmg(restrict(f), ncycle));
        for (int k = 0; k < ncycle; k++)
        {
            cycle(u, f, 1);
        }
        return u;
    }
}
