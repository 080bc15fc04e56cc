using Spirit;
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
            Assert.True(Parser.ParseArgumentsWithUsage(new[] { "/c:de-DE", "/e", "sheet.mcdx" }, options, e => { }));
            Assert.Equal("de-DE", options.Culture);
            Assert.True(options.Embedding);
            Assert.Equal(new[] { "sheet.mcdx" }, options.SourcePaths);
        }

        [Fact]
        public void AutomationMatrixRejectsCellsOutsideItsRows()
        {
            var matrix = new AutomationSpiritMatrix(2, 3);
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
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.FILE_LOCATION_HISTORY_DISABLED, 2));
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_SET_FAILED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.REQUEST_TO_UPDATE_INPUTS_ENABLED, "yes"));
            Assert.Equal((int)WorksheetReadonlyOptionSetResults.OPTION_CHANGED,
                options.SetOptionValue(WorksheetReadonlyOptionNames.OPERATIONS_WITH_ENABLED_STATE_GENERATION, "STATE_GENERATION"));
            var converted = options.ConvertToDocumentReadonlyOptions();
            Assert.False(converted.FileLocationHistoryEnabled);
            Assert.True(converted.GenerateInputsOutputsStatesOnSave);
            Assert.False(converted.RequestToUpdateInputsEnabled);
        }
    }
}
