using System;
using Mcd;
using Mpl.Run;
using Xunit;
using Jn = JalneNex.values;

public class JalneNexTests
{
    static Function Fn(Func<object, object> f) { return DelegateFunction.make(new F<object, object>(o => f(o)), 1); }

    [Fact]
    public void FindSolvesTheBlocksConstraints()
    {
        // x^2 = 2 and x >= 1 from the guess 0.5: the constraints are lhs - rhs.
        object[] cons = { Fn(x => Jn.constraint(new NumVal(((NumVal)x).Data.rp * ((NumVal)x).Data.rp), new NumVal(2.0))), Fn(x => Jn.constraint(x, NumVal.One)) };
        object r = Jn.op_find(null, new NumVal(1e-10), new NumVal(1e-6), new NumVal(0.5), cons, new object[] { new StrVal("E"), new StrVal("G") });
        Assert.Equal(Math.Sqrt(2), ((NumVal)r).Data.rp, 6);
    }

    [Fact]
    public void MinErrGivesTheBestPointAndItsError()
    {
        // x = 1 and x = 3 cannot both hold: MinErr stops at 2 with the error left.
        object[] cons = { Fn(x => Jn.constraint(x, NumVal.One)), Fn(x => Jn.constraint(x, new NumVal(3.0))) };
        MatVal r = (MatVal)Jn.op_minerr(True.singleton, new NumVal(1e-10), new NumVal(1e-6), new NumVal(0.0), cons, new object[] { new StrVal("E"), new StrVal("E") });
        Assert.Equal(2.0, ((NumVal)r.get(0)).Data.rp, 6);
        Assert.Equal(2.0, ((NumVal)r.get(1)).Data.rp, 6);
    }
}
