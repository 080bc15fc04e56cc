/*
 * Saves a ConvertedDocument through EngineeringDocument.SavePackage and reads the package back
 * part by part. MathRegion builds each region by loading old-format math XML and handing its math
 * element to MathTypeCreator, so the region's Item holds the math object that the saver turns into
 * worksheet and results entries. The first test follows one evaluated value from a region's
 * result-ref attribute into the results part. The second test shows that a region whose Item is of
 * no known kind makes SavePackage return false and leaves no file.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using MCDXSerializer;
using Valbeza.Controls;
using Valbeza.PersistentDataObjects;
using Xunit;

public class SavePackageTests
{
    /// <summary>
    /// Namespace prefix in LINQ to XML's {namespace}name form, joined to local names for lookups.
    /// </summary>
    private const string Ws50 = "{http://schemas.selnozo.com/worksheet50}";

    /// <summary>
    /// Builds a region holding an evaluation of x whose result is 3, with the given id and top
    /// position.
    /// </summary>
    private static worksheetRegionType MathRegion(string id, double top)
    {
        var doc = new XmlDocument();
        doc.LoadXml("<ws:region xmlns:ws='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'><ws:math>" +
                    "<ml:eval><ml:id>x</ml:id><ml:result><ml:real>3</ml:real></ml:result></ml:eval></ws:math></ws:region>");
        var region = new worksheetRegionType { regionid = id, top = top };
        // FirstChild is the ws:math element; it is passed together with the region being filled
        // and the enclosing region element.
        region.Item = MathTypeCreator.CreateFromMathXml(doc.DocumentElement.FirstChild, region, new DataObjectHelper(), doc.DocumentElement);
        return region;
    }

    /// <summary>
    /// Opens and parses one part; the stream is closed once Load has read it all.
    /// </summary>
    private static XDocument Part(Package package, string uri)
    {
        using (Stream s = package.GetPart(new System.Uri(uri, System.UriKind.Relative)).GetStream())
            return XDocument.Load(s);
    }

    [Fact]
    public void ConvertedRegionsSettingsResultsAndTheOriginalAreWrittenIntoThePackage()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string old = Path.Combine(dir, "old.xmcd"), mcdx = Path.Combine(dir, "new.mcdx");
        File.WriteAllText(old, "<worksheet/>");
        var converted = new ConvertedDocument
        {
            Regions = new List<worksheetRegionType> { MathRegion("1", 10), MathRegion("2", 40) },
            CalculationSettings = new calculation(),
            PresentationSettings = new presentation { pageModel = new presentationPageModel { papercode = presentationPageModelPapercode.A4 } },
        };

        Assert.True(new EngineeringDocument(converted).SavePackage(mcdx, old));

        using (Package package = Package.Open(mcdx, FileMode.Open, FileAccess.Read))
        {
            var regions = Part(package, "/mathcad/worksheet.xml").Descendants(Ws50 + "region").ToList();
            Assert.Equal(new[] { "1", "2" }, regions.Select(r => (string)r.Attribute("region-id")));
            // The worksheet root carries a converted-from value of "2.1", which no region in the
            // input supplies.
            Assert.Equal("2.1", (string)Part(package, "/mathcad/worksheet.xml").Root.Attribute("converted-from"));
            // The math element's result-ref points to the entry in results.xml with the same id;
            // that entry's text is the evaluated 3.
            string resultRef = (string)regions[0].Element(Ws50 + "math").Attribute("result-ref");
            Assert.Equal("3", Part(package, "/mathcad/results.xml").Root.Elements().Single(r => (string)r.Attribute("id") == resultRef).Value);
            // The A4 enum value is written as the text "A4" in a paper-code attribute.
            Assert.Equal("A4", (string)Part(package, "/mathcad/settings/presentation.xml").Descendants(Ws50 + "pageModel").Single().Attribute("paper-code"));
            Assert.NotNull(Part(package, "/mathcad/settings/calculation.xml").Root);
            Assert.Equal("WorksheetConverter", Part(package, "/docProps/app.xml").Root.Value);
            Assert.True(package.PartExists(new System.Uri("/originalWorksheet/old.xmcd", System.UriKind.Relative)));
            // No header part is expected in the saved package.
            Assert.False(package.PartExists(new System.Uri("/mathcad/header.xml", System.UriKind.Relative)));
        }
    }

    [Fact]
    public void ARegionOfNoKnownKindFailsTheSaveAndLeavesNoFile()
    {
        string mcdx = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mcdx");
        var converted = new ConvertedDocument
        {
            Regions = new List<worksheetRegionType> { new worksheetRegionType { Item = "no region kind" } },
            CalculationSettings = new calculation(), PresentationSettings = new presentation(),
        };

        // The original path names no existing file. The test only requires a false result and no
        // output file, whichever step fails.
        Assert.False(new EngineeringDocument(converted).SavePackage(mcdx, "missing.xmcd"));
        Assert.False(File.Exists(mcdx));
    }
}
