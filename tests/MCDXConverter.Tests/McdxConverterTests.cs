using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using MCDXConverter;
using Xunit;

public class McdxConverterTests
{
    private const string Ws30 = "xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'";
    private static readonly XNamespace Ws50 = "http://schemas.selnozo.com/worksheet50";

    [Fact]
    public void AWorksheetOfMathAndAPageBreakBecomesAPackageWithItsRegionsInOrder()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string old = Path.Combine(dir, "old.xmcd"), mcdx = Path.Combine(dir, "new.mcdx");
        File.WriteAllText(old, "<worksheet/>");
        IMcdxConverter converter = new CMcdxConverter();

        const string define = "><math><ml:define><ml:id>x</ml:id><ml:real>3</ml:real></ml:define></math></region>";
        IRegion later = converter.CreateRegion(RegionType.MathRegion, "<region region-id='3' left='10' top='150' " + Ws30 + define);
        IRegion pageBreak = converter.CreateRegion(RegionType.PageBreakRegion, "<region region-id='2' left='0' top='100' " + Ws30 + "><pageBreak/></region>");
        IRegion first = converter.CreateRegion(RegionType.MathRegion, "<region region-id='1' left='10' top='20' " + Ws30 + define);
        foreach (IRegion region in new[] { later, pageBreak, first })
            Assert.True(converter.AddRegion(region));
        converter.CreateMcdxFile(mcdx, old);

        using (Package package = Package.Open(mcdx, FileMode.Open, FileAccess.Read))
        {
            XDocument worksheet;
            using (Stream s = package.GetPart(new Uri("/mathcad/worksheet.xml", UriKind.Relative)).GetStream())
                worksheet = XDocument.Load(s);
            var regions = worksheet.Descendants(Ws50 + "region").ToList();
            Assert.Equal(new[] { "1", "2", "3" }, regions.Select(r => (string)r.Attribute("region-id")));
            Assert.Equal(new[] { "math", "pageBreak", "math" }, regions.Select(r => r.Elements().First().Name.LocalName));
            Assert.True(package.PartExists(new Uri("/mathcad/settings/calculation.xml", UriKind.Relative)));
            Assert.True(package.PartExists(new Uri("/originalWorksheet/old.xmcd", UriKind.Relative)));
        }
    }

    [Fact]
    public void ARegionOfAnUnknownKindOrWithNoRegionInTheNewFormatIsRefusedAndCanGoInAsAnImage()
    {
        IMcdxConverter converter = new CMcdxConverter();
        const string data = "<region region-id='3' left='0' top='0' xmlns='http://schemas.selnozo.com/worksheet30'><ole/></region>";

        Assert.Null(converter.CreateRegion((RegionType)99, data));
        Assert.False(converter.AddRegion(converter.CreateRegion((RegionType)99, data)));
        IRegion ole = converter.CreateRegion(RegionType.OleObject, data);
        Assert.False(converter.AddRegion(ole));
        Assert.True(converter.AddRegionAsImage(ole, Path.Combine(Path.GetTempPath(), "ole.png")));
    }
}
