using System.IO;
using System.Linq;
using System.Xml;
using Engine;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;
using Xunit;

namespace Spirit.Tests
{
    // The document's jobs as EngineeringDocument joins its options, folder and inputs to the engine
    // (the document and its worksheet are WPF controls, which do not run here).
    public class DocumentJobsTests
    {
        [Fact]
        public void AnOpenedWorksheetComputesOnceTheLoadTakesTheFilesOption()
        {
            IEngine e = null;
            var options = new CalculationOptions(() => e, new CalculationVariables());
            options.IsCalculationsEnabled = false; // OpenFileInDocument, while loading
            e = EngineProvider.NewEngine();
            options.ApplyToEngine(); // the worksheet's EngineCreated
            var part = new XmlDocument();
            part.LoadXml("<worksheet xmlns='" + EngineeringDocument.WorksheetNamespace + "'><regions><region><math>(define a 3)</math></region>"
                + "<region><math>(define b (* a 2))</math></region><region><math>(eval (+ b 1))</math></region></regions></worksheet>");
            int h = 0;
            foreach (string request in EngineValue.Requests(part.GetElementsByTagName("math", EngineeringDocument.WorksheetNamespace).Cast<XmlElement>().ToList()))
                h = e.AddAfter(h, request, 0, 0);
            Assert.False(e.GetAutoCalc());
            options.IsCalculationsEnabled = true; // NewFromDocument: the part holds no option
            Assert.Equal(7.0, EngineValue.Plain(e.GetValueSync(h, 0)));
            e.Dispose();
        }

        [Fact]
        public void AnInputSetHoldsTheDefinitionWithItsValue()
        {
            using (IEngine e = EngineProvider.NewEngine())
            {
                int ha = e.AddAfter(0, "(define a 3)", 0, 0);
                int hb = e.AddAfter(ha, "(eval (* a 2))", 0, 0);
                // InputOutputRegionManager.Set: the worksheet's UpdateRegion with the definition, the text the region shows and Save writes.
                string text = EngineValue.Definition(e.GetDefined(ha), EngineValue.Spec(5.0));
                e.Update(ha, text, 0, 0);
                Assert.Equal("(define a 5)", text);
                Assert.Equal(10.0, EngineValue.Plain(e.GetValueSync(hb, 0)));
            }
        }

        [Fact]
        public void TheEngineReadsFilesFromTheDocumentsFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "data.prn"), "5 3\n1 4\n");
            using (IEngine e = EngineProvider.NewEngine())
            {
                // The document's CWD (set on open) in its calculation variables, handed on when the engine is made.
                new CalculationOptions(() => e, new CalculationVariables { CurrentWorkingDirectory = dir }).ApplyToEngine();
                Assert.Equal("[5, 3; 1, 4]", EngineValue.Text(e.GetValueSync(e.AddAfter(0, "(eval (READPRN \"data.prn\"))", 0, 0), 0)));
            }
            Directory.Delete(dir, true);
        }
    }
}
