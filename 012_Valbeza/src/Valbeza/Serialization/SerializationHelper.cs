// The other parts of a written package: application properties, core metadata and the results
// that the converted math carried.
namespace Valbeza.Serialization
{
    using System;
    using System.IO;
    using System.IO.Packaging;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Valbeza.Calculation.Core;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.IO;
    using Valbeza.PersistentDataObjects;

    public class SerializationHelper : ISerializationHelper
    {
        /// <summary>
        /// Set by InitializeForWrite and read when app.xml is written; it is null until that call.
        /// </summary>
        public string ProductName { get; private set; }

        public void InitializeForWrite(string productName)
        {
            ProductName = productName;
        }
    }

    /// <summary>docProps/app.xml: the program that wrote the package.</summary>
    public class ApplicationPropertiesXmlSerializable : IXmlSerializable
    {
        public const string Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

        private readonly ISerializationHelper _helper;

        public ApplicationPropertiesXmlSerializable(ISerializationHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// No schema. The adapter reports no validation for this class, because it does not
        /// implement IShouldValidate.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Written only, for converted documents.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a Properties root with one Application element that holds the product name from
        /// the helper.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Properties", Namespace);
            writer.WriteElementString("Application", Namespace, _helper.ProductName);
            writer.WriteEndElement();
        }
    }

    /// <summary>The core properties part (Open Packaging Conventions).</summary>
    public class SpiritMetadataSerializer
    {
        private const string Cp = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
        private const string Dc = "http://purl.org/dc/elements/1.1/";
        private const string Dcterms = "http://purl.org/dc/terms/";
        private const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Writes coreProperties with creator, created and modified. Disposing the XmlWriter
        /// flushes it into textWriter; with default settings the TextWriter is left open for the
        /// caller.
        /// </summary>
        public void Serialize(IMetadataModel model, TextWriter textWriter)
        {
            using (XmlWriter writer = XmlWriter.Create(textWriter))
            {
                writer.WriteStartElement("cp", "coreProperties", Cp);
                // The dc, dcterms and xsi prefixes are declared on the root by hand. dcterms must
                // be declared because it appears inside the xsi:type value, which the writer
                // treats as plain text.
                writer.WriteAttributeString("xmlns", "dc", null, Dc);
                writer.WriteAttributeString("xmlns", "dcterms", null, Dcterms);
                writer.WriteAttributeString("xmlns", "xsi", null, Xsi);
                writer.WriteElementString("dc", "creator", Dc, model.Creator);
                WriteDate(writer, "created", model.Created);
                WriteDate(writer, "modified", model.Modified);
                writer.WriteEndElement();
            }
        }

        private static void WriteDate(XmlWriter writer, string name, DateTime value)
        {
            writer.WriteStartElement("dcterms", name, Dcterms);
            writer.WriteAttributeString("xsi", "type", Xsi, "dcterms:W3CDTF");
            // Converted to UTC and written in W3CDTF form to the second, with a literal Z.
            // ToUniversalTime treats a value of unspecified kind as local time.
            writer.WriteString(value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
            writer.WriteEndElement();
        }
    }

    /// <summary>The results that converted math carried (ResultManager), each under its id.</summary>
    public class ResultDataSerializer
    {
        public const string ResultsUri = "/mathcad/results.xml";
        public const string ResultsType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.results+xml";

        private readonly IPackageOperationsProvider _provider;

        public ResultDataSerializer(IPackageOperationsProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// ResultManager.Instance is shared across the process, so this empties what the next Write
        /// would save.
        /// </summary>
        public static void ClearResults()
        {
            ResultManager.Instance.Clear();
        }

        /// <summary>
        /// Writes every result held by ResultManager as a result element, with an id attribute from
        /// its key and the stored node imported under it; an empty manager gives an empty results
        /// root. Unlike the section parts, no XML declaration is added.
        /// </summary>
        public void Write(Package package, bool useTempFile)
        {
            var document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("results", Worksheet50.Namespace));
            foreach (var result in ResultManager.Instance.Results)
            {
                XmlElement element = (XmlElement)root.AppendChild(document.CreateElement("result", Worksheet50.Namespace));
                element.SetAttribute("id", result.Key.ToString());
                element.AppendChild(document.ImportNode(result.Value, true));
            }
            // The part is added through the provider at the fixed results URI, with the results
            // content type.
            PackagePart part = _provider.AddPartToPackage(package, ResultsUri, ResultsType);
            if (useTempFile)
                SerializationHelperUtils.SaveToPartUsingTemporaryFile(document.Save, part, ResultsUri);
            else
                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
                    document.Save(stream);
        }
    }
}
