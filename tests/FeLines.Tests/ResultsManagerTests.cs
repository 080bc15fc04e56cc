/*
 * Checks that ResultsManager writes test results as an XML report, and that a second manager
 * opened in append mode adds to the same file. RunTest builds a CustomerTest with one passing
 * assertion and one failing assertion whose actual value is 3.
 */
using System;
using System.IO;
using System.Xml;
using Valbeza.FeLines;
using Valbeza.TestFramework;
using Xunit;

public class ResultsManagerTests
{
    private static CustomerTest RunTest(string name)
    {
        var test = new CustomerTest { FileName = name, Alias = name };
        test.AddCall(new Valbeza.TestFramework.Action("assert 1 == 1"));
        test.ConvertCurrentActionToAssertion("assert 1 == 1", "", "", "", true);
        test.AddCall(new Valbeza.TestFramework.Action("assert x == 2"));
        test.ConvertCurrentActionToAssertion("assert x == 2", "2", "3", "", false);
        return test;
    }

    [Fact]
    public void WritesResultsIntoANewFolderAndAppendsToThem()
    {
        // The reports folder sits under a new GUID folder that does not exist yet, so writing the
        // report has to create it.
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "reports");
        // file has no extension; the report is written to file + .xml.
        var file = Path.Combine(dir, "run");

        var manager = new ResultsManager();
        manager.CreateResultsDoc("suite", file);
        manager.AddTestResults(RunTest("a.rbct"));
        manager.WriteResults();

        var appending = new ResultsManager();
        // In append mode the new title is not used, and the root keeps suite.
        appending.CreateResultsDoc("ignored", file, true);
        appending.AddTestResults(RunTest("b.rbct"));
        appending.WriteResults();

        var doc = new XmlDocument();
        doc.Load(file + ".xml");
        var root = doc.DocumentElement;
        Assert.Equal("suite", root.GetAttribute("title"));
        Assert.Equal("FeLines", root.GetAttribute("source"));
        Assert.NotEqual("", root.GetAttribute("end"));
        // The tests from both runs end up in one document, one Test element each.
        Assert.Equal(2, root.SelectNodes("Test").Count);
        var failed = (XmlElement)root.SelectSingleNode("Test[@alias='b.rbct']/Step/Assertion[@passed='false']");
        Assert.Equal("3", failed.GetAttribute("actual"));
        // A test with a failing assertion is marked passed=false; the first Test, a.rbct, has one.
        Assert.Equal("false", ((XmlElement)root.SelectSingleNode("Test")).GetAttribute("passed"));
    }
}
