using System.Collections;
using Engine;
using Mcd;
using Xunit;

// Jobs of the engine through IEngine, as the console test runner calls it. Until 038's table is
// in, the built-in "add" (the operator +) is registered here the way 038 registers its functions.
public class EngineCoreTests
{
    public static object add(object a, object b)
    {
        return new NumVal(((DimVal)a).asReal(uint.MaxValue) + ((DimVal)b).asReal(uint.MaxValue));
    }

    static EngineCoreTests()
    {
        McdRun.values.menufunc(null, McdRun.Free.singleton, null, McdRun.StdArgs.singleton,
            Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(add), 2));
    }

    readonly IEngine e = new Factory().NewFactory().NewEngine();

    object Result(int h)
    {
        IDictionary d = e.GetValueSync(h, 0);
        Assert.False(d.Contains("%errors"), d.Contains("%errors") ? ((IList)d["%errors"])[0].ToString() : "");
        return ((DimVal)d["%result"]).asReal(uint.MaxValue);
    }

    [Fact]
    public void DefinitionEvaluationAndRecalculation()
    {
        int hx = e.AddAfter(0, "(define x 3)", 0, 0);
        int hy = e.AddAfter(hx, "(eval (+ x 1))", 0, 0);
        Assert.Equal(4.0, Result(hy));
        e.Update(hx, "(define x 5)", 0, 0);
        Assert.Equal(6.0, Result(hy));
        e.Dispose();
    }

    [Fact]
    public void UserFunction()
    {
        int hf = e.AddAfter(0, "(define (f y) (+ y y))", 0, 0);
        int hv = e.AddAfter(hf, "(eval (f 4))", 0, 0);
        Assert.Equal(8.0, Result(hv));
        e.Dispose();
    }

    [Fact]
    public void RemovingTheDefinitionLeavesTheNameUndefined()
    {
        int hx = e.AddAfter(0, "(define x 3)", 0, 0);
        int hy = e.AddAfter(hx, "(eval (+ x 1))", 0, 0);
        Assert.Equal(4.0, Result(hy));
        e.Remove(hx, 0);
        IDictionary d = e.GetValueSync(hy, 0);
        Assert.Contains("undefined_variable\tx", ((IList)d["%errors"])[0].ToString());
        Assert.Equal(new object[] { hy }, new ArrayList(e.GetTopNodes()).ToArray());
        e.Dispose();
    }

    [Fact]
    public void ErrorsOfTheMath()
    {
        int h1 = e.AddAfter(0, "(eval (+ z 1))", 0, 0);
        int h2 = e.AddAfter(h1, "(eval (nosuch 1))", 0, 0);
        Assert.Contains("undefined_variable\tz", ((IList)e.GetValueSync(h1, 0)["%errors"])[0].ToString());
        Assert.Contains("undefined_variable\tnosuch", ((IList)e.GetValueSync(h2, 0)["%errors"])[0].ToString());
        e.Dispose();
    }
}
