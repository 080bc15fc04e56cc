// XML helpers of the conversion: namespaces of the old and new worksheet formats, element
// factories, a writer into an XmlDocument, and the schema registry that the package writer
// validates against.
namespace Valbeza.Xml
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;

    /// <summary>
    /// Namespace constants, namespace managers and element factories for worksheet XML in the old
    /// (30) and new (50) formats.
    /// </summary>
    public static class XmlWorksheetData
    {
        public const string Worksheet30Namespace = "http://schemas.selnozo.com/worksheet30";
        public const string Math30Namespace = "http://schemas.selnozo.com/math30";
        public const string Worksheet50Namespace = "http://schemas.selnozo.com/worksheet50";
        public const string Math50Namespace = "http://schemas.selnozo.com/math50";

        /// <summary>
        /// Built on first read of the matching property below and reused after that.
        /// </summary>
        private static XmlNamespaceManager _mathcad14, _mcdx;

        /// <summary>Prefixes ws and ml for the old worksheet and math.</summary>
        public static XmlNamespaceManager Mathcad14NameSpaceManager
        {
            get { return _mathcad14 ?? (_mathcad14 = CreateManager(Worksheet30Namespace, Math30Namespace)); }
        }

        /// <summary>Prefixes ws and ml for the new worksheet and math.</summary>
        public static XmlNamespaceManager McdxNameSpaceManager
        {
            get { return _mcdx ?? (_mcdx = CreateManager(Worksheet50Namespace, Math50Namespace)); }
        }

        /// <summary>
        /// Each manager gets its own NameTable and maps prefix ws to the worksheet namespace and ml
        /// to the math namespace, so one XPath such as //ws:regions/ws:region[ws:math] works on
        /// either format by choosing the manager.
        /// </summary>
        private static XmlNamespaceManager CreateManager(string worksheet, string math)
        {
            var manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("ws", worksheet);
            manager.AddNamespace("ml", math);
            return manager;
        }

        /// <summary>
        /// The element belongs to the given document, so it can be appended only within that
        /// document; another document needs ImportNode.
        /// </summary>
        public static XmlElement CreateMLElement(XmlDocument document, string localName, string namespaceUri)
        {
            return document.CreateElement("ml", localName, namespaceUri);
        }

        /// <summary>An element of the new math.</summary>
        public static XmlElement CreateMcdxMLElement(this XmlDocument document, string localName)
        {
            // E.g. doc.CreateMcdxMLElement("apply") gives an ml:apply element in the math50
            // namespace.
            return CreateMLElement(document, localName, Math50Namespace);
        }

        /// <summary>
        /// Parses into a new XmlDocument and returns its root, which stays owned by that document;
        /// malformed text throws XmlException.
        /// </summary>
        public static XmlElement XmlElementFromString(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        /// <summary>The version of the running program, which the worksheets it writes carry.</summary>
        public static Version CurrentAppVersion
        {
            // Falls back to this library's assembly when there is no entry assembly, such as when
            // the process was started from unmanaged code.
            get { return (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(XmlWorksheetData).Assembly).GetName().Version; }
        }
    }

    /// <summary>Marks a span in which XmlSerializers are created; nothing to undo here.</summary>
    public sealed class XmlSerializerCreationWrapper : IDisposable
    {
        /// <summary>
        /// Empty, so a using block around serializer creation has no effect when it ends.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class XmlHelper
    {
        /// <summary>
        /// Parses the node's OuterXml text, so the result is a detached copy that shares nothing
        /// with the node.
        /// </summary>
        public static XElement XmlNodeToXElement(XmlNode node)
        {
            return XElement.Parse(node.OuterXml);
        }

        /// <summary>A deep copy of a WPF object, made by writing it as XAML and reading that back.</summary>
        public static object CreateXamlCopy(object obj)
        {
            // The copy is a new object graph built from the XAML text and carries only what
            // XamlWriter.Save writes out.
            return System.Windows.Markup.XamlReader.Parse(System.Windows.Markup.XamlWriter.Save(obj));
        }
    }

    /// <summary>An XmlWriter that appends what it is given to a document.</summary>
    public class XmlNodeWriter : XmlWriter
    {
        /// <summary>
        /// Writer from the document's navigator; the members below send their output through it.
        /// </summary>
        private readonly XmlWriter _inner;

        public XmlNodeWriter(XmlDocument document)
        {
            // The navigator starts at the document node, so written nodes become the document's
            // children; an XmlDocument holds only one root element.
            _inner = document.CreateNavigator().AppendChild();
        }

        /// <summary>
        /// Members whose bodies call _inner pass their arguments to the inner writer unchanged.
        /// </summary>
        public override WriteState WriteState { get { return _inner.WriteState; } }
        public override void Flush() { _inner.Flush(); }
        public override string LookupPrefix(string ns) { return _inner.LookupPrefix(ns); }
        public override void WriteBase64(byte[] buffer, int index, int count) { _inner.WriteBase64(buffer, index, count); }
        public override void WriteCData(string text) { _inner.WriteCData(text); }
        public override void WriteCharEntity(char ch) { _inner.WriteCharEntity(ch); }
        public override void WriteChars(char[] buffer, int index, int count) { _inner.WriteChars(buffer, index, count); }
        public override void WriteComment(string text) { _inner.WriteComment(text); }
        /// <summary>
        /// The DOCTYPE and start and end of document calls are dropped, because the target is an
        /// existing XmlDocument; this lets code that calls WriteStartDocument write into it.
        /// </summary>
        public override void WriteDocType(string name, string pubid, string sysid, string subset) { }
        public override void WriteEndAttribute() { _inner.WriteEndAttribute(); }
        public override void WriteEndDocument() { }
        public override void WriteEndElement() { _inner.WriteEndElement(); }
        public override void WriteEntityRef(string name) { _inner.WriteEntityRef(name); }
        public override void WriteFullEndElement() { _inner.WriteFullEndElement(); }
        public override void WriteProcessingInstruction(string name, string text) { _inner.WriteProcessingInstruction(name, text); }
        public override void WriteRaw(char[] buffer, int index, int count) { _inner.WriteRaw(buffer, index, count); }
        public override void WriteRaw(string data) { _inner.WriteRaw(data); }
        public override void WriteStartAttribute(string prefix, string localName, string ns) { _inner.WriteStartAttribute(prefix, localName, ns); }
        public override void WriteStartDocument() { }
        public override void WriteStartDocument(bool standalone) { }
        public override void WriteStartElement(string prefix, string localName, string ns) { _inner.WriteStartElement(prefix, localName, ns); }
        public override void WriteString(string text) { _inner.WriteString(text); }
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) { _inner.WriteSurrogateCharEntity(lowChar, highChar); }
        public override void WriteWhitespace(string ws) { _inner.WriteWhitespace(ws); }

        protected override void Dispose(bool disposing)
        {
            // Closing the inner writer finishes the append, so dispose this writer before reading
            // the document.
            if (disposing) _inner.Close();
            base.Dispose(disposing);
        }
    }
}
