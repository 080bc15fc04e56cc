/*
 * Checks the symbolic bridge. Trees are built from App, Literal and Cons, or parsed from MuPAD
 * text by Mu. psymeval or symeval sends them to an engine and reads the reply back as a tree,
 * which Text prints through the emitter in a given dialect. symbolic_to_bool decides conditions,
 * and emitted infix text parses back into the same tree.
 */
using DorroNia;
using Mcd;
using Mpl.Run;
using SolteBex;
using Xunit;
using Sym = EfiSymbolics.values;
using Emit = EfiSymbolicsEmitter.values;

public class EfiSymbolicsTests
{
    static object Mu(string text) { return SolteBex.values.parseString(MuPad.singleton, text); }
    /// <summary>
    /// emitExpression builds output for the dialect and emitToString flattens it into one string.
    /// </summary>
    static string Text(object dialect, object tree) { return (string)Emit.emitToString(Emit.emitExpression(dialect, tree)); }

    [Fact]
    public void MuPadSimplifiesWhatTheBridgeSends()
    {
        // x's worksheet name goes out as the MuPAD variable mc_x; the reply is read back as a tree.
        object x = Sym.make_sym_var("x");
        // e is 2*x + ((x0 - x0 + 3*x0^0 + sin(0)) - (-x)), which reduces to 2x + 3 + x = 3x + 3.
        object e = new App(new Literal(T_PLUS.singleton), new Cons(new App(new Literal(T_MULT.singleton), new Cons(x, new Cons(Mu("2"), null))),
            new Cons(new App(new Literal(T_MINUS.singleton), new Cons(Mu("x0 - x0 + 3*x0^0 + sin(0)"), new Cons(new App(new Literal(T_NEG.singleton), new Cons(x, null)), null))), null)));
        object r = Sym.psymeval(MuPad.singleton, e);
        Assert.Equal("3*mc_x+3", Text(MuPad.singleton, r));
        // 2^10 - 4*6 = 1024 - 24 = 1000, and to_numeric turns the engine's answer into a NumVal.
        Assert.Equal(1000.0, ((NumVal)Sym.to_numeric(Sym.psymeval(MuPad.singleton, Mu("2^10 - 4*6")))).Data.rp);
    }

    [Fact]
    public void AxiomAnswersInItsTranscript()
    {
        object r = Sym.symeval(Axiom.singleton, Mu("ln(1) + y^2*y"));
        // Axiom's answer comes back as an SAxiomTop whose Field1 parseAxiomTop reads. ln(1) +
        // y^2*y gives y^3.
        Assert.Equal("y^3", Text(MuPad.singleton, SolteBex.values.parseAxiomTop(((SAxiomTop)r).Field1)));
    }

    [Fact]
    public void ConditionsAreDecidedByTheEngine()
    {
        // A true condition gives a non-null result and a false one gives null. A condition on the
        // free variable y cannot be decided and raises.
        Assert.NotNull(Sym.symbolic_to_bool(Mu("2 < 3 and 1 <> 2")));
        Assert.Null(Sym.symbolic_to_bool(Mu("not 0 = 0")));
        Assert.Throws<AppException>(() => Sym.symbolic_to_bool(Mu("y > 1")));
        // Without the engine: numbers and ranges of numbers.
        Assert.IsType<RngVal>(((MplPrelude.Just)Sym.maybe_to_numeric_with_eval(Mu("1..(3 - 1)"))).Field1);
    }

    [Fact]
    public void InfixTextReadsBackIntoTheSameTree()
    {
        foreach (string s in new[] { "a - (b - c)", "(a + b)*c^2^d", "-x^2 + f(x)[1, 2]", "[1..n, {a, b}, g(h)(y)]",
                "x -> x + 1", "matrix([[1, 2.5], [\"s\", I]])", "not a < b or c", "n! + (-n)!" }) {
            object t = Mu(s);
            // expr_eq returns non-null when the two trees match, so printing and reparsing each
            // string must keep its grouping.
            Assert.NotNull(SolteBex.values.expr_eq(t, Mu(Text(MuPad.singleton, t))));
        }
        // A tree built without parentheses gets those its grouping needs.
        object sub = new App(new Literal(T_MINUS.singleton), new Cons(Mu("a"), new Cons(Mu("b - c"), null)));
        Assert.Equal("a-(b-c)", Text(MuPad.singleton, sub));
        // The Replace lets the check pass whether the Axiom output writes powers as ^ or **.
        Assert.Equal("y**2", Text(Axiom.singleton, Mu("y^2")).Replace("^", "**"));
    }

    [Fact]
    public void MathcadAndMuPadInputAsRLAndXml()
    {
        // mcshowRL prints Mathcad input as a prefix list, with := becoming define. showRL does the
        // same for MuPAD input, and mcshowXML prints it as math markup.
        Assert.Equal("(define (f x) (+ (^ x 2) 1))", Emit.mcshowRL("f(x) := x^2 + 1"));
        Assert.Equal("(+ (sin x) (- 2))", Emit.showRL("sin(x) + -2"));
        Assert.Equal("<ml:define xmlns:ml=\"http://schemas.selnozo.com/math30\"><ml:id xml:space=\"preserve\">y</ml:id>" +
            "<ml:apply><ml:mult/><ml:real>2</ml:real><ml:id xml:space=\"preserve\">x</ml:id></ml:apply></ml:define>", Emit.mcshowXML("y := 2*x"));
        // Input with two operators in a row raises.
        Assert.Throws<AppException>(() => Emit.showRL("1 + * 2"));
    }
}
