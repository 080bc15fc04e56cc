/*
 * Checks parseString, which turns text in either of two syntaxes into a tree of App and Literal
 * nodes, or throws AppException. The printed tree shows the operator rules: unary minus binds
 * tighter than plus, and ^ groups to the right, so y^3^2 is read as y^(3^2). Matrices come out as
 * SMat nodes, each holding a MatVal of parsed cells.
 */
using DorroNia;
using Mcd;
using Mpl.Run;
using SolteBex;
using Xunit;

public class SolteBexTests
{
    [Fact]
    public void ParsesOperatorsCallRangeAndMatrix()
    {
        var list = (SList)SolteBex.values.parseString(MuPad.singleton, "[-f(x)+2*y^3^2, 1..n, matrix([[1,2],[3,x]])]");
        Assert.Equal("((App (Literal T_PLUS) ((App (Literal T_NEG) ((App (Literal (Id f)) ((Literal (Id x)))))) " +
            "(App (Literal T_MULT) ((Literal (ITok 2)) (App (Literal T_POW) ((Literal (Id y)) (App (Literal T_POW) ((Literal (ITok 3)) (Literal (ITok 2)))))))))) " +
            "(App (Literal T_RANGE2) ((Literal (ITok 1)) (Literal (Id n)))) (SMat Mcd.MatVal))", list.Field1.ToString());
        // Walks the Cons cells of the list to its third element, the SMat, and takes its MatVal.
        var mat = (MatVal)((SMat)((Cons)((Cons)((Cons)list.Field1).Field2).Field2).Field1).Field1;
        // mcd_get_2 takes the row first, from zero: (1,1) is x and (0,1) is 2 in [[1,2],[3,x]].
        Assert.Equal("(Literal (Id x))", mat.mcd_get_2(1, 1).ToString());
        Assert.Equal("(Literal (ITok 2))", mat.mcd_get_2(0, 1).ToString());
        // In the other syntax, "1, 3..9" is a stepped range of start, second value and end.
        Assert.Equal("(App (Literal T_RANGE3) ((Literal (ITok 1)) (Literal (ITok 3)) (Literal (ITok 9))))",
            SolteBex.values.parseString(Mathcad.singleton, "1, 3..9").ToString());
    }

    [Fact]
    public void MalformedInputGivesTheParsersError()
    {
        // Both kinds of syntax error share one message; a ragged matrix gets its own message.
        Assert.Equal("bad_syntax", Assert.Throws<AppException>(() => SolteBex.values.parseString(MuPad.singleton, "1 + * 2")).Message);
        Assert.Equal("bad_syntax", Assert.Throws<AppException>(() => SolteBex.values.parseString(MuPad.singleton, "f(1, 2")).Message);
        Assert.Equal("soltebex: bad matrix", Assert.Throws<AppException>(() => SolteBex.values.parseString(MuPad.singleton, "matrix([[1,2],[3]])")).Message);
    }
}
