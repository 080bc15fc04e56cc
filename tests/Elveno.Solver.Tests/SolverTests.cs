/*
 * Drives Solver.Solve through one wrapper to test least-error fitting, feasible-point finding and
 * minimization on problems with known answers. Fn turns a C# lambda into a one-argument Function.
 * With one unknown, the guess is passed as a bare value; with more, it is passed as an object[],
 * which is also the shape the constraint functions receive. Strs builds the sense string for each
 * constraint, such as "E" or "G".
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class SolverTests
{
    static Function Fn(Func<object, object> f) { return DelegateFunction.make(new F<object, object>(o => f(o)), 1); }
    static double R(object v) { return ((NumVal)v).Data.rp; }
    static object[] Strs(params string[] s) { return Array.ConvertAll(s, x => (object)new StrVal(x)); }

    static object[] Solve(int minerr, Function objective, object[] guess, Function[] cons, object[] senses)
    {
        // As the tests use it, a null objective with minerr 0 looks for a feasible point, minerr 1
        // minimizes the constraint error, and a non-null objective is minimized.
        return (object[])Solver.Solve(0, 1e-10, 1e-6, minerr, objective, guess.Length, guess.Length == 1 ? guess[0] : guess, cons.Length, cons, senses, null, null, null, 0, null);
    }

    [Fact]
    public void MinErrFitsAnExponential()
    {
        double[] t = { 0, 1, 2, 3, 4 }, y = Array.ConvertAll(t, v => 2.5 * Math.Exp(-0.7 * v));
        // The residuals of y = a exp(k t), one constraint with a vector result.
        Function resid = Fn(o => {
            object[] p = (object[])o;
            double a = R(p[0]), k = R(p[1]);
            // Five residuals a·e^(k·t) − y; the data are exact, so the error reaches 0 at a = 2.5,
            // k = −0.7.
            return new MatVal(Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, i => a * Math.Exp(k * t[i]) - y[i]));
        });
        // Starting from a = 1, k = −0.1, the result holds the parameters first and the remaining
        // error second.
        object[] r = Solve(1, null, new object[] { new NumVal(1.0), new NumVal(-0.1) }, new[] { resid }, Strs("E"));
        object[] p2 = (object[])r[0];
        Assert.Equal(2.5, R(p2[0]), 6);
        Assert.Equal(-0.7, R(p2[1]), 6);
        Assert.True(R(r[1]) < 1e-12);
    }

    [Fact]
    public void FindMeetsEqualityAndInequality()
    {
        // x^2 = 2 with x >= 1, from a guess that breaks the inequality.
        object[] r = Solve(0, null, new object[] { new NumVal(0.5) },
            new[] { Fn(x => new NumVal(R(x) * R(x) - 2)), Fn(x => new NumVal(R(x) - 1)) }, Strs("E", "G"));
        // x² = 2 has roots ±√2, and x ≥ 1 rules out −√2.
        Assert.Equal(Math.Sqrt(2), R(r[0]), 6);
    }

    [Fact]
    public void FindWithConflictingConstraintsHasNoSolution()
    {
        // x = 1 and x = 2 cannot both hold, so find raises slvNoSoln rather than returning a
        // compromise point.
        AppException e = Assert.Throws<AppException>(() => Solve(0, null, new object[] { new NumVal(0.0) },
            new[] { Fn(x => new NumVal(R(x) - 1)), Fn(x => new NumVal(R(x) - 2)) }, Strs("E", "E")));
        Assert.Equal("slvNoSoln", e.Message);
    }

    [Fact]
    public void MinimizeStopsAtTheSolverLicenceCheck()
    {
        // The Knitro stand-in refuses the licence handshake, so the check stays in force.
        AppException e = Assert.Throws<AppException>(() => Solve(0, Fn(x => new NumVal(R(x) * R(x))), new object[] { new NumVal(3.0) },
            new[] { Fn(x => new NumVal(R(x) - 1)) }, Strs("G")));
        // Minimization ends in this AppException instead of returning a point.
        Assert.Equal("Knitro: Could not validate license", e.Message);
    }
}
