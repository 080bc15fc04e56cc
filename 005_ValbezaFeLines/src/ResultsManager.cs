/*
 * Builds an XML results document for a test run. CreateResultsDoc must be called first: it fixes
 * the output path and loads or creates the document. AddTestResults then adds each test through
 * the generator, and WriteResults stamps the end time and saves to disk. XML generation and file
 * access go through injected interfaces, and the parameterless constructor supplies default
 * implementations.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using Valbeza.IO;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public class ResultsManager : IResultsManager
    {
        public const string FeLinesSourceName = "FeLines";

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultsManager(IResultsXmlGenerator generator, IFileOperationsProvider provider)
        {
            _resultsXmlGenerator = generator;
            _fileOpsProvider = provider;
        }

        public ResultsManager()
        {
            _resultsXmlGenerator = new ResultsXmlGenerator();
            _fileOpsProvider = new FileOperationsProvider();
        }

        public void CreateResultsDoc(string title, string outputFileName, bool appendResult = false)
        {
            _outputFileName = outputFileName;
            // The check is case-sensitive, so "run.XML" becomes "run.XML.xml".
            if (!_outputFileName.EndsWith(".xml"))
            {
                _outputFileName += ".xml";
            }

            if (appendResult)
            {
                _resultsDoc = _resultsXmlGenerator.LoadResultsXmlDocument(_outputFileName);
            }
            // A new document with a start time is made when not appending or when loading gave
            // null; a document kept from an earlier call is reused as is.
            if (_resultsDoc == null)
            {
                _resultsDoc = _resultsXmlGenerator.CreateResultsXmlDocument(title, _outputFileName, FeLinesSourceName);
                _resultsXmlGenerator.SetStartTime(_resultsDoc, DateTime.Now);
            }
        }

        public void AddTestResults(ICustomerTest test)
        {
            _resultsXmlGenerator.GenerateTestResults(_resultsDoc, test);
        }

        public void WriteResults()
        {
            _resultsXmlGenerator.SetEndTime(_resultsDoc, DateTime.Now);
            var workingDirectory = Path.GetDirectoryName(_outputFileName);
            // A bare file name has an empty directory, so it is written to the working directory
            // and no folder is created.
            if (!workingDirectory.IsNullOrEmpty() && !_fileOpsProvider.DirectoryExists(workingDirectory))
            {
                _fileOpsProvider.CreateDirectory(workingDirectory);
            }

            // The writer is disposed after saving, so the file is closed even if Save throws.
            using (var writer = _fileOpsProvider.GetFileWriter(_outputFileName))
            {
                _resultsDoc.Save(writer);
            }
        }

        private readonly IResultsXmlGenerator _resultsXmlGenerator;
        private readonly IFileOperationsProvider _fileOpsProvider;
        private XmlDocument _resultsDoc;
        private string _outputFileName;
    }
}
