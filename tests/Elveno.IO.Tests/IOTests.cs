/*
 * Round-trips data through IO's readers and writers in a fresh temporary directory for each test
 * instance; the constructor creates it and Dispose removes it with its contents. Each call takes
 * the directory first and a StrVal file name after it. Sample builds a 2x3 matrix that mixes
 * reals, a string holding a comma and quotes, and a complex value.
 */
using System;
using System.IO;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class IOTests : IDisposable
{
    /// <summary>
    /// The Guid gives each instance its own directory, so tests that run in parallel do not share
    /// files.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "elveno-io-" + Guid.NewGuid().ToString("N"));

    public IOTests() { Directory.CreateDirectory(dir); }

    public void Dispose() { Directory.Delete(dir, true); }

    static StrVal S(string s) { return new StrVal(s); }

    static MatVal Sample()
    {
        MatVal m = new MatVal(2, 3);
        m.set_real(0, 0, 1.5);
        m.set(0, 1, S("a, \"b\""));
        m.set(0, 2, new NumVal(2, -3));
        m.set_real(1, 0, -4e-7);
        m.set_real(1, 1, 5);
        m.set_real(1, 2, 6);
        return m;
    }

    [Fact]
    public void CsvWrittenThenRead()
    {
        foreach (string dec in new[] { ".", "," })
        {
            // Both decimal marks round-trip, including the string with the comma and quotes and
            // the complex cell.
            IO.WRITECSV(dir, S("d.csv"), Sample(), null, null, S(dec));
            MatVal r = (MatVal)IO.READCSV(dir, S("d.csv"), null, null, null, S(dec));
            Assert.Equal(1.5, r.get_real(0, 0));
            Assert.Equal("a, \"b\"", ((StrVal)r.get(0, 1)).m_string);
            Assert.Equal(-3.0, ((NumVal)r.get(0, 2)).Data.ip);
            Assert.Equal(-4e-7, r.get_real(1, 0));
        }
        // Reading from row 1 with the column pair 1, 2 gives 1x2, and Sample's (1, 2) = 6 lands at
        // (0, 1).
        MatVal part = (MatVal)IO.READCSV(dir, S("d.csv"), new NumVal(1), new MatVal(new double[] { 1, 2 }, null, 1, 2), null, S(","));
        Assert.Equal(new[] { 1, 2 }, new[] { part.Rows, part.Cols });
        Assert.Equal(6.0, part.get_real(0, 1));
    }

    [Fact]
    public void MalformedCsvIsPaddedAndAMissingFileRaises()
    {
        // The second line is short and the third opens a quote that never closes. Rows are padded
        // to 3 columns with the fill value -1, and the open quote takes the rest of the text,
        // newline included.
        File.WriteAllText(Path.Combine(dir, "bad.csv"), "1,2,3\n4,x\n\"5\n");
        MatVal r = (MatVal)IO.READCSV(dir, S("bad.csv"), null, null, new NumVal(-1), null);
        Assert.Equal(new[] { 3, 3 }, new[] { r.Rows, r.Cols });
        Assert.Equal("x", ((StrVal)r.get(1, 1)).m_string);
        Assert.Equal(-1.0, r.get_real(1, 2));
        Assert.Equal("5\n", ((StrVal)r.get(2, 0)).m_string);
        AppException e = Assert.Throws<AppException>(() => IO.READCSV(dir, S("none.csv"), null, null, null, null));
        Assert.Equal(1u, e.Argument);
        // ";" as the decimal mark raises.
        Assert.Throws<AppException>(() => IO.WRITECSV(dir, S("d.csv"), Sample(), null, null, S(";")));
    }

    [Fact]
    public void PrnWrittenAppendedAndRead()
    {
        // The values fill the matrix column by column, so (0, 1) is 3.14159.
        MatVal m = new MatVal(new double[] { 1, 2, 3.14159, 4 }, null, 2, 2);
        // Written with 8 and 4, 3.14159 reads back as 3.142.
        IO.WRITEPRN(dir, 8, 4, S("d.prn"), m, null, null, null);
        // APPENDPRN adds the row [7, 8], giving 3 rows. Appending a 3-row column to this 2-column
        // file raises.
        IO.APPENDPRN(dir, 8, 4, S("d.prn"), new MatVal(new double[] { 7, 8 }, null, 1, 2));
        MatVal r = (MatVal)IO.READPRN(dir, S("d.prn"));
        Assert.Equal(new[] { 3, 2 }, new[] { r.Rows, r.Cols });
        Assert.Equal(3.142, r.get_real(0, 1));
        Assert.Equal(8.0, r.get_real(2, 1));
        Assert.Throws<AppException>(() => IO.APPENDPRN(dir, 8, 4, S("d.prn"), new MatVal(new double[] { 1, 2, 3 })));
    }

    [Fact]
    public void ExcelAndWaveRoundTrips()
    {
        MatVal m = new MatVal(new double[] { 1, -2, 300, 4 }, null, 2, 2);
        // The data go to sheet Data at B2, and reading from the same anchor returns the matrix,
        // with 300 at (0, 1).
        IO.WRITEEXCEL(dir, S("d.xlsx"), m, null, null, S("Data!B2"));
        MatVal x = (MatVal)IO.READEXCEL(dir, S("d.xlsx"), S("Data!B2"), null, null);
        Assert.Equal(300.0, x.get_real(0, 1));
        // The samples are written at 8000 per second with 16 bits, -2 reads back, and element 1 of
        // GETWAVINFO is the rate.
        IO.WRITEWAV(dir, S("d.wav"), new NumVal(8000), new NumVal(16), m);
        Assert.Equal(-2.0, ((MatVal)IO.READWAV(dir, S("d.wav"))).get_real(1, 0));
        Assert.Equal(8000.0, ((MatVal)IO.GETWAVINFO(dir, S("d.wav"))).get_real(1));
    }

    [Fact]
    public void ExcelRangeReadsThatBlockOfTheSheet()
    {
        // Filled column by column, cell B1 holds 4 and C2 holds 8. The range B1:D2 is 2 rows by 3
        // columns, and column D lies past the data, so it reads as NaN.
        IO.WRITEEXCEL(dir, S("r.xlsx"), new MatVal(new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, null, 3, 3), null, null, S("Data!A1"));
        // The Read Excel dialog inserts READEXCEL("r.xlsx", "Data!B1:D2"); D lies past the data.
        MatVal x = (MatVal)IO.READEXCEL(dir, S("r.xlsx"), S("Data!B1:D2"), null, null);
        Assert.Equal(new[] { 2, 3 }, new[] { x.Rows, x.Cols });
        Assert.Equal(new[] { 4.0, 8.0 }, new[] { x.get_real(0, 0), x.get_real(1, 1) });
        Assert.True(double.IsNaN(x.get_real(1, 2)));
    }
}
