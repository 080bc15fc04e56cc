/*
 * Checks that a math element in the older math namespace is converted into the newer one. Its
 * result is stored apart from the converted markup, and the region's disable-calc flag and result
 * format are read.
 */
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.PersistentDataObjects;
using Xunit;

public class MathTypeCreatorTests
{
    private const string Ws = "http://schemas.selnozo.com/worksheet30", Ml = "http://schemas.selnozo.com/math30";

    /// <summary>
    /// Wraps the math markup in a region that declares both prefixes and sets disable-calc, so the
    /// converter has a region to read those settings from.
    /// </summary>
    private static XmlElement Region(string math)
    {
        var doc = new XmlDocument();
        doc.LoadXml("<ws:region xmlns:ws='" + Ws + "' xmlns:ml='" + Ml + "' disable-calc='true'><ws:math>" + math + "</ws:math></ws:region>");
        return doc.DocumentElement;
    }

    [Fact]
    public void OldMathBecomesNewMathWithItsResultKeptApartAndItsResultFormatRead()
    {
        XmlElement region = Region("<ml:eval><ml:id>x</ml:id><ml:result><ml:real>3</ml:real></ml:result></ml:eval>" +
                                   "<ws:resultFormat><ws:decimal precision='5'/></ws:resultFormat>");
        var target = new worksheetRegionType();

        mathType math = MathTypeCreator.CreateFromMathXml(region.FirstChild, target, new DataObjectHelper(), region);

        XmlNode eval = math.InnerXml[0];
        Assert.Equal("http://schemas.selnozo.com/math50", eval.NamespaceURI);
        Assert.Equal("eval", eval.LocalName);
        Assert.Null(eval.SelectSingleNode("*[local-name()='result']"));
        // The result element is removed from the eval and kept in the shared result store under
        // resultRef, where its text is still 3.
        Assert.True(math.resultRefSpecified);
        Assert.Equal("3", ResultManager.Instance.Results[math.resultRef].InnerText);
        Assert.True(math.disablecalc);
        Assert.Equal("5", Assert.IsType<resultFormatDecimalType>(math.resultFormat.Item).precision);
    }
}
