using System.Collections;
using System.IO;
using System.Xml;
using ConverterLoader;
using ConverterShared;
using Xunit;

public class LoaderTests
{
    static readonly Hashtable Messages = new Hashtable
    {
        { "ConverterLoader.Converted", "{0} was converted to {1}." },
        { "ConverterLoader.Failed", "{0} was not converted: {1}." },
    };

    static string Dir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ConvertWritesTheOutputAndALogThroughTheHost()
    {
        string dir = Dir(), source = Path.Combine(dir, "a.xmcd"), target = Path.Combine(dir, "a.mcdx");
        File.WriteAllText(source, "<worksheet version=\"3.0.3\"/>");
        using (var loader = new XmcdToMcdxConverter(Messages))
        {
            Assert.True(loader.CanConversionProceed);
            Assert.Equal(ConverterResults.S_OK, loader.ConvertWorksheet(source, target, "14/15"));
        }
        Assert.Equal("<worksheet version=\"3.0.3\"/>", File.ReadAllText(target));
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
            Assert.Equal(ConverterResults.E_FAIL_WORKSHEET_WAS_NOT_FOUND, loader.ConvertWorksheet(Path.Combine(dir, "b.xmcd"), target, null));
        }
        Assert.False(File.Exists(target));
        var log = new XmlDocument();
        log.Load(LogUtilities.GetLogFile(target));
        Assert.Equal("E_FAIL_WORKSHEET_WAS_NOT_FOUND", log.SelectSingleNode("/converter/messages/message/@result").Value);
    }
}
