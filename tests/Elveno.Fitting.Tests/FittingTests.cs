/*
 * Checks interpolation, polynomial fitting with roots, and nonlinear fits from Fitting. The data
 * use eight fixed, uneven abscissae X; Y samples a function at them and R reads the real part of a
 * scalar.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class FittingTests
{
    static readonly MatVal X = new MatVal(new double[] { -4, -3, -1, 0, 1.5, 2, 3, 4 });

    static MatVal Y(Func<double, double> f)
    {
        double[] y = new double[X.Rows];
        for (int i = 0; i < y.Length; i++) y[i] = f(X.get_real(i));
        return new MatVal(y);
    }

    static double R(object v) { return ((NumVal)v).Data.rp; }

    [Fact]
    public void LinearAndSplineInterpolation()
    {
        MatVal y = Y(x => x * x * x);
        // 1.625 is a quarter of the way from 1.5 to 2, so the weights are 0.75 on 1.5^3 = 3.375
        // and 0.25 on 2^3 = 8.
        Assert.Equal(0.75 * 3.375 + 0.25 * 8, R(Fitting.linterp(X, y, new NumVal(1.625))), 12);
        // Cubic ends extrapolate the second derivative linearly, so a cubic comes back exactly.
        Assert.Equal(0.125, R(Fitting.interp(Fitting.cspline(X, y), X, y, new NumVal(0.5))), 10);
        MatVal u = new MatVal(new double[] { -4, -1, 0, 1.5, 2, 4 });
        // u gives the knots for a degree-3 B-spline, which reproduces the cubic exactly: (-2.5)^3
        // = -15.625.
        Assert.Equal(-15.625, R(Fitting.interp(Fitting.bspline(X, y, u, new NumVal(3)), X, y, new NumVal(-2.5))), 9);
    }

    [Fact]
    public void PolynomialFitAndItsRoots()
    {
        MatVal y = Y(x => (x - 1) * (x - 2) * (x + 3));
        // (-2 - 1)(-2 - 2)(-2 + 3) = (-3)(-4)(1) = 12.
        Assert.Equal(12.0, R(Fitting.interp(Fitting.regress(X, y, new NumVal(3)), X, y, new NumVal(-2.0))), 10);
        object c = Fitting.regress2(X, y, new NumVal(3));
        // Both root finders take regress2's coefficients. Rounding to 9 places absorbs fitting
        // error, and the roots are expected in ascending order.
        foreach (object r in new[] { Fitting.polyroots_1(c), Fitting.polyroots_0(c, new StrVal("Companion")) })
        {
            MatVal m = (MatVal)r;
            Assert.Equal(new[] { -3.0, 1.0, 2.0 }, new[] { Math.Round(R(m.get(0)), 9), Math.Round(R(m.get(1)), 9), Math.Round(R(m.get(2)), 9) });
        }
    }

    [Fact]
    public void NonlinearFitsRecoverTheirParameters()
    {
        MatVal y = Y(x => 2 * Math.Exp(0.5 * x) + 1);
        // expfit takes a null guess, and element 1 of its result is the rate 0.5.
        MatVal p = (MatVal)Fitting.expfit(1e-10, X, y, null);
        Assert.Equal(0.5, p.get_real(1), 6);
        // f(x, u) = u0 e^(u1 x) + u2, and genfit starts it from [1, 0.3, 0].
        Function f = DelegateFunction.make(new F<object, object, object>((x, u) =>
            new NumVal(((MatVal)u).get_real(0) * Math.Exp(((MatVal)u).get_real(1) * ((NumVal)x).Data.rp) + ((MatVal)u).get_real(2))), 2);
        MatVal q = (MatVal)Fitting.genfit(1e-10, X, y, new MatVal(new double[] { 1, 0.3, 0 }), f);
        Assert.Equal(2.0, q.get_real(0), 5);
    }

    [Fact]
    public void TooFewPointsAndBadArgumentsRaise()
    {
        MatVal two = new MatVal(new double[] { 1, 2 });
        // Two points cannot fix a cubic. A 2x2 matrix as interp's first argument raises with
        // Argument 1.
        AppException e = Assert.Throws<AppException>(() => Fitting.regress(two, two, new NumVal(3)));
        Assert.Equal("too few data points", e.Message);
        e = Assert.Throws<AppException>(() => Fitting.interp(new MatVal(2, 2), two, two, new NumVal(1)));
        Assert.Equal(1u, e.Argument);
    }
}
