/*
 * Provides the shared machinery for running Ruby-scripted customer tests against a hosted
 * application: it builds a parser, application host, script executioner and felines object from a
 * factory, then loads felines.rb into the executioner. Test code is read line by line and buffered
 * until the executioner accepts the text as complete code, and each snippet is evaluated in the
 * current script scope. Setting CurrentTest hooks that test's assertion, failure, exit and message
 * events, which report through the response handler and record actions, assertions and exceptions
 * in the test. Subclasses drive the loop of CreateCustomerTest, GetCodeSnippet, ProcessCode and
 * CheckNotExited; CreateRunner picks the batch or interactive subclass.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using IronRuby.Builtins;
using Valbeza.IO;
using Valbeza.Services;
using Valbeza.Services.Scripting;
using Valbeza.TestFramework;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{

    public abstract class FeLinesRunner : IFeLinesRunner
    {
        #region Constants

        /// <summary>
        /// Global Ruby variable through which scripts reach the felines object.
        /// </summary>
        public static string RubyVariableFeLines = "felines";
        public const string RubyFileFeLines = "felines.rb";
        public const string RubyCodeToCreateNewCustomerTest = "Valbeza::TestFramework::CustomerTest.new";
        public const string RubyVariableCurrentTest = "current_test";
        public const string RubyCodeToGetAttributes = "get_attributes";
        /// <summary>
        /// Test files are recognised by this extension when named directly and by the matching
        /// pattern when a directory is scanned.
        /// </summary>
        public const string FeLinesTestFileExtension = ".rbct";
        public const string FeLinesTestFilePattern = "*.rbct";

        public const string ReportsDirectory = "FeLinesReports";

        public const string AbortMessageFormat = "Test aborted: {0}";
        /// <summary>
        /// Marker text FindAssertionLine searches for; with lineNumber 7 and an empty suffix it
        /// becomes "SetLineNumber(7);".
        /// </summary>
        public const string SetLineNumberPrefixFormat = "SetLineNumber({0});{1}";
        protected const string Prompt = "Meow> ";

        #endregion

        #region Resource strings

        public static string AssertionSuccessMessage = "Success!";
        public static string AssertionFailedMessage = "Failed!";

        public static string AssertionResultMessageFormat = "{0}: {1}";

        // There may be differences between this value and the value in the 
        //  String_xx resource file because this value is returned by an
        //  uncalculated snippet. Have it synced up with the Ruby value.
        public static string TestRunSuccessMessage = "All Asserts Passed";
        public static string TestRunFailedMessage = "Some Asserts Failed";

        #endregion

        #region Add'l fields/properties

        /// <summary>
        /// Used to disable slow user interface processing so tests will run faster.
        /// </summary>
        public bool FastMode { protected get; set; }

        protected bool ShowLineNumber
        {
            // Line numbers are only meaningful when reading from a file, so they are suppressed
            // while a prompt is shown.
            get { return !_showPrompt && _currentLineNumber != -1; }
        }
        #endregion

        #region Rest of the class 

        // These are initialized in the ctors
        protected ICommandParser _parser;
        protected IFeLinesRunnerDependencyFactory _dependencyFactory;
        protected IApplicationHost _appHost;

        protected IFeLines _feLines;
        protected IFeLinesExecutioner _executioner;

        /// <summary>
        /// Replaced by args.OutputDirectory in the argument-based constructor; report XML and style
        /// files go here.
        /// </summary>
        protected string _outputDirectory = ".";

        protected string _currentLine;
        protected string _currentCodeSnippet;

        protected TextReader _inputReader;

        protected bool _showPrompt;
        protected bool _testExited;

        /// <summary>
        /// Should only be accessed through the property because when prompt is shown,
        /// the -1 that represents "no line" has to be returned instead.
        /// </summary>
        private int _currentLineNumber;
        /// <summary>
        /// Should only be accessed through the property because the CustomerTest
        /// has to be initialized and the events hooked up when the value is set.
        /// </summary>
        private ICustomerTest _currentTest;

        /// <summary>
        /// Handler for the test's TestFailed event and for error display messages.
        /// </summary>
        protected void HandleTestFailed(string message)
        {
            // The abort state is read from the test's string attributes; only the exact value
            // "true" counts as aborted.
            var aborted = CurrentTest.Attributes.ContainsKey(CustomerTest.AbortedString)
                         && CurrentTest.Attributes[CustomerTest.AbortedString] == "true";

            var displayMessage = message;
            // showlinenumber check prevents a spurious line number in batch 
            //   mode when tests abort from running over-long
            if (ShowLineNumber && !aborted)
            {
                displayMessage = string.Format("(Line {0}) {1}", CurrentLineNumber, message);
            }
            // The exit flag takes the aborted value, so the snippet loop stops after an aborted
            // test and otherwise continues.
            _testExited = aborted;
            ResponseHandler.ShowError(displayMessage);
        }

        /// <summary>
        /// Don't just set _currentTest because we need to hook up the events being 
        /// used for tracking progress and results.
        /// </summary>
        protected ICustomerTest CurrentTest
        {
            get
            {
                return _currentTest;
            }
            set
            {
                // The previous test is unhooked first so its events stop reaching this runner;
                // assigning null leaves no test hooked.
                if (_currentTest != null)
                {
                    UnhookEventsFromCurrentTest();
                }
                _currentTest = value;
                if (_currentTest != null)
                {
                    HookupEventsToCurrentTest();
                }
            }
        }

        protected IResponseHandler ResponseHandler
        {
            get
            {
                // Looked up from the service registry on every access rather than cached.
                return AppServiceRegistry.GetService<IResponseHandler>();
            }
        }

        private int CurrentLineNumber
        {
            // Returns -1 while a prompt is shown, so interactive input never reports a line.
            get { return _showPrompt ? -1 : _currentLineNumber; }
        }

        protected IFileOperationsProvider FileOperationsProvider
        {
            get { return AppServiceRegistry.GetService<IFileOperationsProvider>(); }
        }
        public bool AbortInjuredTests { protected get; set; }

        protected string OutputDirectory
        {
            get { return _outputDirectory; }
            set { _outputDirectory = value; }
        }

        /// <summary>
        /// Order matters: the factory is stored first because every collaborator comes from it, and
        /// Initialize runs last because it uses the host, executioner and felines object.
        /// </summary>
        protected FeLinesRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory)
        {
            _dependencyFactory = factory;
            _outputDirectory = args.OutputDirectory;

            FastMode = args.FastMode;
            AbortInjuredTests = args.AbortInjuredTests;

            _parser = _dependencyFactory.CreateCommandParser();
            _appHost = _dependencyFactory.CreateApplicationHost();

            // The dispatcher is passed as a lambda so the executioner reads _appHost.UiDispatcher
            // when it needs it, not at construction.
            _executioner = _dependencyFactory.CreateExecutioner(() => _appHost.UiDispatcher, ResponseHandler);
            _executioner.NoTimeout = args.NoTimeout;

            _feLines = _dependencyFactory.CreateFeLines(_appHost);

            if (_feLines != null)
            {
                // The delegate returns CurrentTest at call time, so felines always sees the test
                // currently in use, even after it is replaced.
                _feLines.RequestCurrentCustomerTestDelegate += () => CurrentTest;
            }

            _inputReader = _dependencyFactory.GetInputReader();

            Initialize();
        }

        /// <summary>
        /// Replaces the protected default constructor for code-generator friendliness
        /// </summary>
        /// <param name="appHost"></param>
        /// <param name="executioner"></param>
        /// <param name="feLines"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected FeLinesRunner(IApplicationHost appHost, IFeLinesExecutioner executioner, IFeLines feLines)
        {
            // Only these three collaborators are set here; the dependency factory, parser and
            // input reader stay unset.
            _appHost = appHost;
            _executioner = executioner;
            _feLines = feLines;

            if (_feLines != null)
            {
                _feLines.RequestCurrentCustomerTestDelegate += () => CurrentTest;
            }

            Initialize();
        }

        /// <summary>
        /// Wires host exception and message events, defines the Ruby globals and constants, and
        /// loads felines.rb, so it must run after the executioner and host exist.
        /// </summary>
        private void Initialize()
        {
            _appHost.UnhandledDispatcherExceptionHandler += UnhandledDispatcherExceptionHandler;
            _appHost.UnhandledAppExceptionHandler += UnhandledAppExceptionHandler;
            // The handler writes to _currentTest directly when a test exists; a message raised
            // before CreateCustomerTest is only shown.
            _appHost.ShowMessage += (msg, ex) =>
            {
                // The log location or stack trace is appended so the displayed and recorded
                // message says where details can be found.
                var exmessage = LogException(ex);
                msg += " " + exmessage;
                if (_currentTest != null) _currentTest.AddDisplayText(msg);
                ResponseHandler.ShowError(msg);
            };

            // Shared by the three message-box events: it marks the current step failed, records
            // the message as an exception on the current action and answers No; it expects a
            // current test to exist.
            Func<string, MessageBoxResult> showCriticalMessage = msg =>
            {
                _currentTest.SetCurrentStepToFailed();
                _currentTest.ConvertCurrentActionToException(new Exception(msg));
                ResponseHandler.ShowError(msg);
                return MessageBoxResult.No;
            };

            ((IMessageBoxManager)ResponseHandler).ShowExceptionMessage += msg =>
                                                                          {
                                                                              showCriticalMessage(msg);
                                                                          };
            ((IMessageBoxManager)ResponseHandler).ShowCriticalErrorMessage +=
                (window, message, title) =>
                {
                    return showCriticalMessage(message);
                };

            ((IMessageBoxManager)ResponseHandler).ShowCriticalWarningMessage +=
                (window, message, title) =>
                {
                    return showCriticalMessage(message);
                };

            // Make the felines object available to the Ruby code.
            _executioner.DefineGlobalVariable(RubyVariableFeLines, _feLines);
            // The enums and constants felines lists, under the names it lists them by.
            if (_feLines != null)
            {
                // Enums and static classes are passed as one sequence, with types holding
                // constants passed separately.
                _executioner.DefineConstants(_feLines.EnumsToConvert.Concat(_feLines.StaticClassesToConvert), _feLines.TypesWithConstantsToConvert);
            }
            // Load felines.rb and see what happens...
            var currentDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(FeLinesRunner)).Location);
            _executioner.IncludeFile(Path.Combine(currentDirectory, RubyFileFeLines));

            // No debugging!
            DebugTools.ReplaceAssertionWithException = true;
        }

        private void HookupEventsToCurrentTest()
        {
            // The six handlers added here are the same six removed in UnhookEventsFromCurrentTest;
            // the two lists must stay in step.
            CurrentTest.AssertionEvent += HandleAssertion;
            CurrentTest.ParsedAssertionEvent += HandleParsedAssertion;
            CurrentTest.RequestImageDelegate += HandleImageRequest;
            CurrentTest.TestFailed += HandleTestFailed;
            CurrentTest.ExitTestEvent += HandleExitTest;
            CurrentTest.DisplayMessageEvent += HandleDisplayMessage;
        }

        private void HandleDisplayMessage(string message, bool isError)
        {
            if (isError)
            {
                HandleTestFailed(message);
                return;
            }
            ResponseHandler.ShowInfo(message);
        }

        private void HandleExitTest(string message = "")
        {
            // Setting the flag makes the next CheckNotExited return false, ending the snippet
            // loop.
            _testExited = true;
            if (!string.IsNullOrEmpty(message))
            {
                ResponseHandler.ShowInfo(message);
            }
        }

        private string HandleImageRequest()
        {
            return _appHost.SerializeImageOfControlUnderTest;
        }

        protected ICustomerTest CreateCustomerTest(string fileName)
        {
            // A fresh script scope per test keeps variables from one file out of the next;
            // current_test is then defined in that new scope.
            _executioner.InitializeScriptScope();
            CurrentTest = _dependencyFactory.CreateCustomerTest();
            // If the factory yields no test, the exit flag and line counter are left as they were.
            if (CurrentTest == null)
            {
                return null;
            }
            _testExited = false;
            _currentLineNumber = 0;
            CurrentTest.FileName = fileName;
            CurrentTest.Alias = Path.GetFileName(fileName);
            _executioner.DefineGlobalVariable(RubyVariableCurrentTest, CurrentTest);
            return CurrentTest;
        }

        public virtual void Run()
        {
            // Subclasses call this first so the host's fast mode is set before any test runs.
            _appHost.FastMode = FastMode;
        }

        /// <summary>
        /// Handles assertions whose values were not supplied: the assertion text is located in the
        /// current snippet and, on failure, both sides are evaluated again to display them, falling
        /// back to "Unknown".
        /// </summary>
        protected virtual void HandleAssertion(bool equality, int lineNumber)
        {
            var snippet = _currentCodeSnippet ?? string.Empty;
            var assertionLine = FindAssertionLine(snippet, lineNumber);
            string actualValue = "Unknown";
            string expectedValue = "Unknown";

            if (equality)
            {
                ResponseHandler.ShowInfo(string.Format("{0}: {1}", AssertionSuccessMessage, assertionLine));
            }
            else
            {
                var lineInfo = string.Empty;
                if (ShowLineNumber)
                {
                    lineInfo = string.Format(" (Line {0})", CurrentLineNumber);
                }
                ResponseHandler.ShowError(string.Format("{0}{1}: {2}", AssertionFailedMessage, lineInfo, assertionLine));
                GetAssertValues(assertionLine, ref actualValue, ref expectedValue);
                ResponseHandler.ShowError(string.Format("Actual: {0}, Expected: {1}", actualValue, expectedValue));
            }

            if (CurrentTest != null)
            {
                CurrentTest.ConvertCurrentActionToAssertion(assertionLine, expectedValue, actualValue, "", equality);
            }
        }

        /// <summary>
        /// Receives assertions with values already computed; the line is first added as an action
        /// so the following Convert call turns that action into the assertion.
        /// </summary>
        private void HandleParsedAssertion(bool equality, string assertionLine, string actual,
                                           string expected, int lineNumber)
        {
            AddCodeSnippetToTest(assertionLine);

            if (equality)
            {
                ResponseHandler.ShowInfo(string.Format("{0}: {1}",
                                                       AssertionSuccessMessage, assertionLine));
                if (CurrentTest != null)
                {
                    CurrentTest.ConvertCurrentActionToAssertion(assertionLine, "", "", "", true);
                }
                return;
            }
            var lineInfo = string.Empty;
            // A line number of -1 means no line is known, so the line information is left out.
            if (lineNumber != -1)
            {
                lineInfo = string.Format(" (Line {0})", lineNumber);
            }
            ResponseHandler.ShowError(string.Format("{0}{1}: {2}", AssertionFailedMessage, lineInfo, assertionLine));
            ResponseHandler.ShowError(string.Format("Actual: {0}, Expected: {1}",
                                                    actual, expected));

            if (CurrentTest != null)
            {
                CurrentTest.ConvertCurrentActionToAssertion(assertionLine, expected, actual, "", false);
            }
        }

        private void UnhookEventsFromCurrentTest()
        {
            CurrentTest.AssertionEvent -= HandleAssertion;
            CurrentTest.ParsedAssertionEvent -= HandleParsedAssertion;
            CurrentTest.RequestImageDelegate -= HandleImageRequest;
            CurrentTest.TestFailed -= HandleTestFailed;
            CurrentTest.ExitTestEvent -= HandleExitTest;
            CurrentTest.DisplayMessageEvent -= HandleDisplayMessage;
        }

        public System.Globalization.CultureInfo Culture
        {
            set { _appHost.CurrentCulture = value; }
        }

        /// <summary>
        /// Returns the appropriate implementation of the FeLines driver, according to the arguments
        /// in the *args* array.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static IFeLinesRunner CreateRunner(FeLinesArguments args)
        {
            IFeLinesRunnerDependencyFactory factory = new FeLinesRunnerDependencyFactory();
            // Any source path selects batch mode; with none the runner reads interactively.
            if (args.SourcePaths.Any()) return new BatchRunner(args, factory);

            return new InteractiveRunner(args, factory);
        }

        /// <summary>
        /// Reads lines until the trimmed text so far is complete code, e.g. "if x", then "  foo",
        /// then "end" is returned as one three-line snippet. At end of input it returns null and
        /// drops any incomplete remainder.
        /// </summary>
        protected string GetCodeSnippet(TextReader reader)
        {
            // reset the snippet
            _currentCodeSnippet = string.Empty;
            var currentLocatedSnippet = new StringBuilder();

            // show a command-prompt style display
            ShowPrompt();

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Counts every line read, blank ones included, so reported numbers match the file.
                _currentLineNumber++;
                // whether the line is valid or not below, accumulate further lines
                currentLocatedSnippet.AppendLine(line);
                // and remember that last-read line so we can report errors nicely
                _currentLine = line;

                // if our snippet of code is valid, return it, otherwise read another line
                var code = currentLocatedSnippet.ToString().Trim();
                if (_executioner.IsCodeValid(code))
                {
                    // Kept so assertion handling can later search the snippet for its line-number
                    // marker.
                    _currentCodeSnippet = code;
                    return code;
                }
                ShowPrompt();
            }
            // if we run out of input, return null to say that we're...
            return null;
        }

        private void ShowPrompt()
        {
            if (_showPrompt) ResponseHandler.Write(Prompt);
        }

        /// <summary>
        /// Evaluates a snippet at the current line number; an Exception result is recorded on the
        /// current action and the step is marked failed, and the result is returned either way.
        /// </summary>
        protected object ProcessCode(string codeSnippet)
        {
            // evaluate the   snippet in the canonical scope 
            var result = _executioner.ProcessCode(codeSnippet, CurrentLineNumber);

            // indicate the failures associated with the command
            if (result is Exception)
            {
                try
                {
                    CurrentTest.ConvertCurrentActionToException(result as Exception);
                    CurrentTest.SetCurrentStepToFailed();
                }
                catch (InvalidProgramException codeError)
                {
                    ResponseHandler.ShowError(string.Format("IronRuby (line {0}): {1}", CurrentLineNumber, codeError.Message));
                }
            }

            return result;
        }

        protected void AddCodeSnippetToTest(string codeSnippet)
        {
            var trimmedCode = codeSnippet.Trim();
            if (SnippetShouldBeAddedToTest(trimmedCode))
            {
                CurrentTest.AddCall(new Valbeza.TestFramework.Action(trimmedCode));
            }
        }

        /// <summary>
        /// Empty snippets, snippets starting with "@" and DescribeTest or DescribeStep calls are
        /// not recorded as test actions.
        /// </summary>
        private bool SnippetShouldBeAddedToTest(string codeSnippet)
        {
            if (CurrentTest == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(codeSnippet) ||
                codeSnippet.StartsWith("@") ||
                codeSnippet.StartsWith("DescribeTest") ||
                codeSnippet.StartsWith("DescribeStep"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the output folder when missing and copies the XSL stylesheet and CSS, embedded
        /// in the ICustomerTest assembly, next to the results XML.
        /// </summary>
        protected void CopyReportResources()
        {
            if (!string.IsNullOrEmpty(OutputDirectory) && !FileOperationsProvider.DirectoryExists(OutputDirectory))
            {
                FileOperationsProvider.CreateDirectory(OutputDirectory);
            }
            EmbeddedResourceCopier.Copy(System.Reflection.Assembly.GetAssembly(typeof(ICustomerTest)),
                                        ResultsXmlGenerator.XmlToHtmlStyleSheetResourceName,
                                        Path.Combine(OutputDirectory, "CustomerTestResultXmlToHtml.xsl"));
            EmbeddedResourceCopier.Copy(System.Reflection.Assembly.GetAssembly(typeof(ICustomerTest)),
                                        ResultsXmlGenerator.CSSResourceName,
                                        Path.Combine(OutputDirectory, ResultsXmlGenerator.CSSFileName));
        }

        protected virtual void ShowTestSummary(bool passed)
        {
            if (passed)
            {
                ResponseHandler.ShowInfo(TestRunSuccessMessage);
                return;
            }
            ResponseHandler.ShowError(TestRunFailedMessage);
        }

        private void UnhandledDispatcherExceptionHandler(DispatcherUnhandledExceptionEventArgs arg)
        {
            // Marking the exception handled keeps the dispatcher running; the app-level handler
            // instead exits the process with code 2 after cleanup.
            arg.Handled = true;
            UnhandledExceptionCleanup(arg.Exception);
        }

        private void UnhandledAppExceptionHandler(Exception ex)
        {
            UnhandledExceptionCleanup(ex);
            Environment.Exit(2);
        }

        private void UnhandledExceptionCleanup(Exception ex)
        {
            ResponseHandler.ShowError(string.Format("An exception of type {0} was thrown: {1}",
                                                    ex.GetType(), ex.Message));
            if (ex.InnerException != null)
            {
                ResponseHandler.ShowError(ex.InnerException.Message);
            }

            var exmessage = LogException(ex);
            const string msg = "Catastrophic badness. An error occurred in the app that did not happen as a "
                + "direct result of a FeLines command. ";
            // The original exception is kept as the inner exception of the recorded one.
            CurrentTest.ConvertCurrentActionToException(new Exception(msg + exmessage, ex));
            CurrentTest.SetCurrentStepToFailed();
        }

        private static string LogException(Exception ex)
        {
            var logger = AppServiceRegistry.GetService<IExceptionLogger>();
            var logPath = logger.LogException(ex);
            if (!string.IsNullOrEmpty(logPath))
            {
                return string.Format("Log file is located at {0}, on machine {1}.",
                            logPath, Environment.MachineName);
            }
            // When no log file path is returned, the stack trace is used instead so the details
            // are not lost.
            return string.Format("Log file was not created. StackTrace: {0}", ex.StackTrace);
        }

        private void GetAssertValues(string assertionLine, ref string actualValue, ref string expectedValue)
        {
            // Only lines starting with "assert" in any case are examined; the regular expressions
            // below accept just "assert" or "Assert".
            if (string.IsNullOrEmpty(assertionLine) || !assertionLine.ToLower().StartsWith("assert"))
            {
                return;
            }

            // part of regex to find operators for checking values
            var commonRegexPart = @"(?<operator>((==)|(!=)|(>=)|(<=)|(<)|(>))\s*)";
            // additional part of regex to find values for .approx operator
            var approximationRegexPart = @"(?<operator>\.approx\(\s*)";

            // For "assert total == 5" this gives actual "total " (trailing space kept), operator
            // "==" and expected "5".
            var assertionRegex = @"\s*[aA]ssert\s+(?<actual>.+?)" + commonRegexPart +
                                 @"(((?<expected>.+)$))";

            var match = Regex.Match(assertionLine.Trim(), assertionRegex);

            if (!match.Success)
            {
                // Tried only when no comparison operator matched; "assert x.approx(3.14159, 3)"
                // gives actual "x", expected "3.14159" and decimals "3".
                assertionRegex = @"\s*[aA]ssert\s+(?<actual>.+?)" + approximationRegexPart +
                                 @"(((?<expected>.+),\s*(?<decimals>\d+))|(?<expected>.+))\)\s*$";

                match = Regex.Match(assertionLine.Trim(), assertionRegex);

                if (!match.Success)
                {
                    return;
                }
            }

            var actual = match.Groups["actual"].Value;
            var expected = match.Groups["expected"].Value.Trim();
            var assertionOperator = match.Groups["operator"].Value.Trim();

            if (assertionOperator.Contains(".approx("))
            {
                var decimals = match.Groups["decimals"].Value;
                // Without a decimals argument both sides are rounded to 2 places.
                if (string.IsNullOrEmpty(decimals)) decimals = "2";
                actual = string.Format("({0}).round_to({1})", actual, decimals);
                expected = string.Format("({0}).round_to({1})", expected, decimals);
            }

            // Both sides run again through ProcessCode in the test scope, so an error while
            // evaluating is also recorded on the test.
            object actualResult = ProcessCode(actual);
            actualValue = GetDisplayValue(actualResult);

            object expectedResult = ProcessCode(expected);
            expectedValue = GetDisplayValue(expectedResult);
        }

        /// <summary>
        /// null gives "Unknown", CLR and Ruby arrays are formatted element by element, and an
        /// exception shows only its message.
        /// </summary>
        private static string GetDisplayValue(object objectValue)
        {
            if (objectValue == null) return "Unknown";

            var array = objectValue as Array;
            if (array != null)
            {
                return array.ToStringFormatted();
            }
            var rubyArray = objectValue as RubyArray;
            if (rubyArray != null)
            {
                return rubyArray.ToCLRArray().ToStringFormatted();
            }
            var ex = objectValue as Exception;
            if (ex != null)
            {
                return ex.Message;
            }

            return objectValue.ToString();
        }

        private static string FindAssertionLine(string snippet, int lineNumber)
        {
            // With lineNumber 7 the token is "SetLineNumber(7);"; for "SetLineNumber(7);assert a
            // == b" followed by a newline, the result is "assert a == b".
            var lineNumberToken = string.Format(SetLineNumberPrefixFormat, lineNumber, "");
            var lineNumberIndex = snippet.IndexOf(lineNumberToken);
            if (lineNumberIndex < 0) return snippet;

            // The search is for the first "assert" after the marker, ignoring case. If none is
            // found, the whole snippet is returned.
            var startIndex = snippet.IndexOf("assert", lineNumberIndex,
                                             StringComparison.CurrentCultureIgnoreCase);
            if (startIndex < 0) return snippet;
            // With no newline after the assertion, the text runs to the end of the snippet.
            var endIndex = snippet.IndexOf(Environment.NewLine, startIndex);
            if (endIndex == -1) endIndex = snippet.Length;
            var assertionLine = snippet.Substring(startIndex, endIndex - startIndex);
            return assertionLine;
        }

        /// <summary>
        /// Called before each snippet; once the executioner reports too many timeouts the test is
        /// aborted, and the method returns false after any exit has been signalled.
        /// </summary>
        public bool CheckNotExited()
        {
            // when we are in the timeouts max we need to stop the test
            if (_executioner.AbortedOnTimeoutsCount)
            {
                CurrentTest.AbortTest("Timeouts count exceeded!");
            }

            return !_testExited;
        }

        #endregion
    }

}
