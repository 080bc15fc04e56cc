/*
 * Checks Core's elementary functions on real and complex NumVal values, unit checks, element-wise
 * use over matrices, rounding and number parsing. N casts a result to NumVal.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class CoreTests
{
    static NumVal N(object v) { return (NumVal)v; }

    [Fact]
    public void ElementaryRealAndComplexFunctions()
    {
        Assert.Equal(Math.Atan(0.5), N(Core.atan(new NumVal(0.5))).Data.rp, 12);
        // asinh(2) = ln(2 + sqrt 5). acot(2) = atan(1/2), and acoth(2) = 0.5 ln((2 + 1)/(2 - 1)) =
        // 0.5 ln 3.
        Assert.Equal(Math.Log(2.0 + Math.Sqrt(5.0)), N(Core.asinh(new NumVal(2.0))).Data.rp, 12);
        Assert.Equal(Math.Atan(0.5), N(Core.acot(new NumVal(2.0))).Data.rp, 12);
        Assert.Equal(0.5 * Math.Log(3.0), N(Core.acoth(new NumVal(2.0))).Data.rp, 12);
        Assert.Equal(Math.PI / 4, N(Core.atan2(new NumVal(1.0), new NumVal(1.0))).Data.rp, 12);
        // acsc(2i) = asin(-i/2) = -i asinh(1/2)
        NumVal z = N(Core.acsc(new NumVal(0.0, 2.0)));
        Assert.Equal(0.0, z.Data.rp, 12);
        Assert.Equal(-Math.Log(0.5 + Math.Sqrt(1.25)), z.Data.ip, 12);
        // For a complex argument, erf + erfc must still give 1 + 0i.
        NumVal e = N(Core.erfc(new NumVal(0.5, 0.5)));
        NumVal f = N(Core.erf(new NumVal(0.5, 0.5)));
        Assert.Equal(1.0, e.Data.rp + f.Data.rp, 12);
        Assert.Equal(0.0, e.Data.ip + f.Data.ip, 12);
        // (1 + 2i) - 3 = -2 + 2i.
        NumVal s = N(Core.sub(new NumVal(1.0, 2.0), new NumVal(3.0)));
        Assert.Equal(-2.0, s.Data.rp);
        Assert.Equal(2.0, s.Data.ip);
        // mcpwr works on num_val values passed by ref and writes the result into r. (-8)^(1/3)
        // gives the principal root 2e^(i pi/3) = 1 + i sqrt 3, not -2.
        num_val r = default(num_val), x = new num_val(-8.0), p = new num_val(1.0 / 3.0);
        CoreExports.mcpwr(ref r, ref x, ref p);
        Assert.Equal(1.0, r.rp, 12);
        Assert.Equal(Math.Sqrt(3.0), r.ip, 12);
    }

    [Fact]
    public void DimensionedArgumentToADimensionlessFunctionRaises()
    {
        Dim length = Dim.Parse("V{Length 60000}");
        AppException ex = Assert.Throws<AppException>(() => Core.acoth(new NumVal(2.0, 0.0, length)));
        Assert.Equal("must be dimensionless", ex.Message);
        // Argument names the position of the offending argument, here the first.
        Assert.Equal(1u, ex.Argument);
        // Adding a length to a plain number raises a unit mismatch.
        ex = Assert.Throws<AppException>(() => Core.add(new NumVal(1.0, 0.0, length), new NumVal(1.0)));
        Assert.Equal("the units in this expression do not match", ex.Message);
    }

    [Fact]
    public void FunctionsApplyElementWiseOverMatrices()
    {
        // Real and imaginary arrays give the column vector [1, -1 + i].
        MatVal v = new MatVal(new double[] { 1.0, -1.0 }, new double[] { 0.0, 1.0 }, 2, 1);
        MatVal t = (MatVal)Core.atan(v);
        Assert.Equal(Math.PI / 4, t.get_real(0, 0), 12);
        NumVal t1 = N(Core.atan(new NumVal(-1.0, 1.0)));
        Assert.Equal(t1.Data.rp, t.get_real(1, 0), 12);
        Assert.Equal(t1.Data.ip, t.get_imag(1, 0), 12);
        // A scalar meets each element: 10 + [1, 2] = [11, 12], and 7 mod [2, 4] = [1, 3].
        MatVal sum = (MatVal)Core.add(new NumVal(10.0), new MatVal(new double[] { 1.0, 2.0 }));
        Assert.Equal(new[] { 11.0, 12.0 }, sum.PackReal());
        MatVal m = (MatVal)Core.mod(new NumVal(7.0), new MatVal(new double[] { 2.0, 4.0 }));
        Assert.Equal(new[] { 1.0, 3.0 }, m.PackReal());
        // A matrix nested inside a matrix is accepted, and element 0 of the result is read with
        // get_mixed.
        MatVal nested = new MatVal(new object[] { new NumVal(4.0), new MatVal(new double[] { 9.0 }) });
        MatVal a2 = (MatVal)Core.atan2(nested, new NumVal(0.0));
        Assert.Equal(0.0, N(a2.get_mixed(0)).Data.rp);
        // acoth applied to a 2x2 matrix raises.
        Assert.Throws<AppException>(() => Core.acoth(new MatVal(2, 2)));
        // A 0x1 input gives a 0x1 result.
        MatVal empty = (MatVal)Core.sin(new MatVal(0, 1));
        Assert.Equal(new[] { 0, 1 }, new[] { empty.Rows, empty.Cols });
    }

    [Fact]
    public void Rounding()
    {
        Assert.Equal(3.14, N(Core.round(new NumVal(Math.PI), new NumVal(2.0))).Data.rp, 12);
        // A negative place count rounds to the left of the point, so 1234 becomes 1200.
        Assert.Equal(1200.0, N(Core.round(new NumVal(1234.0), new NumVal(-2.0))).Data.rp);
        MatVal r = (MatVal)Core.round(new MatVal(new double[] { 1.25, -2.5 }), new NumVal(1.0));
        // 1.25 rounds up to 1.3, while -2.5 is already at one place and stays.
        Assert.Equal(new[] { 1.3, -2.5 }, r.PackReal());
        MatVal places = (MatVal)Core.round(new NumVal(Math.PI), new MatVal(new double[] { 0.0, 3.0 }));
        // A vector of place counts gives one result for each count: 3 and 3.142.
        Assert.Equal(new[] { 3.0, 3.142 }, places.PackReal());
        // Round goes to the nearest multiple of the step, so 7 becomes 5 and 13 becomes 15. A zero
        // step raises.
        MatVal steps = (MatVal)Core.Round(new MatVal(new double[] { 7.0, 13.0 }), new NumVal(5.0));
        Assert.Equal(new[] { 5.0, 15.0 }, steps.PackReal());
        Assert.Throws<AppException>(() => Core.Round(new NumVal(7.0), new NumVal(0.0)));
        // Floor gives the largest multiple of the step not above 7: 6 for both 2 and 3.
        MatVal fl = (MatVal)Core.Floor(new NumVal(7.0), new MatVal(new double[] { 2.0, 3.0 }));
        Assert.Equal(new[] { 6.0, 6.0 }, fl.PackReal());
    }

    [Fact]
    public unsafe void NumberAndStringParsing()
    {
        // str2num trims the spaces around the text and reads a complex value, where i or j marks
        // the imaginary part.
        NumVal c = N(Core.str2num(" 1.5e1-2i "));
        Assert.Equal(15.0, c.Data.rp);
        Assert.Equal(-2.0, c.Data.ip);
        Assert.Equal(4.0, N(Core.str2num("4j")).Data.ip);
        Assert.Equal(-0.25, Core.parse_number("-2.5E-1"));
        double d;
        // try_parse_number writes through a double pointer, so this test is unsafe.
        Assert.False(Core.try_parse_number("1.2.3", &d));
        AppException ex = Assert.Throws<AppException>(() => Core.str2num("12x"));
        Assert.Equal("invalid argument", ex.Message);
        Assert.Throws<AppException>(() => Core.parse_number("abc"));
        // str2vec followed by vec2str returns the same string.
        Assert.Equal("AB", ((StrVal)Core.vec2str(Core.str2vec("AB"))).m_string);
    }
}
