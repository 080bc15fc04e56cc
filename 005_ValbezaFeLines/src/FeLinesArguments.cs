/*
 * The command-line Parser fills these fields from their attributes; Program then hands the object
 * to FeLinesRunner.CreateRunner.
 */
using Valbeza.ThirdParty;

namespace Valbeza.FeLines
{
    /// <summary>
    /// FeLines' command line: test files or folders run in batch; without any, an interactive
    /// console.
    /// </summary>
    public class FeLinesArguments
    {
        /// <summary>
        /// These are the unnamed arguments. The field starts as an empty array, and the flags'
        /// initializers match their DefaultValue settings.
        /// </summary>
        [DefaultArgument(ArgumentType.Multiple, HelpText = "Test scripts (*.rbct) or folders of them to run in batch.")]
        public string[] SourcePaths = new string[0];

        /// <summary>
        /// Stays null unless -r or --result is given.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "r", LongName = "result",
            HelpText = "Name of the results file (without .xml); by default the last source's name.")]
        public string ResultFilename;

        [Argument(ArgumentType.AtMostOnce, ShortName = "o", LongName = "output", DefaultValue = ".",
            HelpText = "Folder of the results and their style sheet.")]
        public string OutputDirectory = ".";

        [Argument(ArgumentType.AtMostOnce, ShortName = "a", LongName = "append", DefaultValue = false,
            HelpText = "Append to the results file instead of replacing it.")]
        public bool AppendResult = false;

        [Argument(ArgumentType.AtMostOnce, ShortName = "f", LongName = "fast", DefaultValue = false,
            HelpText = "Reuse the main window between tests.")]
        public bool FastMode = false;

        [Argument(ArgumentType.AtMostOnce, ShortName = "i", LongName = "abortInjured", DefaultValue = false,
            HelpText = "Abort a test at its first statement that throws.")]
        public bool AbortInjuredTests = false;

        [Argument(ArgumentType.AtMostOnce, ShortName = "n", LongName = "noTimeout", DefaultValue = false,
            HelpText = "Let each statement run as long as it takes.")]
        public bool NoTimeout = false;

        /// <summary>
        /// Program builds a CultureInfo from this only when it is non-empty; an unknown culture
        /// name throws at that point.
        /// </summary>
        [Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture",
            HelpText = "The culture the controls run in.")]
        public string Culture;
    }
}
