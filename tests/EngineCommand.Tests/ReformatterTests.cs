/*
 * Tests Reformatter's XSLT handling with stylesheets written to a per-test temporary folder, which
 * the constructor creates and Dispose deletes with its contents. Stylesheet wraps one template in
 * a minimal XSLT 1.0 stylesheet with the XML declaration left out, so the outputs compare as plain
 * strings.
 */
using System;
using System.IO;
using Engine.Command;
using Xunit;

public class ReformatterTests : IDisposable
{
	/// <summary>
	/// A GUID in the folder name keeps the folders of separate test instances apart.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "reformatter-" + Guid.NewGuid().ToString("N"));

	public ReformatterTests() { Directory.CreateDirectory(m_dir); }
	public void Dispose() { Directory.Delete(m_dir, true); }

	string Stylesheet(string name, string template)
	{
		string path = Path.Combine(m_dir, name);
		File.WriteAllText(path,
			"<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
			"<xsl:output omit-xml-declaration=\"yes\"/>" + template + "</xsl:stylesheet>");
		return path;
	}

	[Fact]
	public void XmlPipeFeedsEachStepTheOutputOfTheOneBefore()
	{
		string toItems = Stylesheet("a.xsl",
			"<xsl:template match=\"/regions\"><items><xsl:for-each select=\"region\"><item><xsl:value-of select=\"@id\"/></item></xsl:for-each></items></xsl:template>");
		string toText = Stylesheet("b.xsl",
			"<xsl:template match=\"/items\"><script><xsl:for-each select=\"item\"><xsl:value-of select=\".\"/>;</xsl:for-each></script></xsl:template>");
		StringWriter sink = new StringWriter();
		// The first stylesheet turns the regions into items 1 and 2, and the second turns those
		// items into 1;2; inside script; the result is only right if each step reads the previous
		// step's output.
		new Reformatter { AssemblyPath = AppDomain.CurrentDomain.BaseDirectory }.XmlPipe(
			new StringReader("<regions><region id=\"1\"/><region id=\"2\"/></regions>"), new[] { toItems, toText }, sink);
		Assert.Equal("<script>1;2;</script>", sink.ToString());
	}

	[Fact]
	public void MissingTransformFileIsReported()
	{
		Reformatter r = new Reformatter { AssemblyPath = AppDomain.CurrentDomain.BaseDirectory };
		// A transform path that does not exist surfaces as FileNotFoundException.
		Assert.Throws<FileNotFoundException>(() => r.ApplyXsltToString(Path.Combine(m_dir, "none.xsl"), "<a/>"));
	}
}
