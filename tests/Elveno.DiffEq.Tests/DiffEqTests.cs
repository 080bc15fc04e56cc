/*
 * Checks DiffEq's ODE, boundary-value, stiff and Poisson solvers. V flattens a result to doubles.
 * Fn and Mat wrap a lambda on (x, state) as a two-argument Function that returns a column vector
 * or a matrix of a given shape. The ODE solvers return a table with x in column 0 and the state in
 * the next columns, and the tests read it that way.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class DiffEqTests
{
    static double[] V(object y)
    {
        // asMatrix lets V take any DimVal, and get_real_mixed reads element i of the flat list.
        MatVal m = ((DimVal)y).asMatrix();
        double[] r = new double[m.Isize];
        for (int i = 0; i < r.Length; i++) r[i] = m.get_real_mixed(i);
        return r;
    }

    static Function Fn(Func<double, double[], double[]> f)
    {
        return DelegateFunction.make(new F<object, object, object>((x, y) => new MatVal(f(((NumVal)x).Real, V(y)))), 2);
    }

    static Function Mat(Func<double, double[], double[]> f, int rows, int cols)
    {
        // Mat sets the shape explicitly, as the Jacobians below need.
        return DelegateFunction.make(new F<object, object, object>((x, y) => new MatVal(f(((NumVal)x).Real, V(y)), null, rows, cols)), 2);
    }

    static NumVal N(double v) { return new NumVal(v); }

    static MatVal Y(params double[] v) { return new MatVal(v); }

    // y'' = -y from (0, 1): y = sin x, y' = cos x.
    static readonly Function Osc = Fn((x, y) => new[] { y[1], -y[0] });

    [Fact]
    public void SolvesAnOdeByFixedAndAdaptiveSteps()
    {
        // 100 steps from 0 to 2 give 101 rows, the start plus one per step. The last row holds x =
        // 2 and y = sin 2.
        MatVal r = (MatVal)DiffEq.rkfixed(Y(0, 1), N(0), N(2), N(100), Osc);
        Assert.Equal(101, r.Rows);
        Assert.Equal(Math.Sin(2), r.get_real(100, 1), 7);
        Assert.Equal(2.0, r.get_real(100, 0), 12);
        // With 4 intervals over [0, 2], row 3 is x = 1.5, and column 2 holds y' = cos 1.5.
        foreach (object t in new[] { DiffEq.Rkadapt(1e-8, Y(0, 1), N(0), N(2), N(4), Osc), DiffEq.Bulstoer(1e-8, Y(0, 1), N(0), N(2), N(4), Osc) })
        {
            Assert.Equal(Math.Cos(1.5), ((MatVal)t).get_real(3, 2), 6);
        }
        // This rkadapt form chooses its own rows, so the test reads the last one.
        MatVal s = (MatVal)DiffEq.rkadapt(Y(0, 1), N(0), N(2), N(1e-8), Osc, N(1000), N(0.01));
        Assert.Equal(Math.Sin(2), s.get_real(s.Rows - 1, 1), 6);
        // A derivative that returns one element for a two-element state raises.
        Assert.Throws<AppException>(() => DiffEq.rkfixed(Y(0, 1), N(0), N(2), N(10), Fn((x, y) => new[] { y[1] })));
    }

    [Fact]
    public void SolvesABoundaryValueProblemByShooting()
    {
        // y'' = -y, y(0) = 0, y(pi/2) = 1: y'(0) = 1.
        Function load = Fn((x, v) => new[] { 0.0, v[0] });
        // load turns the guess v into the start state [0, v] and score gives y(pi/2) - 1. sbval
        // adjusts the guess from 0.3 until the score is 0, which happens at y'(0) = 1.
        Function score = Fn((x, y) => new[] { y[0] - 1.0 });
        Assert.Equal(1.0, V(DiffEq.sbval(Y(0.3), N(0), N(Math.PI / 2), Osc, load, score))[0], 6);
        // From both ends to x = 1: y(0) = 0 with y'(0) = v1, y(pi/2) = 1 with y'(pi/2) = v2.
        Function load2 = Fn((x, v) => new[] { 1.0, v[0] });
        Function same = Fn((x, y) => y);
        Assert.Equal(1.0, V(DiffEq.bvalfit(Y(0.5), Y(0.5), N(0), N(Math.PI / 2), N(1), Osc, load, load2, same))[0], 6);
    }

    [Fact]
    public void SolvesAStiffSystem()
    {
        // y1 = 2 e^-x - e^-1000x, y2 = -e^-x + e^-1000x.
        Function D = Fn((x, y) => new[] { 998 * y[0] + 1998 * y[1], -999 * y[0] - 1999 * y[1] });
        // The 2x3 Jacobian is filled column by column. Column 0 is zero because D does not depend
        // on x, and columns 1 and 2 hold the partials of D in y1 and y2.
        Function J = Mat((x, y) => new[] { 0, 0, 998, -999, 1998, -1999.0 }, 2, 3);
        // Each run goes from 0 to 1. Its last row is x = 1, where e^-1000 is negligible, so y1 is
        // about 2/e and y2 about -1/e.
        object[] runs =
        {
            DiffEq.Stiffb(1e-6, Y(1, 0), N(0), N(1), N(5), D, J),
            DiffEq.Stiffr(1e-6, Y(1, 0), N(0), N(1), N(5), D, J),
            DiffEq.Radau(1e-6, Y(1, 0), N(0), N(1), N(5), D),
            DiffEq.stiffr(Y(1, 0), N(0), N(1), N(1e-6), D, J, N(1000), N(0)),
            DiffEq.dlsoda(Y(1, 0), N(0), N(1), N(5), D, null, null),
            DiffEq.radau5(Y(1, 0), N(0), N(1), N(5), D, J, new MatVal(new double[] { 1, 0, 0, 1 }, null, 2, 2), N(1e-6))
        };
        foreach (object r in runs)
        {
            MatVal m = (MatVal)r;
            Assert.Equal(2 * Math.Exp(-1), m.get_real(m.Rows - 1, 1), 4);
            Assert.Equal(-Math.Exp(-1), m.get_real(m.Rows - 1, 2), 4);
        }
    }

    [Fact]
    public void SolvesPoissonByMultigridAndRelaxation()
    {
        // u = sin(pi x) sin(pi y): u_xx + u_yy = -2 pi^2 u, zero on the border.
        int n = 33;
        // The grid is n x n with spacing 1/(n - 1). The coefficients 1, 1, 1, 1 and -4 form the
        // five-point Laplacian, f is the right side scaled by h^2, and zero is the starting guess.
        MatVal f = new MatVal(n, n), one = new MatVal(n, n), four = new MatVal(n, n), zero = new MatVal(n, n);
        for (int i = 0; i < n * n; i++)
        {
            // u is symmetric in x and y, so it does not matter which index m_rarr treats as the
            // row.
            double x = (i % n) / (n - 1.0), y = (i / n) / (n - 1.0);
            f.m_rarr[i] = -2 * Math.PI * Math.PI * Math.Sin(Math.PI * x) * Math.Sin(Math.PI * y) / ((n - 1.0) * (n - 1.0));
            one.m_rarr[i] = 1;
            four.m_rarr[i] = -4;
        }
        // cos(pi/(n - 1)) is the Jacobi spectral radius for this square grid.
        MatVal u = (MatVal)DiffEq.relax(one, one, one, one, four, f, zero, N(Math.Cos(Math.PI / (n - 1))));
        // (16, 16) is x = y = 0.5, where u = 1.
        Assert.Equal(1.0, u.get_real(16, 16), 2);
        MatVal rhs = new MatVal(n, n);
        // multigrid takes the right side without the h^2 factor, so the factor is removed here.
        for (int i = 0; i < n * n; i++) rhs.m_rarr[i] = f.m_rarr[i] * (n - 1.0) * (n - 1.0);
        MatVal g = (MatVal)DiffEq.multigrid(rhs, N(2));
        Assert.Equal(u.get_real(16, 16), g.get_real(16, 16), 4);
        Assert.Equal(u.get_real(8, 20), g.get_real(8, 20), 4);
    }
}
