using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Valbeza.TestFramework
{
    /// <summary>
    /// Writes customer tests' results as XML: a TestResults root (title, source, start and end
    /// times) holding a Test element per test with its attributes, steps and actions. The document
    /// names the style sheet that shows it as HTML, copied beside it with its CSS.
    /// </summary>
    public class ResultsXmlGenerator : IResultsXmlGenerator
    {
        /// <summary>
        /// The href written into every document is StyleSheetFileName, and it is relative. The
        /// style sheet file must therefore sit in the folder of the XML, and its CSS beside it.
        /// Renaming a file name means renaming the matching embedded resource name too.
        /// </summary>
        public const string XmlToHtmlStyleSheetResourceName = "Valbeza.TestFramework.CustomerTestResultXmlToHtml.xsl";
        public const string CSSResourceName = "Valbeza.TestFramework.CustomerTestResults.css";
        public const string CSSFileName = "CustomerTestResults.css";
        public const string StyleSheetFileName = "CustomerTestResultXmlToHtml.xsl";

        public XmlDocument CreateResultsXmlDocument(string title, string fileName, string sourceName)
        {
            var doc = new XmlDocument();
            // XmlDocument accepts the declaration only as the document's first node.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // An xml-stylesheet instruction takes effect only in the prolog, so it must be added
            // before the root element.
            doc.AppendChild(doc.CreateProcessingInstruction("xml-stylesheet",
                string.Format("type=\"text/xsl\" href=\"{0}\"", StyleSheetFileName)));
            var root = doc.CreateElement("TestResults");
            // A null becomes an empty value, so the style sheet always finds every attribute.
            root.SetAttribute("title", title ?? string.Empty);
            root.SetAttribute("file", fileName ?? string.Empty);
            root.SetAttribute("source", sourceName ?? string.Empty);
            doc.AppendChild(root);
            return doc;
        }

        public XmlDocument LoadResultsXmlDocument(string fileName)
        {
            // A missing file gives null, but a malformed one still throws from Load.
            if (!File.Exists(fileName)) return null;
            var doc = new XmlDocument();
            doc.Load(fileName);
            return doc;
        }

        public void SetStartTime(XmlDocument doc, DateTime time)
        {
            // The "s" format with the invariant culture gives yyyy-MM-ddTHH:mm:ss on every
            // machine. It carries no fraction of a second and no time zone.
            doc.DocumentElement.SetAttribute("start", time.ToString("s", CultureInfo.InvariantCulture));
        }

        public void SetEndTime(XmlDocument doc, DateTime time)
        {
            doc.DocumentElement.SetAttribute("end", time.ToString("s", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Needs a document from CreateResultsXmlDocument, whose root receives one Test element per
        /// call.
        /// </summary>
        public void GenerateTestResults(XmlDocument doc, ICustomerTest test)
        {
            var testElement = Append(doc.DocumentElement, "Test");
            testElement.SetAttribute("file", test.FileName ?? string.Empty);
            testElement.SetAttribute("alias", test.Alias ?? string.Empty);
            testElement.SetAttribute("description", test.Description ?? string.Empty);
            testElement.SetAttribute("status", test.Status.ToString());
            testElement.SetAttribute("passed", test.TestPassed ? "true" : "false");
            // Rounds to at most three decimals with a dot, e.g. 1.23456 gives "1.235" and 2.0
            // gives "2".
            testElement.SetAttribute("seconds", test.Duration.TotalSeconds.ToString("0.###", CultureInfo.InvariantCulture));

            foreach (var attribute in test.Attributes)
            {
                var element = Append(testElement, "Attribute");
                element.SetAttribute("name", attribute.Key);
                element.SetAttribute("value", attribute.Value ?? string.Empty);
            }

            foreach (var step in test.Steps)
            {
                var stepElement = Append(testElement, "Step");
                stepElement.SetAttribute("description", step.Description ?? string.Empty);
                stepElement.SetAttribute("passed", step.Passed ? "true" : "false");
                foreach (var action in step.Actions)
                {
                    // The element is named after the enum member, so renaming an ActionKind member
                    // changes the XML the style sheet reads.
                    var actionElement = Append(stepElement, action.Kind.ToString());
                    actionElement.SetAttribute("code", action.Code ?? string.Empty);
                    actionElement.SetAttribute("passed", action.Passed ? "true" : "false");
                    // Only assertions carry expected and actual values.
                    if (action.Kind == ActionKind.Assertion)
                    {
                        actionElement.SetAttribute("expected", action.Expected ?? string.Empty);
                        actionElement.SetAttribute("actual", action.Actual ?? string.Empty);
                    }
                    // An empty message is left out rather than written as an empty attribute.
                    if (!string.IsNullOrEmpty(action.Message)) actionElement.SetAttribute("message", action.Message);
                }
                foreach (var text in step.DisplayText)
                {
                    Append(stepElement, "Message").InnerText = text;
                }
                if (!string.IsNullOrEmpty(step.Image))
                {
                    Append(stepElement, "Image").InnerText = step.Image;
                }
            }
        }

        private static XmlElement Append(XmlElement parent, string name)
        {
            // An element can be appended only to a node of the document that created it.
            var element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }
    }
}
