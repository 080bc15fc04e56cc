using System;
using System.Collections;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ConverterLoader;
using ConverterShared;
using Xunit;

public class LoaderTests
{
    /// <summary>
    /// Message texts the converter is built with; the {0} and {1} placeholders are filled by string
    /// formatting.
    /// </summary>
    static readonly Hashtable Messages = new Hashtable
    {
        { "ConverterLoader.Converted", "{0} was converted to {1}." },
        { "ConverterLoader.Failed", "{0} was not converted: {1}." },
    };

    /// <summary>
    /// A random name under the temp folder keeps runs apart; the folder is not deleted afterwards.
    /// </summary>
    static string Dir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ConvertWritesAPackageOfTheWorksheetsRegionsAndALogThroughTheHost()
    {
        string dir = Dir(), source = Path.Combine(dir, "a.xmcd"), target = Path.Combine(dir, "a.mcdx");
        // The region at top 200 is written before the one at top 100, so the order check below
        // shows the converter reorders regions rather than copying file order.
        File.WriteAllText(source, "<worksheet version='3.0.3' xmlns='http://schemas.selnozo.com/worksheet30' xmlns:ml='http://schemas.selnozo.com/math30'><regions>" +
            "<region region-id='2' left='10' top='200'><math><ml:eval><ml:id>x</ml:id></ml:eval></math></region>" +
            "<region region-id='1' left='0' top='100'><pageBreak/></region></regions></worksheet>");
        // The package and log are read only after the converter is disposed, so nothing it holds
        // is still open.
        using (var loader = new XmcdToMcdxConverter(Messages))
        {
            Assert.True(loader.CanConversionProceed);
            Assert.Equal(ConverterResults.S_OK, loader.ConvertWorksheet(source, target, "14/15"));
        }
        using (Package package = Package.Open(target, FileMode.Open, FileAccess.Read))
        {
            var worksheet = XDocument.Load(package.GetPart(new Uri("/mathcad/worksheet.xml", UriKind.Relative)).GetStream());
            // Output regions use the worksheet50 namespace even though the input used worksheet30.
            Assert.Equal(new[] { "pageBreak", "math" }, worksheet.Descendants(XName.Get("region", "http://schemas.selnozo.com/worksheet50")).Select(r => r.Elements().First().Name.LocalName));
        }
        var log = new XmlDocument();
        log.Load(LogUtilities.GetLogFile(target));
        Assert.Equal(source, log.SelectSingleNode("/converter/messages/message/@source").Value);
        Assert.Contains("S_OK", log.SelectSingleNode("/converter/details").InnerText);
    }

    [Fact]
    public void AMissingWorksheetFailsAndIsLogged()
    {
        string dir = Dir(), target = Path.Combine(dir, "b.mcdx");
        using (var loader = new XmcdToMcdxConverter(Messages))
        {
            // A null third argument is accepted.
            Assert.Equal(ConverterResults.E_FAIL_WORKSHEET_WAS_NOT_FOUND, loader.ConvertWorksheet(Path.Combine(dir, "b.xmcd"), target, null));
        }
        // A failed conversion writes no target but still writes a log beside it.
        Assert.False(File.Exists(target));
        var log = new XmlDocument();
        log.Load(LogUtilities.GetLogFile(target));
        Assert.Equal("E_FAIL_WORKSHEET_WAS_NOT_FOUND", log.SelectSingleNode("/converter/messages/message/@result").Value);
    }
}
