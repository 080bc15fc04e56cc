/*
 * After the base runner's setup, Run opens one test and reads snippets from the console until the
 * user exits or input runs out. Each snippet is first tried as a console command; if it is not
 * one, it is recorded in the test, run, and its result or error is printed. Load feeds a file's
 * snippets through the same RunStatement path as typed ones.
 */
using System;
using System.IO;

namespace Valbeza.FeLines
{
    /// <summary>
    /// The console: reads Ruby statements at the prompt and runs them against the controls, one
    /// test recording them all; its own commands (help, load, enums, exit) are taken first.
    /// </summary>
    public class InteractiveRunner : FeLinesRunner
    {
        public const string InteractiveTestName = "Interactive";

        public static string WelcomeMessage = "FeLines: type Ruby statements against the controls (felines.new_app, felines.new_worksheet...), or help.";

        public static string HelpMessage = string.Join(Environment.NewLine,
            "help                 this text",
            "load <file.rbct>     run a test script's statements here",
            "enums [name]         the enums and constants scripts may use, or one enum's values",
            "exit                 leave",
            "Anything else is Ruby: felines.list_commands(felines), assert a == b, x.approx(y, n)...");

        public InteractiveRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory) : base(args, factory)
        {
            _showPrompt = true;
        }

        public override void Run()
        {
            base.Run();
            // This single test records the whole session, including the statements of loaded
            // scripts.
            CreateCustomerTest(InteractiveTestName);
            ResponseHandler.WriteLine(WelcomeMessage);

            while (CheckNotExited())
            {
                var codeSnippet = GetCodeSnippet(_inputReader);
                // A null snippet means input has ended, and the session then closes as if exit had
                // been typed.
                if (codeSnippet == null) break;
                // Commands are checked first, so a line that parses as one, such as help, never
                // reaches Ruby.
                if (!RunConsoleCommand(codeSnippet)) RunStatement(codeSnippet);
            }

            // Reached both after exit and when input ends.
            _appHost.Shutdown();
        }

        private bool RunConsoleCommand(string line)
        {
            var parseResult = _parser.Parse(line);
            switch (parseResult.GetConsoleCommand())
            {
                case ConsoleCommands.Help:
                    ResponseHandler.WriteLine(HelpMessage);
                    return true;
                case ConsoleCommands.Exit:
                    // CheckNotExited sees this flag, which stops the prompt loop and any load
                    // still running.
                    _testExited = true;
                    return true;
                case ConsoleCommands.Enums:
                    _feLines.ListConstantsAndEnums(parseResult.Argument);
                    return true;
                case ConsoleCommands.Load:
                    LoadScript(parseResult.Argument);
                    return true;
            }
            // Unknown and any other result leave the line to be run as Ruby.
            return false;
        }

        /// <summary>Runs a script's snippets at this prompt, in the console's scope.</summary>
        private void LoadScript(string fileName)
        {
            // A missing file gives one error and runs nothing.
            if (!FileOperationsProvider.FileExists(fileName))
            {
                ResponseHandler.ShowError(string.Format("{0} does not exist.", fileName));
                return;
            }

            using (var reader = FileOperationsProvider.GetFileReader(fileName))
            {
                string codeSnippet;
                while (CheckNotExited() && (codeSnippet = GetCodeSnippet(reader)) != null)
                {
                    RunStatement(codeSnippet);
                }
            }
        }

        private void RunStatement(string codeSnippet)
        {
            // The snippet is recorded before it runs, so a statement that fails still appears in
            // the test.
            AddCodeSnippetToTest(codeSnippet);
            var result = ProcessCode(codeSnippet);
            var exception = result as Exception;
            // An exception returned as the result is shown in red, and the session goes on.
            if (exception != null)
            {
                ResponseHandler.ShowError(exception.Message);
            }
            else if (result != null)
            {
                // Null results print nothing; a non-null result prints as text, so x = 3 shows "=>
                // 3".
                ResponseHandler.WriteLine("=> " + result);
            }
        }
    }
}
