/*
 * Checks distribution functions and sample statistics against reference values: the normal
 * density, CDF and quantile, the Poisson mass, CDF and quantile, then median, standard deviation,
 * histogram and seeded normal draws. N and R convert between double and NumVal.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class StatisticsTests
{
    static NumVal N(double x) { return new NumVal(x); }

    static double R(object v) { return ((NumVal)v).Data.rp; }

    [Fact]
    public void NormalAndPoissonAgainstKnownValues()
    {
        Assert.Equal(0.3989422804014327, R(Statistics.Dnorm(N(0), N(0), N(1))), 12);
        Assert.Equal(0.9750021048517795, R(Statistics.Pnorm(N(1.96), N(0), N(1))), 12);
        Assert.Equal(1.959963984540054, R(Statistics.Qnorm(N(0.975), N(0), N(1))), 9);
        // The Poisson mass at 2 with mean 3 is 3² e^−3 / 2! = 4.5 e^−3.
        Assert.Equal(4.5 * Math.Exp(-3), R(Statistics.Dpois(N(2), N(3))), 12);
        MatVal p = (MatVal)Statistics.Ppois(new MatVal(new double[] { 0, 2 }), N(3));
        // The CDF at 2 sums the masses at 0, 1 and 2: (1 + 3 + 4.5) e^−3 = 8.5 e^−3; a vector
        // input gives one result per entry.
        Assert.Equal(8.5 * Math.Exp(-3), p.get_real(1), 12);
        // P(X ≤ 2) = 8.5 e^−3 ≈ 0.42 is below 0.5, while P(X ≤ 3) = 13 e^−3 ≈ 0.65 reaches it, so
        // the median is 3.
        Assert.Equal(3.0, R(Statistics.Qpois(N(0.5), N(3))));
    }

    [Fact]
    public void EmptySamplesAndBadParametersRaise()
    {
        // An empty sample raises this message rather than producing a value.
        AppException e = Assert.Throws<AppException>(() => Statistics.Var(new object[] { new MatVal(0) }));
        Assert.Equal("not enough sample points", e.Message);
        e = Assert.Throws<AppException>(() => Statistics.Dnorm(N(0), N(0), N(0)));
        // A standard deviation of 0 is rejected, and the exception names argument 3, the position
        // of that parameter.
        Assert.Equal(3u, e.Argument);
    }

    [Fact]
    public void SampleSummariesHistogramsAndDraws()
    {
        MatVal x = new MatVal(new double[] { 1, 2, 2, 3, 7 });
        Assert.Equal(2.0, R(Statistics.median(new object[] { x })));
        // The mean of 1, 2, 2, 3, 7 is 3; the squared deviations sum to 4 + 1 + 1 + 0 + 16 = 22,
        // and 22 / (n − 1) = 5.5, so Stdev is the sample form.
        Assert.Equal(Math.Sqrt(5.5), R(Statistics.Stdev(new object[] { x })), 12);
        MatVal h = (MatVal)Statistics.hist(new MatVal(new double[] { 0, 2, 4, 8 }), x);
        // Bin edges 0, 2, 4, 8 take 1, then 2, 2, 3, then 7; the 2s land in the second bin, so
        // each bin includes its lower edge.
        Assert.Equal(new[] { 1.0, 3, 1 }, new[] { h.get_real(0), h.get_real(1), h.get_real(2) });
        Statistics.Seed(N(7));
        MatVal d = (MatVal)Statistics.rnorm(N(2000), N(5), N(2));
        // Seeding makes the 2000 draws repeatable; precision 0 only requires that their mean
        // rounds to 5.
        Assert.Equal(5.0, R(Statistics.mean(new object[] { d })), 0);
    }
}
