/*
 * Exercises the plotting entry points on small inputs whose results can be checked by hand: cplot
 * over one function trace, contour over a matrix, an (x, y, z) triple and a two-argument function,
 * ReduceData on collinear points, and plot3d over a function. Fn and Fn2 wrap C# lambdas as one-
 * and two-argument FunVal values that unpack each NumVal argument by its Real part, so the tests
 * build inputs without an interpreter. Open gives a four-element limits vector of NaN; the clipped
 * contour test shows that a number in a slot sets that limit, so NaN leaves it open.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class PlotTests
{
    /// <summary>
    /// The argument is cast to NumVal, so calling the wrapped function with anything else throws
    /// InvalidCastException.
    /// </summary>
    static FunVal Fn(Func<double, double> f)
    {
        return new FunVal(DelegateFunction.make(new F<object, object>(x => new NumVal(f(((NumVal)x).Real))), 1));
    }

    static FunVal Fn2(Func<double, double, double> f)
    {
        return new FunVal(DelegateFunction.make(new F<object, object, object>((x, y) => new NumVal(f(((NumVal)x).Real, ((NumVal)y).Real))), 2));
    }

    static MatVal Open() { return new MatVal(new[] { double.NaN, double.NaN, double.NaN, double.NaN }); }

    [Fact]
    public void TracesAFunctionOverARange()
    {
        // The range 0, 1 .. 3 gives t = 0, 1, 2, 3; x = t and y = t*t, so the trace points are
        // (0,0), (1,1), (2,4), (3,9).
        object trace = Plot.maketrace(1, new object[] { RngVal.IncrRange(0, 1, 3, Dim.identity) }, Fn(x => x), Fn(x => x * x), 1, 2);
        object[] auto = new object[4];
        // auto, four nulls, goes to each of the last three arguments; as the reads below show,
        // res[3] holds the traces and res[1] the Y stats.
        MatVal res = (MatVal)Plot.cplot(0, 0, 31, 31, 31, new[] { 0 }, new int[0], new[] { trace }, new object[0], auto, auto, auto);
        MatVal t = (MatVal)((MatVal)res[3])[0];
        // Coordinates come back packed as x, y pairs in trace order.
        Assert.Equal(new double[] { 0, 0, 1, 1, 2, 4, 3, 9 }, ((MatVal)t[(int)QP_Trace_info.QP_Trace_coord]).PackReal());
        MatVal y = (MatVal)res[1];
        // Slots 1 and 2 are the Y limits 0 and 9, the data range itself, since the y values differ
        // and nothing widens them.
        Assert.Equal(new double[] { 0, 0, 9 }, new[] { y.get_real(0), y.get_real(1), y.get_real(2) });
        // The Y stats' own min and max come from the y values.
        Assert.Equal(new double[] { 0, 9 }, new[] { y.get_real(5), y.get_real(6) });
        // Math.Log is NaN for every t in -3 .. -1, so no point survives and cplot raises
        // NoPointsToPlot.
        AppException e = Assert.Throws<AppException>(() => Plot.cplot(0, 0, 31, 31, 31, new[] { 0 }, new int[0],
            new[] { Plot.maketrace(1, new object[] { RngVal.IncrRange(-3, 1, -1, Dim.identity) }, Fn(x => x), Fn(Math.Log), 1, 2) }, new object[0], auto, auto, auto));
        Assert.Equal("NoPointsToPlot", e.Message);
    }

    [Fact]
    public void WidensAutoLimitsThatDifferOnlyByRounding()
    {
        object[] auto = new object[4];
        // Runs cplot on t = 0..3 with x = t and y = f(t) and returns the Y stats matrix.
        Func<Func<double, double>, MatVal> yStats = f => (MatVal)((MatVal)Plot.cplot(0, 0, 31, 31, 31, new[] { 0 }, new int[0],
            new[] { Plot.maketrace(1, new object[] { RngVal.IncrRange(0, 1, 3, Dim.identity) }, Fn(x => x), Fn(f), 1, 2) }, new object[0], auto, auto, auto))[1];
        // 0.1 * 3 is 0.30000000000000004 as a double, so the y values differ from 0.3 only by
        // rounding; the limits are pushed out by 0.0003 each side, to 0.2997 and 0.3003.
        MatVal y = yStats(x => x < 2 ? 0.3 : 0.1 * 3);
        Assert.Equal(0.2997, y.get_real(1), 12);
        Assert.Equal(0.3003, y.get_real(2), 12);
        // A small range is a real range and stays as it is.
        y = yStats(x => x * 1e-11);
        Assert.Equal(new double[] { 0, 3e-11 }, new[] { y.get_real(1), y.get_real(2) });
    }

    [Fact]
    public void ContoursASmallSurface()
    {
        // z is a bowl with minimum 0 at (2, 2), 2 at the diagonal neighbours and 8 at the corners.
        MatVal z = new MatVal(5, 5);
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 5; j++)
                z.set_real(i, j, (i - 2) * (i - 2) + (j - 2) * (j - 2));
        // Level 2.5 lies between the grid values 2 and 4, so each line point should be about
        // sqrt(2.5) ≈ 1.58 from the centre; the 1.4 .. 1.8 band allows for interpolation along
        // grid edges.
        MatVal fromData = (MatVal)Plot.contour(0, z, null, null, Open(), new MatVal(new double[] { 2.5 }), null);
        MatVal line = (MatVal)fromData[0];
        for (int k = 0; k < line.Rows; k++)
            Assert.InRange(Math.Sqrt(Math.Pow(line.get_real(k, 0) - 2, 2) + Math.Pow(line.get_real(k, 1) - 2, 2)), 1.4, 1.8);
        // fromData[1] holds the level of each line.
        Assert.Equal(2.5, ((MatVal)fromData[1]).get_real(0));
        // Three levels over z 0..200 from a count: 0, 100 and 200, of which only 100 is a line.
        MatVal fromFn = (MatVal)Plot.contour(0, Fn2((x, y) => x * x + y * y), null, new MatVal(new double[] { 21, 21 }), Open(), new NumVal(3), null);
        Assert.Equal(4, fromFn.Rows);
        Assert.Equal(100.0, ((MatVal)fromFn[1]).get_real(0));
        MatVal circle = (MatVal)fromFn[0];
        for (int k = 0; k < circle.Rows; k++)
            Assert.InRange(Math.Pow(circle.get_real(k, 0), 2) + Math.Pow(circle.get_real(k, 1), 2), 99, 101);
    }

    [Fact]
    public void ContoursClippedGridsAndACornerSaddle()
    {
        // The lower x limit 2 drops the grid line x = 0, so contouring runs over x = 1..4.
        MatVal x = new MatVal(5, 5), y = new MatVal(5, 5), z = new MatVal(5, 5);
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 5; j++)
            {
                // x and y hold the grid indices themselves, so the index of a point and its
                // position agree.
                x.set_real(i, j, i);
                y.set_real(i, j, j);
                z.set_real(i, j, (i - 2) * (i - 2) + (j - 2) * (j - 2));
            }
        // MatVal.Triple passes the coordinates explicitly; only the first limit is set.
        MatVal clipped = (MatVal)Plot.contour(0, MatVal.Triple(x, y, z), null, null,
            new MatVal(new double[] { 2, double.NaN, double.NaN, double.NaN }), new MatVal(new double[] { 2.5 }), null);
        Assert.Equal(4, clipped.Rows);
        // The top-right cell is a saddle whose two pieces lie on two different lines; each line
        // comes out once.
        MatVal s = new MatVal(3, 4);
        s.set_real(1, 1, 1);
        s.set_real(2, 1, 1);
        s.set_real(1, 2, 1);
        s.set_real(2, 3, 1);
        // Two lines give 2 + 3 rows here; a line emitted twice would add rows.
        Assert.Equal(2 + 3, ((MatVal)Plot.contour(0, s, null, null, Open(), new MatVal(new double[] { 0.4 }), null)).Rows);
    }

    [Fact]
    public void ReducesCollinearPointsKeepingTheEnds()
    {
        // The middle point lies exactly on the chord from (0,0) to (2,2), so it is dropped and
        // only the two end points remain.
        MatVal r = (MatVal)Plot.ReduceData(new MatVal(new double[] { 0, 1, 2 }), new MatVal(new double[] { 0, 1, 2 }), new NumVal(0.01), new NumVal(1));
        Assert.Equal(new double[] { 0, 2 }, ((MatVal)r[0]).PackReal());
        Assert.Equal(new double[] { 0, 2 }, ((MatVal)r[1]).PackReal());
    }

    [Fact]
    public void GridsA3DSurface()
    {
        // Limits 0, 2, 0, 1 and grid 3 by 2 give x = 0, 1, 2 and y = 0, 1; x varies fastest in the
        // flattened grid, so z = x*y reads 0, 0, 0, 0, 1, 2.
        MatVal res = (MatVal)Plot.plot3d(0, Fn2((x, y) => x * y), null, new MatVal(new double[] { 0, 2, 0, 1 }), new MatVal(new double[] { 3, 2 }), null);
        Assert.Equal("surface", res[0].ToString());
        MatVal g = (MatVal)res[1];
        Assert.Equal(new double[] { 0, 1, 2, 0, 1, 2 }, ((MatVal)g[0]).PackReal());
        Assert.Equal(new double[] { 0, 0, 0, 1, 1, 1 }, ((MatVal)g[1]).PackReal());
        Assert.Equal(new double[] { 0, 0, 0, 0, 1, 2 }, ((MatVal)g[2]).PackReal());
        // Limits 1, 0, 0, 1 put the lower x above the upper x, and plot3d rejects them.
        AppException e = Assert.Throws<AppException>(() => Plot.plot3d(0, Fn2((x, y) => x), null, new MatVal(new double[] { 1, 0, 0, 1 }), new MatVal(new double[] { 3, 2 }), null));
        Assert.Equal("plot3D invalid limits vector", e.Message);
    }
}
