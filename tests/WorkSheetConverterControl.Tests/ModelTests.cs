/*
 * Exercises the worksheet converter model: reading a file's format and version, converting queued
 * worksheets in order on a worker, and the status of worksheets whose target already exists. The
 * static constructor installs the shared loader before any test runs, and each test writes its
 * files into a fresh temporary directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using ConverterLoader;
using WorkSheetConverterControl;
using WorkSheetConverterControl.Model;
using Xunit;

public class ModelTests
{
    // The shared loader, made here with plain messages: its own is made from a WPF resource dictionary.
    static ModelTests()
    {
        // The private static _instance field is set by reflection, so the test depends on that
        // field keeping this name; each message format takes two arguments.
        typeof(ConverterLoaderSingletonWrapper).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, new XmcdToMcdxConverter(new Hashtable { { "ConverterLoader.Converted", "{0} to {1}" }, { "ConverterLoader.Failed", "{0}: {1}" } }));
    }

    static string Dir()
    {
        // A random name gives every call its own directory, so tests never share files.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void TheInspectorReadsFormatAndVersionAndRejectsText()
    {
        string dir = Dir();
        // Four inputs: plain XML, gzip-compressed XML, a binary file with a fixed header, and a
        // text file that is none of these.
        string xml = Path.Combine(dir, "a.xmcd"), gz = Path.Combine(dir, "b.xmctz"), bin = Path.Combine(dir, "c.mcd"), text = Path.Combine(dir, "d.mcd");
        File.WriteAllText(xml, "<worksheet version=\"3.0.3\"><regions/></worksheet>");
        using (var zip = new GZipStream(File.Create(gz), CompressionMode.Compress))
        {
            byte[] content = Encoding.UTF8.GetBytes("<worksheet version=\"2.0.2\"/>");
            zip.Write(content, 0, content.Length);
        }
        File.WriteAllBytes(bin, new byte[] { 0x2E, 0x4D, 0x43, 0x41, 0x44, 0x00, 0x01, 0x31, 0x31, 0x30, 0x30, 0x00, 0x7F });
        File.WriteAllText(text, "just some text in a file");
        Assert.Equal("14/15", MathcadWorksheetInspector.GetSourceFileVersion(xml));
        Assert.Equal("13", MathcadWorksheetInspector.GetSourceFileVersion(gz));
        Assert.Equal("11", MathcadWorksheetInspector.GetSourceFileVersion(bin));
        // Text that is neither worksheet XML nor the binary header gives null rather than a
        // version.
        Assert.Null(MathcadWorksheetInspector.GetSourceFileVersion(text));
    }

    [Fact]
    public void TheQueueConvertsInOrderOnItsWorker()
    {
        string dir = Dir();
        var seen = new List<string>();
        using (var model = new WorksheetConverterModel())
        {
            var items = new List<IWorksheetItemDataObject>();
            foreach (string name in new[] { "a.xmcd", "b.xmct" })
            {
                File.WriteAllText(Path.Combine(dir, name), "<worksheet version=\"1.0.4\"/>");
                var item = model.AddWorksheet(Path.Combine(dir, name));
                // Status changes may be raised from the worker thread, so appends to the shared
                // list are locked.
                item.PropertyChanged += (s, e) => { if (e.PropertyName == "Status") lock (seen) seen.Add(Path.GetFileName(item.SourceFile) + " " + item.Status); };
                items.Add(item);
            }
            Assert.Equal("12", items[0].Version);
            // Pausing first lets both items be queued before the worker takes either, so the log
            // shows both Queued statuses ahead of any InProgress.
            model.IsPaused = true;
            model.Convert(items[0]);
            model.Convert(items[1]);
            model.IsPaused = false;
            Assert.True(model.WaitForWorkers(20000));
            Assert.Equal(new[] { "a.xmcd Queued", "b.xmct Queued", "a.xmcd InProgress", "a.xmcd CompleteOK", "b.xmct InProgress", "b.xmct CompleteOK" }, seen);
            Assert.True(File.Exists(Path.Combine(dir, "b.mctx")));
        }
    }

    [Fact]
    public void WaitingOnAClosedQueueEndsAfterItsClosingRequest()
    {
        var queue = new RequestQueue();
        bool closed = false;
        // The closing request sleeps, so closed being true shows that WaitForEmpty returned only
        // after that request had run.
        queue.Close(() => { Thread.Sleep(200); closed = true; });
        Assert.True(queue.WaitForEmpty(20000));
        Assert.True(closed);
    }

    [Fact]
    public void AnExistingTargetIsShownDoneAndTheOverwriteQuestionNamesIt()
    {
        string dir = Dir(), source = Path.Combine(dir, "a.xmcd");
        File.WriteAllText(source, "<worksheet/>");
        // Backdating the source by an hour leaves the empty target newer; with both files present,
        // the added item starts as CompleteOK.
        File.SetLastWriteTime(source, DateTime.Now.AddHours(-1));
        File.WriteAllText(Path.Combine(dir, "a.mcdx"), "");
        using (var model = new WorksheetConverterModel())
        {
            Assert.Equal(ConverterStatus.CompleteOK, model.AddWorksheet(source).Status);
        }
        var resources = new XmlDocument();
        // Reads the XAML resources straight from the source tree, found two levels above this test
        // file's directory.
        resources.Load(Path.Combine(SourceDir(), "018_WorkSheetConverterControl/src/Model/Resources.xaml"));
        var ns = new XmlNamespaceManager(resources.NameTable);
        ns.AddNamespace("x", "http://schemas.microsoft.com/winfx/2006/xaml");
        foreach (string key in new[] { "Singular", "Plural" })
        {
            string text = resources.SelectSingleNode("//*[@x:Key='ConverterMessage.OverwriteFilesText" + key + "']", ns).InnerText;
            // Both overwrite prompts must use their {0} placeholder so the conflicting file name
            // appears in the text.
            Assert.Contains("a.mcdx", string.Format(text, "a.mcdx"));
        }
        Assert.NotNull(resources.SelectSingleNode("//*[@x:Key='ConverterMessage.OverwriteFilesCaption']", ns));
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so the lookup follows where
    /// the file was built, not the output directory.
    /// </summary>
    static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../.."));
    }
}
