/*
 * Checks the unit system with no named units. It holds eight base units, each the number 1
 * carrying its own dimension. The second test covers the Dim operations that combine dimensions or
 * raise AppException on a mismatch. It compares results with Assert.Same, so each operation must
 * return the very instance it is compared with, not just an equal one.
 */
using Mcd;
using Mpl.Run;
using Xunit;
using UnitSystemNone = McdStaticUnitSystemNone.values;

public class UnitSystemNoneTests
{
    [Fact]
    public void TheNoneSystemHoldsTheEightBaseUnitsWithTheirDims()
    {
        UnitSystem s = (UnitSystem)UnitSystemNone.system;
        Assert.Equal("none", s.Name);
        // Units are listed in this order, with the name in each unit's first field.
        Assert.Equal(new[] { "M", "L", "T", "Q", "K", "C", "S", "D" }, s.Units.ConvertAll(u => (string)u.Field1).ToArray());
        NumVal m = (NumVal)s.Find("M");
        Assert.Equal(1.0, m.Data.rp);
        Assert.True(m.m_dim == Dim.Parse("V{Mass 60000}"));
        Assert.True(m.m_dim != s.Find("L").m_dim);
        // UnitsOf the mass unit gives a plain 1.
        Assert.Equal(1.0, ((NumVal)UnitSystemNone.mc_UnitsOf(m)).Data.rp);
    }

    [Fact]
    public void DimsCombineAndAMismatchRaises()
    {
        UnitSystem s = (UnitSystem)UnitSystemNone.system;
        Dim mass = s.Find("M").m_dim, length = s.Find("L").m_dim;
        Dim area = Dim.Pwr(length, 2.0);
        // Taking the square root of length squared gives back the same length object.
        Assert.Same(length, Dim.Root(area, 2.0));
        Assert.Same(mass, Dim.Div(Dim.Mult(mass, area), area));
        Assert.Same(Dim.identity, Dim.Div(mass, mass));
        Assert.Same(mass, Dim.Eq(mass, Dim.Mult(mass, Dim.identity), 2));
        // Dim.Eq on unequal dimensions throws, and the exception's Argument holds the position
        // passed in, here 2.
        AppException e = Assert.Throws<AppException>(() => Dim.Eq(mass, length, 2));
        Assert.Equal(2u, e.Argument);
        // Dim.Id throws when given mass.
        Assert.Throws<AppException>(() => Dim.Id(mass, 1));
    }
}
