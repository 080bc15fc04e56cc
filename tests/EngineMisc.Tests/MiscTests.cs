using System.Collections.Generic;
using Engine.Misc;
using Xunit;

public class MiscTests
{
	[Fact]
	public void StripXmlnsAttrsCutsEveryNamespaceDeclaration()
	{
		string xml = "<ws:worksheet xmlns:ws=\"urn:a\" version=\"3\" xmlns=\"urn:b\"><x/></ws:worksheet>";
		Assert.Equal("<ws:worksheet version=\"3\"><x/></ws:worksheet>", XmlUtils.StripXmlnsAttrs(xml));
	}

	[Fact]
	public void ScanExpressionsFindsEachTopLevelForm()
	{
		Queue<string> forms = LispUtils.scanExpressions("(define x (f 1 2))\n  (print \"a)b\")");
		Assert.Equal(new[] { "(define x (f 1 2))", "(print \"a)b\")" }, forms.ToArray());
	}
}
