/*
 * Checks how tokens print, how curried functions are applied, and how the dialect lexers split
 * text. Tokens print as their name and value in parentheses. A closure is applied one argument at
 * a time or all at once. The lexer's result is walked as a chain of Cons cells and joined into one
 * line, so a whole token stream is checked with one string.
 */
using DorroNia;
using Mpl.Run;
using Xunit;

public class DorroNiaTests
{
    [Fact]
    public void TokensPrintNameAndValue()
    {
        Assert.Equal("(ITok 5)", new ITok(5).ToString());
        Assert.Equal("(LabeledId a b)", new LabeledId("a", "b").ToString());
        Assert.Equal("T_XEI", T_XEI.singleton.ToString());
        // Casting an Op to Tag exposes m_tag, and the test pins "+" to 305.
        Assert.Equal(305, ((Tag)new Op("+")).m_tag);
    }

    [Fact]
    public void FunctionsApplyPartiallyAndCheckArity()
    {
        // closure<int> binds 100 as e and declares arity 3, so 100 + 1 + 2 = 103 whether 1 goes in
        // through Call_1 and 2 through Call, or both go in together.
        Function add = Function.closure<int>(new F<object, int, int, int>((e, a, b) => e + a + b), 100, 3);
        Function add1 = add.Call_1<Function, int>(1);
        Assert.Equal(103, add1.Call(2));
        Assert.Equal(103, add.Call(1, 2));
        // A single argument to an arity-3 function is not a full application, so AssertFullApp
        // raises.
        Assert.Throws<AppException>(() => add.AssertFullApp(1));
    }
}

public class LexerTests
{
    static string Lex(object dialect, string text)
    {
        var parts = new System.Collections.Generic.List<string>();
        // Field1 holds each token and Field2 the rest; a null Field2 ends the list.
        for (var c = (Cons)DorroNia.values.lex(dialect, text); c != null; c = (Cons)c.Field2) {
            parts.Add(c.Field1.ToString());
        }
        return string.Join(" ", parts);
    }

    [Fact]
    public void LexesALineInTwoDialects()
    {
        Assert.Equal("(Id x) T_MC_ASSIGN T_SIN T_LPAREN (Id x) T_RPAREN T_POW (ITok 2) T_NEQ TImagUnit T_MULT (Float 1.5e3) T_FCONCAT (STok a\"b)",
            Lex(MuPad.singleton, "x := sin(x)^2 <> I*1.5e3 @ \"a\\\"b\""));
        Assert.Equal("(Id x) T_MC_ASSIGN T_SIN T_LPAREN (Id x) T_RPAREN T_POW (ITok 2) T_NEQ TImagUnit T_MULT (Float 1.5e3)",
            Lex(Axiom.singleton, "x := sin(x)**2 ~= %i*1.5e3"));
    }

    [Fact]
    public void NumbersRangesAndErrors()
    {
        // 99999999999 is larger than Int32.MaxValue, so it lexes as a BigITok while 1 stays an
        // ITok.
        Assert.Equal("(ITok 1) T_RANGE (BigITok 99999999999) T_FACTORIAL", Lex(Mathcad.singleton, "1..99999999999!"));
        Function num = (Function)DorroNia.values.lexNumTok(Mathcad.singleton);
        Assert.Equal("(Float 0.01)", num.Call("0.01").ToString());
        // The number function raises on text that holds more than one number, and the MuPad lexer
        // raises on "#".
        Assert.Throws<AppException>(() => num.Call("1 2"));
        Assert.Throws<AppException>(() => DorroNia.values.lex(MuPad.singleton, "a # b"));
        Assert.Equal("(Id keyword_fully)", DorroNia.values.to_token("keyword_fully").ToString());
    }
}
