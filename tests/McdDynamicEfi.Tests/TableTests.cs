/*
 * Checks that the built-in function table is filled and callable. Every name returned by
 * builtin_names must resolve to a Function, and a few entries are applied directly to numbers and
 * matrices, checking their results and units.
 */
using Mcd;
using Mpl.Run;
using Xunit;
using static McdDynamicEfi.values;

// The built-in function table: Update() (run by values' static constructor) registers every built-in.
public class TableTests
{
    /// <summary>
    /// Casts a table entry to Function and applies it to the arguments passed as an array.
    /// </summary>
    static object Call(object builtin, params object[] args) { return ((Function)builtin).Apply(args); }

    [Fact]
    public void AfterUpdateEveryNameResolvesAndTheTableComputes()
    {
        Assert.NotNull(mc.mc_hhmmss);
        foreach (string name in McdRun.values.builtin_names()) Assert.IsAssignableFrom<Function>(McdRun.values.builtin(name));

        Assert.Equal(1.0, ((NumVal)Call(mc_ln, new NumVal(System.Math.E))).Real, 12);
        // init_array fills a 2 by 2 matrix from four numbers chained in Cons cells that end in
        // null. Either fill order gives a determinant of 1*4 - 2*3 = -2.
        MatVal m = McdRun.values.init_array(2, 2, new Cons(new NumVal(1), new Cons(new NumVal(2), new Cons(new NumVal(3), new Cons(new NumVal(4), null)))));
        Assert.Equal(-2.0, ((NumVal)Call(mc_det, m)).Real, 12);
        Dim length = Dim.Parse("Value {Length 60000}");
        // Re of 3+4i with a length dimension is expected to keep that dimension; the two
        // dimensions are compared by their text.
        NumVal re = (NumVal)Call(mc_Re, new NumVal(3, 4, length));
        Assert.Equal(3.0, re.Real);
        Assert.Equal(length.ToString(), re.m_dim.ToString());
    }

    [Fact]
    public void AMathValueForADoubleParameterIsReadAsOne()
    {
        // Rkadapt's first parameter, the accuracy, is a double: y' = y from y(0) = 1 gives y(1) = e.
        Function d = DelegateFunction.make(new F<object, object, object>((x, y) => y), 2);
        MatVal y0 = McdRun.values.init_array(1, 1, new Cons(new NumVal(1), null));
        // Arguments are: accuracy 1e-8, initial vector [1], interval 0 to 1, 10 steps, and the
        // derivative. The entry at (10, 1) of the result is expected to equal e to 6 places.
        MatVal r = (MatVal)Call(mc_Rkadapt2, new NumVal(1e-8), y0, new NumVal(0), new NumVal(1), new NumVal(10), d);
        Assert.Equal(System.Math.E, ((DimVal)r.get(10, 1)).asReal(), 6);
    }
}
