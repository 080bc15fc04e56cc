/*
 * Checks numerical integration and differentiation in Calculus. Fn wraps a real function as a
 * one-argument Function that keeps its argument's units.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class CalculusTests
{
    static Function Fn(Func<double, double> f)
    {
        // The result has a zero imaginary part and takes m_dim from its argument.
        return DelegateFunction.make(new F<object, object>(x => new NumVal(f(((NumVal)x).Data.rp), 0.0, ((NumVal)x).m_dim)), 1);
    }

    [Fact]
    public void IntegratesAPolynomialAndAnInfiniteRange()
    {
        Dim m = Dim.Parse("V{Length 60000}");
        // The integral of 3x^2 - 2x from 0 to 2 is 8 - 4 = 4. The integrand carries Length and so
        // does dx, so the result carries Length squared.
        NumVal r = (NumVal)Calculus.Integrate(new NumVal(1e-8), Fn(x => 3 * x * x - 2 * x), new NumVal(2, 0, m), new NumVal(0, 0, m), 0);
        Assert.Equal(4.0, r.Data.rp, 8);
        Assert.Same(Dim.Pwr(m, 2), r.m_dim);
        double g = ((NumVal)Calculus.Integrate(new NumVal(1e-8), Fn(x => Math.Exp(-x * x)), new NumVal(double.PositiveInfinity), new NumVal(double.NegativeInfinity), 0)).Data.rp;
        Assert.Equal(Math.Sqrt(Math.PI), g, 7);
        // A null tolerance raises "must be real".
        AppException e = Assert.Throws<AppException>(() => Calculus.Integrate(null, Fn(x => x), new NumVal(1), new NumVal(0), 0));
        Assert.Equal("must be real", e.Message);
    }

    [Fact]
    public void TakesDerivatives()
    {
        Assert.Equal(Math.Cos(0.7), ((NumVal)Calculus.NthDerivative(Fn(Math.Sin), 1, new NumVal(0.7))).Data.rp, 9);
        // The third derivative of x^4 is 24x, which gives 36 at 1.5.
        Assert.Equal(24.0 * 1.5, ((NumVal)Calculus.NthDerivative(Fn(x => x * x * x * x), 3, new NumVal(1.5))).Data.rp, 5);
    }
}
