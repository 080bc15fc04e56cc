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
        Assert.Equal(305, ((Tag)new Op("+")).m_tag);
    }

    [Fact]
    public void FunctionsApplyPartiallyAndCheckArity()
    {
        Function add = Function.closure<int>(new F<object, int, int, int>((e, a, b) => e + a + b), 100, 3);
        Function add1 = add.Call_1<Function, int>(1);
        Assert.Equal(103, add1.Call(2));
        Assert.Equal(103, add.Call(1, 2));
        Assert.Throws<AppException>(() => add.AssertFullApp(1));
    }
}
