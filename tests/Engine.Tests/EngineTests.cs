/*
 * Tests core runtime pieces: the s-expression Reader and PCons printing, UnwindProtect cleanup,
 * LabeledDictionary key matching with the Labels and Tags helpers, and the Timing stopwatch. Sym
 * is a minimal symbol whose ToString is its name, so printed lists show symbols bare. Read builds
 * a Reader that turns each name into a Sym and reads one form from the string.
 */
using System;
using System.IO;
using System.Threading;
using Engine;
using Mpl.Run;
using Xunit;

public class EngineTests
{
    class Sym
    {
        public string Name;
        public override string ToString() { return Name; }
    }

    static object Read(string s)
    {
        Reader r = new Reader(n => new Sym { Name = n }, null);
        return r.read(new PushbackReader(new StringReader(s)), null);
    }

    [Fact]
    public void ReaderReadsListsAndPConsPrintsThemBack()
    {
        // The five elements are a, the pair (b . c), the quoted d, the integer 12 and the string
        // s.
        PCons l = (PCons)Read("(a (b . c) 'd 12 \"s\")");
        Assert.Equal(5, PCons.length(l));
        Assert.IsType<PCons>(l.tl.hd);
        Assert.Equal(12, l.tl.tl.tl.hd);
        Assert.Equal("s", l.tl.tl.tl.tl.hd);
        // Printing gives back the input text, keeping the dotted pair, the quote shorthand and the
        // string quotes.
        Assert.Equal("(a (b . c) 'd 12 \"s\")", l.ToString());
        // An unclosed list and a stray close paren both raise ReaderException.
        Assert.Throws<ReaderException>(() => Read("(a (b"));
        Assert.Throws<ReaderException>(() => Read(")"));
    }

    [Fact]
    public void ListContainingItselfPrintsCircular()
    {
        PCons l = new PCons(null, new PCons(1, null));
        // Making the head the list itself creates a cycle; printing marks the back-reference as
        // %circular instead of recursing.
        l.hd = l;
        Assert.Equal("((%circular) 1)", l.ToString());
    }

    [Fact]
    public void UnwindProtectRunsCleanupAndRethrows()
    {
        bool cleaned = false;
        Function body = DelegateFunction.make(new F<object, object>(a => AppException.Raise("boom", 2u)), 1);
        Function cleanup = DelegateFunction.make(new F<object, object>(a => cleaned = true), 1);
        // cleanup runs even though body throws, and the same exception, with Argument 2, still
        // reaches the caller.
        AppException e = Assert.Throws<AppException>(() => UnwindProtect.Evaluate(body, cleanup));
        Assert.True(cleaned);
        Assert.Equal(2u, e.Argument);
    }

    [Fact]
    public void LabeledDictionaryCanonicalizesAndMatchesWildKeys()
    {
        LabeledDictionary d = new LabeledDictionary();
        d["x{b,a}"] = 1;
        // Labels in braces are order-insensitive, so {b,a} and {a,b} name one key.
        Assert.Equal(1, d["x{a,b}"]);
        // A key made wild by ForceWild matches x{a,b} from x{a}; the plain x{a} does not, and a
        // wild key with another base name finds nothing.
        Assert.Equal(1, d[Labels.ForceWild("x{a}")]);
        Assert.Null(d["x{a}"]);
        Assert.Null(d["y{a,wild}"]);
        // Unmangle reads # as the label separator and gives the labels back sorted.
        Assert.Equal("n{a,b,wild}", Labels.Unmangle("n#b#a#wild"));
        d["%result"] = 2;
        LabeledDictionary e = new LabeledDictionary();
        e["%errors"] = "bad";
        // Merging with a dictionary that holds %errors returns that dictionary itself.
        Assert.Same(e, d.MergeResult(e));
        // Region 26 becomes 001A in the high four hex digits, and the given id fills the low four,
        // written in upper case.
        Assert.Equal("0x001A00AB", Tags.EncodeRegionID(26, "0x00ab"));
        Assert.Equal("0x001A0000", Tags.EncodeRegionID(26, "0x0000"));
    }

    [Fact]
    public void TimingMeasuresStartToStop()
    {
        Timing.Reset();
        Timing.Start();
        Thread.Sleep(30);
        Timing.Stop();
        // The value is read after Stop; sleeping again and reading must give the same value, so
        // Stop freezes it.
        double t = Timing.GetElapsed();
        Thread.Sleep(30);
        // The 30 ms sleep must show as at least 0.02, so the value is in seconds.
        Assert.InRange(t, 0.02, 5);
        Assert.Equal(t, Timing.GetElapsed());
    }
}
