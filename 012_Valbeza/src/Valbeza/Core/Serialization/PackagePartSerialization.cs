// Writing an XML object into a package part, checked against its schema where it asks for that.
namespace Valbeza.Core.Serialization
{
    using System.IO;
    using System.IO.Packaging;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Valbeza.IO;

    public interface IPackageSerializable
    {
        void Write(Package package, bool useTempFile = false);
        void Read(Package package);
    }

    public interface IPackagePartSerializable
    {
        void Write(PackagePart part, bool useTempFile);
    }

    /// <summary>An object that validates itself against its schema when written or read.</summary>
    public interface IShouldValidate
    {
        bool ShouldValidateOnWrite { get; }
        bool ShouldValidateOnRead { get; }
    }

    public interface IXmlAndXElementSerializable : IShouldValidate
    {
        XmlSchema GetSchema();
        XElement ToXElement();
    }

    /// <summary>An IXmlSerializable written into an XElement.</summary>
    public class XmlToXElementSerializableAdapter : IXmlAndXElementSerializable
    {
        private readonly IXmlSerializable _serializable;

        public XmlToXElementSerializableAdapter(IXmlSerializable serializable)
        {
            _serializable = serializable;
        }

        /// <summary>
        /// False when the wrapped object does not implement IShouldValidate, so a plain
        /// IXmlSerializable is written without schema checks.
        /// </summary>
        public bool ShouldValidateOnWrite { get { var v = _serializable as IShouldValidate; return v != null && v.ShouldValidateOnWrite; } }
        /// <summary>
        /// Same rule as on write: without IShouldValidate on the wrapped object, nothing is
        /// validated on read.
        /// </summary>
        public bool ShouldValidateOnRead { get { var v = _serializable as IShouldValidate; return v != null && v.ShouldValidateOnRead; } }

        public XmlSchema GetSchema()
        {
            return _serializable.GetSchema();
        }

        public XElement ToXElement()
        {
            var document = new XDocument();
            // The writer is closed by the using block before Root is read, so the document holds
            // everything WriteXml wrote; if WriteXml writes no element, Root is null.
            using (XmlWriter writer = document.CreateWriter())
                _serializable.WriteXml(writer);
            return document.Root;
        }
    }

    /// <summary>
    /// Turns the object into an XElement, checks it against the object's own schema when the object
    /// asks for that, and saves the result as the whole content of a package part.
    /// </summary>
    public class SerializableXmlPackagePart : IPackagePartSerializable
    {
        private readonly IXmlAndXElementSerializable _serializable;

        public SerializableXmlPackagePart(IXmlAndXElementSerializable serializable)
        {
            _serializable = serializable;
        }

        /// <summary>Throws XmlSchemaValidationException when the content breaks its schema.</summary>
        public void Write(PackagePart part, bool useTempFile)
        {
            var document = new XDocument(new XDeclaration("1.0", "utf-8", null), _serializable.ToXElement());
            if (_serializable.ShouldValidateOnWrite)
            {
                // A new schema set holds only this object's schema; Validate with a null handler
                // throws on the first error instead of collecting them, so nothing is saved when
                // the content breaks the schema.
                var schemas = new XmlSchemaSet();
                schemas.Add(_serializable.GetSchema());
                document.Validate(schemas, null);
            }
            // With useTempFile, the save goes through SerializationHelperUtils, which receives
            // document.Save(string) as the way to write a file, plus the part and its name;
            // otherwise the document is saved straight into the part stream, where FileMode.Create
            // replaces the earlier content.
            if (useTempFile)
                SerializationHelperUtils.SaveToPartUsingTemporaryFile(document.Save, part, part.Uri.OriginalString);
            else
                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
                    document.Save(stream);
        }
    }
}
