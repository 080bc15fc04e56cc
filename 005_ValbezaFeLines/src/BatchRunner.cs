/*
 * Runs a fixed list of test files one after another without a prompt, recording each file's
 * outcome in one results document and then printing an overall pass or fail summary. The
 * constructor expands the source paths into absolute test-file paths and chooses the result title
 * and XML path before Run is called. Run drives each file through ProcessFile, which feeds
 * snippets from the file to the shared executioner until the file ends or the test signals exit.
 * After the last file it shuts the host down, writes the results and copies the report style
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;

using IronRuby.Builtins;

using Valbeza.IO;
using Valbeza.Services;
using Valbeza.Services.Scripting;
using Valbeza.TestFramework;
using Valbeza.Wpf;
using Valbeza.FeLines;

namespace Valbeza.FeLines
{
    public class BatchRunner : FeLinesRunner
    {
        #region Resource strings
        public static string FileProcessingMessage = "Processing file {0}";

        #endregion

        #region Constants

        public const string TestResultSuccessFormat = "{0} Succeeded";
        public const string TestResultFailureFormat = "{0} Failed";
        #endregion

        #region Fields

        private string _resultTitle;
        private string _resultFilepath;
        private readonly IResultsManager _resultsManager;
        private bool _appendResult;

        #endregion

        #region Ctors

        /// <summary>
        /// Paths are kept in argument order, and no duplicate check is made, so a file named twice,
        /// or reached both directly and through its directory, runs twice.
        /// </summary>
        private readonly IList<string> _testfiles = new List<string>();

        public BatchRunner(FeLinesArguments args, IFeLinesRunnerDependencyFactory factory) : base(args, factory)
        {
            if (!String.IsNullOrEmpty(args.ResultFilename))
            {
                _resultTitle = args.ResultFilename;
                // For example, ResultFilename "nightly" gives the title "nightly" and the path
                // OutputDirectory/nightly.xml; OutputDirectory is already set because the base
                // constructor runs first.
                _resultFilepath = Path.Combine(OutputDirectory, args.ResultFilename + ".xml");
            }
            _resultsManager = _dependencyFactory.CreateResultsManager();
          
            // The title must be set before this call: a null _resultTitle tells the argument scan
            // to derive the title from the first input instead.
            InitializeBatchRunner(args.SourcePaths);
            _appendResult = args.AppendResult;
        }

        private void InitializeBatchRunner(ICollection<string> args)
        {
            if (args == null || args.Count == 0)
            {
                throw new ArgumentException("Need arguments to run", "args");
            }

            // The null test is evaluated for each argument, and the first call sets the title, so
            // only the first argument names the result file.
            args.Each(arg => GetTestFilesFromArg(arg, _resultTitle == null));
        }

        private void GetTestFilesFromArg(string arg, bool setResultFile)
        {
            if (setResultFile)
            {
                SetTitleAndResultFileFromInputFile(arg);
            }
            // The extension must equal ".rbct" as an exact string; a file with any other extension
            // falls through to the error message unless it is a directory.
            if (FileOperationsProvider.FileExists(arg) &&
                FileOperationsProvider.GetExtension(arg) == FeLinesTestFileExtension)
            {
                _testfiles.Add(Path.GetFullPath(arg));
            }
            else if (FileOperationsProvider.DirectoryExists(arg))
            {
                GetTestsFromDirectory(arg);
            }
            else
            {
                ResponseHandler.WriteLine(string.Format("{0} cannot be interpreted as a test file, a directory.", arg));
            }
        }

        private void GetTestsFromDirectory(string directory)
        {
            var dirFileList = FileOperationsProvider.GetFiles(directory, FeLinesTestFilePattern);
            foreach (var file in dirFileList)
            {
                _testfiles.Add(Path.GetFullPath(file));
            }
        }

        /// <summary>
        /// For example, "tests/login.rbct" gives the title "login.rbct" and the file
        /// OutputDirectory/login.xml; a directory "tests/ui" gives "ui" and ui.xml.
        /// </summary>
        private void SetTitleAndResultFileFromInputFile(string inputFile)
        {
            _resultTitle = Path.GetFileName(inputFile);
            _resultFilepath = Path.Combine(OutputDirectory, Path.GetFileNameWithoutExtension(inputFile) + ".xml");
        }

        #endregion

        public override void Run()
        {
            base.Run();
            var passed = true;

            _resultsManager.CreateResultsDoc(_resultTitle, _resultFilepath, _appendResult);

            foreach (string testFile in _testfiles)
            {
                ProcessFile(testFile);
                _resultsManager.AddTestResults(CurrentTest);
                // Once any file fails, passed stays false for the rest of the run.
                passed &= CurrentTest.TestPassed;

                ShowTestResult();
            }

            // The host is shut down before results are written, so the report reflects only the
            // finished tests.
            _appHost.Shutdown();
            _resultsManager.WriteResults();
            ShowTestSummary(passed);
            CopyReportResources();
        }

        private void ShowTestResult()
        {
            if (CurrentTest.TestPassed)
            {
                ResponseHandler.ShowInfo(String.Format(TestResultSuccessFormat, CurrentTest.FileName));
            }
            else
            {
                ResponseHandler.ShowError(String.Format(TestResultFailureFormat, CurrentTest.FileName));
            }
        }

        private void ProcessFile(string fileName)
        {
            _appHost.PrepareForTesting();
            CreateCustomerTest(fileName);
            CurrentTest.AbortIfInjured = AbortInjuredTests;

            ResponseHandler.WriteLine(string.Format(FileProcessingMessage, fileName));

            var previousWorkingDirectory = FileOperationsProvider.CurrentDirectory;
            using (var reader = FileOperationsProvider.GetFileReader(fileName))
            {
                var dirName = Path.GetDirectoryName(fileName);
                // An empty directory name would make GetFullPath fail, so "." stands for the
                // current directory.
                if (string.IsNullOrEmpty(dirName)) dirName = ".";
                // Switching the working directory lets relative paths inside the test script
                // resolve against the test file's own folder; the old directory is restored after
                // the file is done.
                FileOperationsProvider.CurrentDirectory = Path.GetFullPath(dirName);

                CurrentTest.StartTimer();
             
                // CheckNotExited is tested before each snippet, so an exit or abort raised by one
                // snippet stops the file before the next one runs.
                while (CheckNotExited())
                {
                    var codeSnippet = GetCodeSnippet(reader);
                    if (codeSnippet == null) break;

                    // An exception from one snippet is reported and the loop moves on to the next
                    // snippet instead of ending the file.
                    try
                    {
                        AddCodeSnippetToTest(codeSnippet);
                        ProcessCode(codeSnippet);
                    }
                    catch (Exception ex)
                    {
                        ResponseHandler.ShowError("Executioner badness: " + ex.Message);
                    }
                }

                CurrentTest.StopTimer();

                // Runs after the timer stops so collecting attributes is not counted in the test's
                // duration.
                ProcessCode(RubyCodeToGetAttributes);
            }

           FileOperationsProvider.CurrentDirectory = previousWorkingDirectory;
        }
    }

}
