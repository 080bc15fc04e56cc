/*
 * Runs the engine through IEngine under xUnit. Each test adds regions after handle 0 or after one
 * another, reads a region's value with GetValueSync and checks its "%result" or "%errors" entry.
 * Regions refer to each other by name, so updating, removing or adding a definition changes what
 * later regions compute. The static constructor registers tick before any engine is built, and
 * each test ends by disposing the engine in the field e.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Engine;
using Mcd;
using Xunit;

// Jobs of the engine through IEngine, as the console test runner calls it.
public class EngineCoreTests
{
    // A built-in whose value changes each time it is computed, registered the way 038 registers its functions.
    static int s_ticks;
    /// <summary>
    /// The argument is ignored and the counter is raised before use, so each computation returns
    /// one more than the one before: 1, then 2, and so on.
    /// </summary>
    public static object tick(object a)
    {
        return new NumVal(++s_ticks);
    }

    static EngineCoreTests()
    {
        // Wraps the one-argument tick in a delegate function and registers it through menufunc.
        // This runs once, before the first instance, so every engine built by these tests can call
        // tick.
        McdRun.values.menufunc(null, McdRun.Free.singleton, null, McdRun.StdArgs.singleton,
            Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(tick), 1));
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own engine.
    /// </summary>
    readonly IEngine e = new Factory().NewFactory().NewEngine();

    object Result(int h)
    {
        // Fails the test with the first error's text if the region reports errors. Otherwise
        // "%result" is read as a real and returned boxed, so callers compare it with double
        // literals.
        IDictionary d = e.GetValueSync(h, 0);
        Assert.False(d.Contains("%errors"), d.Contains("%errors") ? ((IList)d["%errors"])[0].ToString() : "");
        return ((DimVal)d["%result"]).asReal(uint.MaxValue);
    }

    [Fact]
    public void DefinitionEvaluationAndRecalculation()
    {
        // Handle 0 places the region first, and each returned handle anchors the next AddAfter.
        int hx = e.AddAfter(0, "(define x 3)", 0, 0);
        int hy = e.AddAfter(hx, "(eval (+ x 1))", 0, 0);
        Assert.Equal(4.0, Result(hy));
        // Changing x's text makes hy compute again: 5 + 1 = 6.
        e.Update(hx, "(define x 5)", 0, 0);
        Assert.Equal(6.0, Result(hy));
        // A region added later also sees the updated x, so (- x) gives -5.
        Assert.Equal(-5.0, Result(e.AddAfter(hy, "(eval (- x))", 0, 0)));
        e.Dispose();
    }

    [Fact]
    public void UserFunction()
    {
        int hf = e.AddAfter(0, "(define (f y) (+ y y))", 0, 0);
        int hv = e.AddAfter(hf, "(eval (f 4))", 0, 0);
        Assert.Equal(8.0, Result(hv));
        // handed to a built-in of the table: fold(g, 0, v) = g(1, g(2, g(3, 0)))
        int hg = e.AddAfter(hv, "(define (g a b) (+ a (* b b)))", 0, 0);
        // Traced: g(3, 0) = 3, g(2, 3) = 2 + 9 = 11, g(1, 11) = 1 + 121 = 122.
        int hs = e.AddAfter(hg, "(eval (fold g 0 (op_matrix 3 1 1 2 3)))", 0, 0);
        Assert.Equal(122.0, Result(hs));
        // a worksheet definition comes before the built-in of the same name
        int hl = e.AddAfter(hs, "(define (ln y) (* y 2))", 0, 0);
        // The worksheet's ln gives 3 * 2 = 6, where the built-in would give about 1.0986.
        Assert.Equal(6.0, Result(e.AddAfter(hl, "(eval (ln 3))", 0, 0)));
        e.Dispose();
    }

    [Fact]
    public void AValueWithUnits()
    {
        int hx = e.AddAfter(0, "(define x (* 3 L))", 0, 0);
        int hy = e.AddAfter(hx, "(eval (/ (+ x x) T))", 0, 0);
        NumVal y = (NumVal)e.GetValueSync(hy, 0)["%result"];
        Assert.Equal(6.0, y.Real);
        // The expected dimension is parsed with Dim.Parse, so both sides are formatted by the same
        // ToString.
        Assert.Equal(Dim.Parse("Value {Length 60000 Time -60000}").ToString(), y.m_dim.ToString());
        e.Dispose();
    }

    [Fact]
    public void AMatrixProduct()
    {
        int ha = e.AddAfter(0, "(define A (op_matrix 2 2 1 2 3 4))", 0, 0);
        int hp = e.AddAfter(ha, "(eval (* A A))", 0, 0);
        MatVal p = (MatVal)e.GetValueSync(hp, 0)["%result"];
        // With A = [[1,2],[3,4]], A*A is [[1*1+2*3, 1*2+2*4], [3*1+4*3, 3*2+4*4]] =
        // [[7,10],[15,22]].
        Assert.Equal(new[] { 7.0, 10.0, 15.0, 22.0 }, new[] { p.get(0, 0), p.get(0, 1), p.get(1, 0), p.get(1, 1) }.Select(v => ((DimVal)v).asReal(uint.MaxValue)));
        e.Dispose();
    }

    [Fact]
    public void RealLiterals()
    {
        int ha = e.AddAfter(0, "(define a 2.5)", 0, 0);
        // 2.5 * 2 = 5, and .5 - 5e-1 = 0, so the leading-dot and exponent forms must read as the
        // same number.
        Assert.Equal(5.0, Result(e.AddAfter(ha, "(eval (+ (* a 2) (- .5 5e-1)))", 0, 0)));
        e.Dispose();
    }

    [Fact]
    public void StringLiterals()
    {
        // The C# literal holds the engine string a\"b, whose escaped quote reads as one quote
        // character, so concat yields a"bcd.
        int h = e.AddAfter(0, "(eval (concat \"a\\\"b\" \"cd\"))", 0, 0);
        Assert.Equal("a\"bcd", ((DimVal)e.GetValueSync(h, 0)["%result"]).IsString);
        Assert.Equal(4.0, Result(e.AddAfter(h, "(eval (strlen \"abcd\"))", 0, 0)));
        e.Dispose();
    }

    [Fact]
    public void BuiltinsTakingWorksheetSettingsGetThemFromTheEngine()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "d.prn"), "5 3\n1 4\n");
        // Setting CWD lets READPRN resolve the bare file name against the temporary folder.
        e.SetOption("CWD", dir);
        int hm = e.AddAfter(0, "(define M (READPRN \"d.prn\"))", 0, 0);
        // csort on column 0 gives rows (1 4) and (5 3). Rows 0..0 and columns 1..1 then pick 4.
        int hs = e.AddAfter(hm, "(eval (submatrix (csort M 0) 0 0 1 1))", 0, 0);
        Assert.Equal(4.0, Result(hs));
        int ho = e.AddAfter(hs, "(define ORIGIN 1)", 0, 0);
        // Once ORIGIN is 1, indices count from 1, so rows 1..1 and columns 2..2 of the unsorted M
        // pick 3.
        Assert.Equal(3.0, Result(e.AddAfter(ho, "(eval (submatrix M 1 1 2 2))", 0, 0)));
        Directory.Delete(dir, true);
        e.Dispose();
    }

    [Fact]
    public void RemovingTheDefinitionLeavesTheNameUndefined()
    {
        int hx = e.AddAfter(0, "(define x 3)", 0, 0);
        int hy = e.AddAfter(hx, "(eval (+ x 1))", 0, 0);
        Assert.Equal(4.0, Result(hy));
        // After x's definition is removed, hy reports x as undefined and is the only top node
        // left.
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
        // An unknown function name is reported with the same undefined_variable error as an
        // unknown variable.
        Assert.Contains("undefined_variable\tz", ((IList)e.GetValueSync(h1, 0)["%errors"])[0].ToString());
        Assert.Contains("undefined_variable\tnosuch", ((IList)e.GetValueSync(h2, 0)["%errors"])[0].ToString());
        e.Dispose();
    }

    [Fact]
    public void RecalculateAllComputesEveryRegionAgainAndTheBuiltinsAreListed()
    {
        int h = e.AddAfter(0, "(eval (tick 0))", 0, 0);
        double first = (double)Result(h);
        // RecalculateAll calls tick once more, so the value rises by exactly one.
        e.RecalculateAll();
        Assert.Equal(first + 1, Result(h));
        // The engine also implements IBuiltin, whose list of built-in names includes hhmmss.
        Assert.Contains("hhmmss", new ArrayList(((IBuiltin)e).GetBuiltins()).ToArray());
        e.Dispose();
    }

    [Fact]
    public void TheChildrenOfAnAggregateAreItsSubRegions()
    {
        // The y defined in the sub-region is visible to the main text, giving 2 + 1 = 3, and that
        // single sub-region is the only child.
        int h = e.AddAggregateAfter(0, "(eval (+ y 1))", new[] { "(define y 2)" }, 0, 0);
        Assert.Equal(3.0, Result(h));
        Assert.Equal(1, e.ChildCount(h));
        e.Dispose();
    }

    [Fact]
    public void ChildrenMovedWithinTheirScopeStayItsChildren()
    {
        int p = e.AddAfter(0, "(define p 0)", 0, 0);
        int c1 = e.AddChild(p, "(define a 1)", 0, 0);
        int c2 = e.AddChild(p, "(define b 2)", 0, 0);
        int c3 = e.AddChild(p, "(define c 3)", 0, 0);
        // The second argument is the node that moves. The order goes from c1, c2, c3 to c2, c1,
        // c3.
        e.MoveBefore(c3, c1, 0);   // the first child goes before a later one
        Assert.Equal(new object[] { c2, c1, c3 }, new ArrayList(e.Children(p)).ToArray());
        // c3 moves after c2, giving c2, c3, c1. Removing c3 and c2 must then leave c1 under p.
        e.MoveAfter(c2, c3, 0);    // the last child goes after an earlier one
        e.Remove(c3, 0);
        e.Remove(c2, 0);
        Assert.Equal(new object[] { c1 }, new ArrayList(e.Children(p)).ToArray());
        e.Dispose();
    }

    [Fact]
    public void RemovingOnlyTheChildrenKeepsTheNodeInItsScope()
    {
        NodeMap m = new NodeMap(null, 0, NodeMap.NewScope());
        m.InsertFrontNode(0, 1, IMode.AFTER);
        m.InsertFrontNode(1, 2, IMode.CHILD);
        m.InsertFrontNode(2, 3, IMode.CHILD);
        m.InsertFrontNode(2, 4, IMode.AFTER);
        // Node 2 was inserted as a child of 1, with 3 as its child and 4 after it. With true, only
        // 2's children go, so 1 keeps 2 and 4.
        m.RemoveFrontNode(2, true);
        ArrayList l = new ArrayList();
        m.GetChildren(1, l);
        Assert.Equal(new object[] { 2, 4 }, l.ToArray());
        m.InsertFrontNode(2, 5, IMode.CHILD);
        // The new child is 2's first child, which shows that 3 is gone.
        Assert.Equal(5, m.GetChild(2, 0));
        e.Dispose();
    }

    [Fact]
    public void ASolveBlockFindsItsUnknownsFromTheGuesses()
    {
        int hx = e.AddAfter(0, "(define x 1)", 0, 0);
        int hy = e.AddAfter(hx, "(define y 1)", 0, 0);
        // Starting from the guesses x = 1 and y = 1, x + y = 3 and x - y = 1 give x = 2 and y = 1.
        // The checks allow six decimal places.
        int hs = e.AddAfter(hy, "(eval (solveblock ((= (+ x y) 3) (= (- x y) 1)) (Find x y)))", 0, 0);
        IDictionary d = e.GetValueSync(hs, 0);
        Assert.False(d.Contains("%errors"), d.Contains("%errors") ? ((IList)d["%errors"])[0].ToString() : "");
        MatVal r = (MatVal)d["%result"];
        Assert.Equal(2.0, ((DimVal)r.get(0)).asReal(uint.MaxValue), 6);
        Assert.Equal(1.0, ((DimVal)r.get(1)).asReal(uint.MaxValue), 6);
        // Minimize goes to Knitro, whose licence the stand-in refuses.
        int hf = e.AddAfter(hs, "(define (f x) (* x x))", 0, 0);
        int hm = e.AddAfter(hf, "(eval (solveblock ((>= x 1)) (Minimize f x)))", 0, 0);
        Assert.Contains("Knitro: Could not validate license", ((IList)e.GetValueSync(hm, 0)["%errors"])[0].ToString());
        e.Dispose();
    }

    [Fact]
    public void ASymbolicEvaluationCollectsLikeTerms()
    {
        int h = e.AddAfter(0, "(eval (symeval (symbolic () (+ (* 2 a) (* 3 a)))))", 0, 0);
        IDictionary d = e.GetValueSync(h, 0);
        Assert.False(d.Contains("%errors"), d.Contains("%errors") ? ((IList)d["%errors"])[0].ToString() : "");
        // 2a + 3a is collected into one term, and the result is compared by its text.
        Assert.Equal("(* 5 a)", d["%result"].ToString());
        e.Dispose();
    }

    [Fact]
    public void WithALogDirectoryTheEngineLogsItsCallsAsAScript()
    {
        e.GetTopNodes();
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        // Cleared in finally, so the setting does not stay in the process for later tests even
        // when a call throws.
        Environment.SetEnvironmentVariable("DocumentLoggingDirectory", dir);
        IEngine le = new Factory().NewFactory().NewEngine();
        try {
            int hx = le.AddAfter(0, "(define x 3)", 0, 0);
            int hy = le.AddAfter(hx, "(eval (+ x 1))", 0, 0);
            le.GetValueSync(hy, 0);
        } finally {
            Environment.SetEnvironmentVariable("DocumentLoggingDirectory", null);
            le.Dispose();
        }
        // Each add-after is preceded by a move to where it goes, and each is followed by go back
        // and a cursor assert (0, then 1). The value read becomes a wait plus an XML assertion of
        // 4. Only the first file in the folder is read.
        Assert.Equal("mode auto-eval False\r\n\r\ngo end\r\nadd-after (define x 3)\r\ngo back\r\nassert cursor = 0\r\n"
            + "go next\r\nadd-after (eval (+ x 1))\r\ngo back\r\nassert cursor = 1\r\n"
            + "wait .\r\n## assertion 1\r\nassert value . xml= <ml:real>4</ml:real>\r\n",
            File.ReadAllText(Directory.GetFiles(dir)[0]));
        Directory.Delete(dir, true);
        e.Dispose();
    }
}
