/*
 * Runs regions through an engine from EngineProvider and checks what EngineValue makes of the
 * results. Text gives the shown form, Plain gives a number or nested double arrays, and Spec
 * builds a value that SetValue writes into a definition. Each region is added with AddAfter after
 * the previous handle, so later regions see earlier definitions, and GetValueSync reads one
 * region's value. Requests turns math elements into request strings: structured math XML is
 * converted, and text is passed through.
 */
using System.Linq;
using System.Xml;
using Engine;
using Valbeza.Controls.Worksheet;
using Xunit;

namespace Spirit.Tests
{
    // The document's regions and the engine, without WPF: this folder holds the engine as 022's does.
    public class EngineValueTests
    {
        [Fact]
        public void TheEngineFoundByNameGivesRegionsTheirValuesAsShown()
        {
            IEngine e = EngineProvider.NewEngine();
            // Handle 0 puts a at the start; each later AddAfter takes the previous handle, so the
            // order is a, s, m, e.
            int ha = e.AddAfter(0, "(define a 3)", 0, 0);
            int hs = e.AddAfter(ha, "(eval (num2str a))", 0, 0);
            int hm = e.AddAfter(hs, "(eval (* (op_matrix 2 2 1 2 3 4) a))", 0, 0);
            int he = e.AddAfter(hm, "(eval (+ q 1))", 0, 0);
            // A string is shown quoted, a matrix as rows split by ";", and an error as its code
            // and the undefined name separated by a tab.
            Assert.Equal(new[] { "3", "\"3\"", "[3, 6; 9, 12]", "error: undefined_variable\tq" },
                new[] { ha, hs, hm, he }.Select(h => EngineValue.Text(e.GetValueSync(h, 0))));
            // Row 1 of 3 * [1 2; 3 4] is [9, 12].
            Assert.Equal(new[] { 9.0, 12.0 }, ((double[][])EngineValue.Plain(e.GetValueSync(hm, 0)))[1]);
            // An error result has no plain value.
            Assert.Null(EngineValue.Plain(e.GetValueSync(he, 0)));
            e.Dispose();
        }

        [Fact]
        public void AnInputSetThroughTheEngineIsWhatItsRegionDefines()
        {
            IEngine e = EngineProvider.NewEngine();
            int ha = e.AddAfter(0, "(define a 3)", 0, 0);
            int hb = e.AddAfter(ha, "(eval (* a 2))", 0, 0);
            // Setting a to 5 reruns the dependent region: 5 * 2 = 10.
            e.SetValue(ha, EngineValue.Spec(5.0));
            Assert.Equal(10.0, EngineValue.Plain(e.GetValueSync(hb, 0)));
            // A jagged double array becomes a matrix, and the dependent region doubles each of its
            // entries.
            e.SetValue(ha, EngineValue.Spec(new[] { new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 } }));
            Assert.Equal("[2, 4; 6, 8]", EngineValue.Text(e.GetValueSync(hb, 0)));
            e.Dispose();
        }

        [Fact]
        public void MathXmlOfAConvertedWorksheetIsReadIntoRequests()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<ws:regions xmlns:ws='http://schemas.selnozo.com/worksheet50'>"
                + "<ws:region><ws:math><ml:define xmlns:ml='http://schemas.selnozo.com/math50'><ml:id>x</ml:id>"
                + "<ml:apply><ml:mult/><ml:real>3</ml:real><ml:id>y</ml:id></ml:apply></ml:define></ws:math></ws:region>"
                + "<ws:region><ws:math>(eval x)</ws:math></ws:region></ws:regions>");
            // The ml:define with an apply of mult becomes a prefix request, and the text math
            // passes through unchanged.
            Assert.Equal(new[] { "(define x (* 3 y))", "(eval x)" },
                EngineValue.Requests(doc.GetElementsByTagName("math", "http://schemas.selnozo.com/worksheet50").Cast<XmlElement>().ToList()));
        }
    }
}
