using System;
using System.Xml;

namespace Valbeza.TestFramework
{
    public interface IResultsXmlGenerator
    {
        XmlDocument CreateResultsXmlDocument(string title, string fileName, string sourceName);
        /// <summary>The results written earlier to fileName; null where there is no such file.</summary>
        XmlDocument LoadResultsXmlDocument(string fileName);
        void SetStartTime(XmlDocument doc, DateTime time);
        void SetEndTime(XmlDocument doc, DateTime time);
        void GenerateTestResults(XmlDocument doc, ICustomerTest test);
    }
}
