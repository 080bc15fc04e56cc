/*
 * Creates a titled results document, optionally appending to it. Adds customer test results and
 * writes them out.
 */
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public interface IResultsManager
    {
        void CreateResultsDoc(string title, string outputFileName, bool appendResult = false);

        void AddTestResults(ICustomerTest test);

        void WriteResults();
    }
}
