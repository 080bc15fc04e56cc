/*
 * Checks two EfiDebug routines. mc_update2 writes one element into a matrix, returns a grown copy
 * and leaves the input as it was. mc_foldr folds a registered builtin over a range from the right.
 */
using Mcd;
using Mpl.Run;
using Xunit;
using EfiDebugValues = EfiDebug.values;

public class EfiDebugTests
{
    private static object Plus(object a, object b)
    {
        // Plus returns 10a + b, so the result shows the order of folding: Plus(3, 0) = 30, Plus(2,
        // 30) = 50, Plus(1, 50) = 60.
        return new NumVal(((NumVal)a).Data.rp * 10 + ((NumVal)b).Data.rp);
    }

    [Fact]
    public void Update2KeepsColumnMajorOrderAndGrowsTheMatrix()
    {
        // The values fill the 2x3 matrix column by column, so (0, 1) is 3 and (1, 2) is 6.
        MatVal m = new MatVal(new double[] { 1, 2, 3, 4, 5, 6 }, null, 2, 3);
        Assert.Equal(3.0, ((NumVal)m.get___nd4735e3a265e16eee03f5971(0, 1)).Data.rp);
        Assert.Equal(6.0, m.get_real(1, 2));
        // Row index 2 lies past the last row of a 2-row matrix, so the result gains a third row.
        // Old cells keep their values with a zero imaginary part.
        MatVal r = (MatVal)EfiDebugValues.mc_update2(m, new NumVal(2), new NumVal(1), new NumVal(7, -1));
        Assert.Equal(3, r.Rows);
        Assert.Equal(3, r.Cols);
        Assert.Equal(4.0, r.get_real(1, 1));
        NumVal c = (NumVal)r.get___nd4735e3a265e16eee03f5971(2, 1);
        Assert.Equal(7.0, c.Real);
        Assert.Equal(-1.0, c.Imag);
        Assert.Equal(0.0, r.get_imag(1, 1));
        Assert.Equal(5.0, m.get_real(0, 2));
        // A dimensioned value as the index raises.
        Assert.Throws<AppException>(() => EfiDebugValues.mc_update2(m, new NumVal(1), new NumVal(1, 0, Dim.Parse("V{Mass 60000}")), m));
    }

    [Fact]
    public void FoldrWalksARangeWithARegisteredFunction()
    {
        // Registering the delegate lets builtin("Plus") return it as a function for mc_foldr.
        McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), null, null, McdRun.StdArgs.singleton,
            DelegateFunction.make(new F<object, object, object>(Plus), 2));
        object f = McdRun.values.builtin("Plus");
        object range = RngVal.mkRange3(new NumVal(1), new NumVal(2), new NumVal(3));
        // Plus(1, Plus(2, Plus(3, 0)))
        Assert.Equal(60.0, ((NumVal)EfiDebugValues.mc_foldr(f, new NumVal(0), range)).Data.rp);
        // A number in place of the function raises.
        Assert.Throws<AppException>(() => EfiDebugValues.mc_foldr(new NumVal(1), null, range));
    }
}
