/*
 * Checks the converter that turns old-format worksheet regions into a new package. Regions are
 * built from XML text with CreateRegion, queued with AddRegion, and written by CreateMcdxFile,
 * which is also given the path of an existing old file. Each test reads the package back with
 * System.IO.Packaging and LINQ to XML and asserts on its parts. The part URIs and the new
 * worksheet namespace are what tie the assertions to the writer's output. In the third test,
 * FileInput and ImportWizard setters run before the regions are added, because the read calls in
 * the output are built from those values.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using MCDXConverter;
using Xunit;

public class McdxConverterTests
{
    /// <summary>
    /// Namespace declarations spliced into each region's opening tag, so that both the default
    /// namespace and the ml prefix resolve when CreateRegion parses the text.
    /// </summary>
    private const string Ws30 = "xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'";
    /// <summary>
    /// Regions in the written worksheet part are found in this namespace, not in the one the input
    /// regions use.
    /// </summary>
    private static readonly XNamespace Ws50 = "http://schemas.selnozo.com/worksheet50";

    [Fact]
    public void AWorksheetOfMathAndAPageBreakBecomesAPackageWithItsRegionsInOrder()
    {
        // A fresh random folder for each test keeps the old and new files of repeated or parallel
        // runs apart.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string old = Path.Combine(dir, "old.xmcd"), mcdx = Path.Combine(dir, "new.mcdx");
        // The test expects this file to be copied into the package under /originalWorksheet, so it
        // must exist; its content is never checked.
        File.WriteAllText(old, "<worksheet/>");
        IMcdxConverter converter = new CMcdxConverter();

        const string define = "><math><ml:define><ml:id>x</ml:id><ml:real>3</ml:real></ml:define></math></region>";
        // Regions are created and added out of order (ids 3, 2, 1 with tops 150, 100, 20). The
        // package is expected to list them as 1, 2, 3, which matches both their ids and their top
        // positions.
        IRegion later = converter.CreateRegion(RegionType.MathRegion, "<region region-id='3' left='10' top='150' " + Ws30 + define);
        IRegion pageBreak = converter.CreateRegion(RegionType.PageBreakRegion, "<region region-id='2' left='0' top='100' " + Ws30 + "><pageBreak/></region>");
        IRegion first = converter.CreateRegion(RegionType.MathRegion, "<region region-id='1' left='10' top='20' " + Ws30 + define);
        // AddRegion accepts both the math kind and the page-break kind.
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
            // The first child element of each region names its kind, so the page break sits as its
            // own region between the two math regions.
            Assert.Equal(new[] { "math", "pageBreak", "math" }, regions.Select(r => r.Elements().First().Name.LocalName));
            // A calculation settings part is expected even though the test sets no settings.
            Assert.True(package.PartExists(new Uri("/mathcad/settings/calculation.xml", UriKind.Relative)));
            Assert.True(package.PartExists(new Uri("/originalWorksheet/old.xmcd", UriKind.Relative)));
        }
    }

    [Fact]
    public void ARegionOfAnUnknownKindOrWithNoRegionInTheNewFormatIsRefusedAndCanGoInAsAnImage()
    {
        IMcdxConverter converter = new CMcdxConverter();
        const string data = "<region region-id='3' left='0' top='0' xmlns='http://schemas.selnozo.com/worksheet30'><ole/></region>";

        // An undefined enum value makes CreateRegion return null, and AddRegion given that null
        // returns false instead of throwing.
        Assert.Null(converter.CreateRegion((RegionType)99, data));
        Assert.False(converter.AddRegion(converter.CreateRegion((RegionType)99, data)));
        // An OLE region can be created but is refused by AddRegion; AddRegionAsImage, given an
        // image path, accepts the same object.
        IRegion ole = converter.CreateRegion(RegionType.OleObject, data);
        Assert.False(converter.AddRegion(ole));
        Assert.True(converter.AddRegionAsImage(ole, Path.Combine(Path.GetTempPath(), "ole.png")));
    }

    [Fact]
    public void AFileInputsColumnRangeAndAnImportWizardsStartingRowKeepTheirPlaceInTheReadCall()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string old = Path.Combine(dir, "old.xmcd"), mcdx = Path.Combine(dir, "new.mcdx");
        File.WriteAllText(old, "<worksheet/>");
        IMcdxConverter converter = new CMcdxConverter();
        const string output = "<math " + Ws30 + "><ml:id>x</ml:id></math>";

        // For this kind, CreateRegion returns a FileInput, so the cast exposes its setters.
        var input = (FileInput)converter.CreateRegion(RegionType.FileInput, "<region region-id='1' left='0' top='0' " + Ws30 + "/>");
        input.SetOutputExpression(output);
        input.SetFileFormat(1);
        input.SetFileName("d.txt");
        input.StartAtRow = 1; input.StopAtRow = -1; input.StartAtColumn = 2; input.StopAtColumn = 3;
        var wizard = (ImportWizard)converter.CreateRegion(RegionType.ImportWizard, "<region region-id='2' left='0' top='50' " + Ws30 + "/>");
        wizard.SetOutputExpression(output);
        wizard.SetFileName("d.txt");
        wizard.StartingRow = 3;
        Assert.True(converter.AddRegion(input));
        Assert.True(converter.AddRegion(wizard));
        converter.CreateMcdxFile(mcdx, old);

        using (Package package = Package.Open(mcdx, FileMode.Open, FileAccess.Read))
        {
            XDocument worksheet;
            using (Stream s = package.GetPart(new Uri("/mathcad/worksheet.xml", UriKind.Relative)).GetStream())
                worksheet = XDocument.Load(s);
            // Every element named sequence, in any namespace, is taken as a read call and
            // flattened to "name:value" strings of its child arguments, in document order.
            var calls = worksheet.Descendants().Where(e => e.Name.LocalName == "sequence")
                .Select(e => e.Elements().Select(a => a.Name.LocalName + ":" + a.Value).ToList()).ToList();
            // For the file input the arguments are the file name, format 1 written as "delimited",
            // start row 1, and the columns 2 and 3 joined into one matrix whose text is "23".
            Assert.Equal(new[] { "str:d.txt", "str:delimited", "real:1", "matrix:23" }, calls[0]);
            // The wizard's fourth argument is its starting row 3, written as "3-".
            Assert.Equal("str:3-", calls[1][3]);
        }
    }
}
