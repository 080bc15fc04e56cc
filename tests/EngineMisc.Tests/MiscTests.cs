/*
 * Tests the XmlUtils and LispUtils text helpers. They cover stripping namespace declarations,
 * comparing XML regardless of child order, and splitting Lisp text into top-level forms. The text
 * is split either all at once or a line at a time, with a cursor the caller keeps.
 */
using System.Collections.Generic;
using Engine.Misc;
using Xunit;

public class MiscTests
{
	[Fact]
	public void StripXmlnsAttrsCutsEveryNamespaceDeclaration()
	{
		string xml = "<ws:worksheet xmlns:ws=\"urn:a\" version=\"3\" xmlns=\"urn:b\"><x/></ws:worksheet>";
		// Both prefixed and default declarations go, while the other attribute and the element's
		// prefix stay.
		Assert.Equal("<ws:worksheet version=\"3\"><x/></ws:worksheet>", XmlUtils.StripXmlnsAttrs(xml));
	}

	[Fact]
	public void ScanExpressionsFindsEachTopLevelForm()
	{
		Queue<string> forms = LispUtils.scanExpressions("(define x (f 1 2))\n  (print \"a)b\")");
		// The parenthesis inside the quoted string does not end the form, and the whitespace
		// between forms is dropped.
		Assert.Equal(new[] { "(define x (f 1 2))", "(print \"a)b\")" }, forms.ToArray());
	}

	[Fact]
	public void UnorderedEqualTakesWhitespaceBeforeTheCloseTagAndRepeatedChildren()
	{
		Assert.True(XmlUtils.UnorderedEqual("<a><b/><c/>\n</a>", "<a><c/><b/></a>"));
		Assert.True(XmlUtils.UnorderedEqual("<a><b/><c/><b/></a>", "<a><b/><b/><c/></a>"));
		// Child counts matter: two b children against one fails.
		Assert.False(XmlUtils.UnorderedEqual("<a><b/><c/></a>", "<a><b/><b/><c/></a>"));
	}

	[Fact]
	public void LineScanStopsAtTheNewlineAfterAComment()
	{
		int cursor = 0;
		// The cursor passed by ref moves past the comment and newline, so the next call starts at
		// (b 2).
		Assert.Equal(new[] { "(a 1)" }, LispUtils.scanExpressionLine("(a 1) ; note\n(b 2)", ref cursor).ToArray());
		Assert.Equal(new[] { "(b 2)" }, LispUtils.scanExpressionLine("(a 1) ; note\n(b 2)", ref cursor).ToArray());
	}

	[Fact]
	public void APartitionedLineScanStopsAtTheEndOfTheText()
	{
		int cursor = 0;
		Assert.Equal(1, LispUtils.partitionExpressionLine("(a 1)", ref cursor, true).Count);
		// Once the cursor is at the end, null is returned rather than an empty list.
		Assert.Null(LispUtils.partitionExpressionLine("(a 1)", ref cursor, true));
	}
}
