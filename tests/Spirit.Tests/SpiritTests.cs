/*
 * Checks separate parts of the application shell: command-line parsing, the automation matrix,
 * read-only worksheet options, the recent-files list, writing and reading input/output
 * designations, and the function browser built from the engine's built-ins. The tests share no
 * objects, and the one engine is created and disposed inside its own test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using Engine;
using Spirit;
using Spirit.MruFiles;
using Valbeza.Controls;
using Valbeza.Controls.IO;
using Valbeza.Controls.Worksheet;
using Valbeza.MathcadPrime.Automation;
using Valbeza.ThirdParty;
using Xunit;

namespace Spirit.Tests
{
    public class SpiritTests
    {
        [Fact]
        public void CommandLineGivesCultureEmbeddingAndFile()
        {
            var options = new PrimeCommandLineArguments();
            // "/c:" takes a value, "/e" is a switch, and a bare argument goes to SourcePaths.
            Assert.True(Parser.ParseArgumentsWithUsage(new[] { "/c:de-DE", "/e", "sheet.mcdx" }, options, e => { }));
            Assert.Equal("de-DE", options.Culture);
            Assert.True(options.Embedding);
            Assert.Equal(new[] { "sheet.mcdx" }, options.SourcePaths);
        }

        [Fact]
        public void AutomationMatrixRejectsCellsOutsideItsRows()
        {
            // A 2 by 3 matrix indexed from zero: (1,2) is the last valid cell, while (1,3) and
            // (2,0) are out of range.
            var matrix = new AutomationSpiritMatrix(2, 3);
            // Set and get return 0 on success and -1 out of range; a failed get also sets the
            // value to NaN.
            Assert.Equal(0, matrix.SetMatrixElement(1, 2, 4.5));
            Assert.Equal(-1, matrix.SetMatrixElement(1, 3, 1.0));
            double value;
            Assert.Equal(0, matrix.GetMatrixElement(1, 2, out value));
            Assert.Equal(4.5, value);
            Assert.Equal(-1, matrix.GetMatrixElement(2, 0, out value));
            Assert.True(double.IsNaN(value));
        }

        [Fact]
        public void ReadonlyOptionsTakeBooleansAndNumbersOnly()
        {
            var options = new CMathcadPrimeWorksheetReadonlyOptions();
            // An integer 2 for a flag is accepted as true; after conversion this disabled flag
            // shows as FileLocationHistoryEnabled false.
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.FILE_LOCATION_HISTORY_DISABLED, 2));
            // The string "yes" is refused, and the option stays false after conversion.
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.REQUEST_TO_UPDATE_INPUTS_ENABLED, "yes"));
            // This option takes the name STATE_GENERATION, which turns on
            // GenerateInputsOutputsStatesOnSave.
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.OPERATIONS_WITH_ENABLED_STATE_GENERATION, "STATE_GENERATION"));
            var converted = options.ConvertToDocumentReadonlyOptions();
            Assert.False(converted.FileLocationHistoryEnabled);
            Assert.True(converted.GenerateInputsOutputsStatesOnSave);
            Assert.False(converted.RequestToUpdateInputsEnabled);
        }
    
        [Fact]
        public void RecentFilesAreNumberedInTheirOrder()
        {
            var items = Enumerable.Range(1, 10).Select(i => new MruFileItem("/tmp/sheet" + i + ".mcdx")).ToList();
            // FixAccessKey numbers items from 1 with an underscore before the number and shows
            // only the file name. The tenth item gets no number.
            MruFileManager.FixAccessKey(items);
            Assert.Equal("_1. sheet1.mcdx", items[0].NumberedName);
            Assert.Equal("sheet10.mcdx", items[9].NumberedName);
        }

        [Fact]
        public void DesignationsAreSavedWithTheirRegionsAndReadBack()
        {
            // The worksheet part as EngineeringDocument writes it: the second region is not designated.
            var text = new StringWriter();
            // Writes the worksheet part in the worksheet namespace: a regions element holding one
            // region per tuple.
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("worksheet", EngineeringDocument.WorksheetNamespace);
                writer.WriteStartElement("regions", EngineeringDocument.WorksheetNamespace);
                // Each tuple is the region's request text and its designation: true, none, and
                // false.
                foreach (var region in new[] { Tuple.Create("(define x 3)", (bool?)true), Tuple.Create("(define z 1)", (bool?)null), Tuple.Create("(eval y)", (bool?)false) })
                {
                    writer.WriteStartElement("region", EngineeringDocument.WorksheetNamespace);
                    // AliasOf takes the defined or evaluated name from the request; for the middle
                    // region, Write is given null.
                    IODesignations.Write(writer, IODesignations.AliasOf(region.Item1), region.Item2);
                    writer.WriteElementString("math", EngineeringDocument.WorksheetNamespace, region.Item1);
                    writer.WriteEndElement();
                }
            }
            var document = new XmlDocument();
            document.LoadXml(text.ToString());
            var ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("ws", EngineeringDocument.WorksheetNamespace);
            // Read returns the index, name and designation of designated regions only, so index 1
            // is skipped.
            Assert.Equal(new[] { Tuple.Create(0, "x", true), Tuple.Create(2, "y", false) }, IODesignations.Read(document, ns).ToArray());
        }

        [Fact]
        public void FunctionBrowserListsTheEnginesBuiltinsWithTheirCategoriesAndFilters()
        {
            using (IEngine engine = EngineProvider.NewEngine())
            {
                // The engine is cast to IBuiltin, and FromBuiltins keys its descriptors by
                // function name.
                SortedList functions = VisualFunctionDescriptor.FromBuiltins((IBuiltin)engine);
                var lsolve = (VisualFunctionDescriptor)functions["lsolve"];
                Assert.Equal(new[] { "SolvingFns", "VectorFns" }, lsolve.Categories);
                // Matches finds category text regardless of case, finds part of the name, and
                // accepts every function for an empty filter.
                Assert.True(lsolve.Matches("VECTOR") && lsolve.Matches("lso") && lsolve.Matches(""));
                Assert.False(lsolve.Matches("bessel"));
            }
        }
    }
}
