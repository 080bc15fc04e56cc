/*
 * Writes three settings-style package parts: application properties, calculation settings and
 * presentation settings. Each factory on PackageSerializable wraps an IXmlSerializable in
 * XmlToXElementSerializableAdapter and then in SerializableXmlPackagePart, and binds it to a fixed
 * part URI and content type. Write asks the provider to add that part and then fills it. The
 * calculation and presentation serializables share SettingsXmlSerializable, which writes its
 * settings object with a type-specific XmlSerializer inside a full XML document and names the
 * schema for validation. Reading through PackageSerializable is not supported.
 */
#region

using System;
using System.Xml.Serialization;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core.Serialization;
using Valbeza.IO;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using xmlNS = Valbeza.Xml.SchemasManager;

#endregion

namespace Valbeza.Controls.Serialization
{
    /// <summary>
    ///   class implements IPackageSerializable interface for simple serialization like serializing of:
    ///     application properties (docProps/app.xml)
    ///     presentation settings   (mathcad/settings/presentation.xml)
    ///     calculation settings    (mathcad/settings/calculation.xml)
    /// </summary>
    internal class PackageSerializable : IPackageSerializable
    {
        #region Constants
        //Package part' URIs (used to MCDX file storage) 

        private const string ApplicationPropertiesUri = "/docProps/app.xml";
        /// <summary>
        /// The application properties part uses this application content type, while both settings
        /// parts below use openxmlformats types.
        /// </summary>
        private const string ApplicationPropertiesType = "application/mathcad.extended-properties+xml";

        //type and uri of presentation settings
        private const string PresentationUri = "/mathcad/settings/presentation.xml";
        private const string PresentationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.presentation+xml";

        //type and uri of calculation settings
        private const string CalculationUri = "/mathcad/settings/calculation.xml";
        private const string CalculationType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.settings.calculation+xml";
        #endregion

        #region Fields
        //Part' type (used to MCDX file storage) 
        private readonly string _uri, _type;
        /// <summary>
        /// Wraps the XML serializable given to the constructor; Write hands it the part that the
        /// provider creates.
        /// </summary>
        private readonly IPackagePartSerializable _packagePartSerializable;
        //passed by providers (where we can get/set parts in package)
        private readonly IPackageOperationsProvider _provider;
        #endregion

        #region Construnctor
        /// <summary>
        /// Private, so instances come only from the factory methods below, which fix each part's
        /// URI and content type.
        /// </summary>
        private PackageSerializable(string uri, string type, IXmlAndXElementSerializable xmlSerializable, IPackageOperationsProvider packageOperationsProvider)
        {
            _type = type;
            _uri = uri;
            _packagePartSerializable = new SerializableXmlPackagePart(xmlSerializable);
            _provider = packageOperationsProvider;
        }
        #endregion

        #region IPackageSerializable interface implementation
        public void Write(System.IO.Packaging.Package package, bool useTempFile = false)
        {
            // Every call adds a part through the provider at the stored URI and type; useTempFile
            // is passed through unchanged.
            _packagePartSerializable.Write(_provider.AddPartToPackage(package, _uri,_type),useTempFile);
        }

        public void Read(System.IO.Packaging.Package package)
        {
            // This class only writes these parts; any read request throws.
            throw new NotSupportedException();
        }
        #endregion

        #region Factory methods
        /// <summary>
        /// Application properties are built from the serialization helper, which SavePackage
        /// initializes with the converter product name before calling this.
        /// </summary>
        internal static IPackageSerializable GetApplicationPropertiesSerializer(IPackageOperationsProvider provider, ISerializationHelper helper)
        {
            var serializable = new XmlToXElementSerializableAdapter(new ApplicationPropertiesXmlSerializable(helper));
            return new PackageSerializable(ApplicationPropertiesUri, ApplicationPropertiesType, serializable, provider);
        }

        public static PackageSerializable GetCalculationSettingsSerializable(IPackageOperationsProvider provider, calculation settings)
        {
            var serializable = new XmlToXElementSerializableAdapter(new CalculationSettingsXmlSerializable(settings));
            return new PackageSerializable(CalculationUri, CalculationType, serializable, provider);
        }

        public static PackageSerializable GetPresentationSettingsSerializable(IPackageOperationsProvider provider, presentation settings)
        {
            var serializable = new XmlToXElementSerializableAdapter(new PresentationSettingsXmlSerializable(settings));
            return new PackageSerializable(PresentationUri, PresentationType, serializable, provider); 
        }
        #endregion
    }

    #region classes for application settings serialization
    /// <summary>
    ///   Base class for Calculation settings/Presentation settings serializable classes
    /// </summary>
    internal class SettingsXmlSerializable : IXmlSerializable, IShouldValidate
    {
        #region Fields
        /// <summary>
        /// Protected so that each subclass constructor can set it after the base constructor runs;
        /// ReadXml replaces it with the deserialized object.
        /// </summary>
        protected object _settings;
        private readonly string _schemaName;
        /// <summary>
        /// Supplied by the subclass from the settings type's static XmlSerializer, so each instance
        /// serializes one settings type.
        /// </summary>
        private readonly XmlSerializer _xmlSerializer;
        #endregion

        #region Constructor
        public SettingsXmlSerializable(XmlSerializer xmlSerializer, string schemaName)
        {
            _xmlSerializer = xmlSerializer;
            _schemaName = schemaName;
        }
        #endregion

        #region IXmlSerializable interface implementation
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Looks up the registered schema whose name equals the one the subclass passed to the
            // base constructor.
            return Xml.SchemasManager.GetSchemaData(data => data.SchemaName == _schemaName).Schema;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            _settings = _xmlSerializer.Deserialize(reader);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The serializer output is wrapped in explicit start and end document calls, so the
            // part holds a complete XML document.
            writer.WriteStartDocument();

            _xmlSerializer.Serialize(writer, _settings);

            writer.WriteEndDocument();
        }
        #endregion    

        #region IShouldValidate interface implementation

        /// <summary>
        /// Both flags are constant true, so settings parts always report that validation is wanted
        /// on write and on read.
        /// </summary>
        public bool ShouldValidateOnWrite { get { return true; } }

        public bool ShouldValidateOnRead{ get { return true; } }

        #endregion
    }

    /// <summary>
    ///     Calculation Settings
    /// </summary>
    internal class CalculationSettingsXmlSerializable : SettingsXmlSerializable
    {
        /// <summary>
        /// Binds the calculation serializer and schema name; the settings object passed in is what
        /// WriteXml later serializes.
        /// </summary>
        public CalculationSettingsXmlSerializable(calculation settings) :
            base(calculation.XmlSerializer, xmlNS.Calculation10)
        {
            _settings = settings;
        }
    }

    /// <summary>
    ///     Presentation Settings
    /// </summary>
    internal class PresentationSettingsXmlSerializable : SettingsXmlSerializable
    {
        /// <summary>
        /// Binds the presentation serializer and schema name; the settings object passed in is what
        /// WriteXml later serializes.
        /// </summary>
        public PresentationSettingsXmlSerializable(presentation settings) :
            base(presentation.XmlSerializer, xmlNS.Presentation10)
        {
            _settings = settings;
        }
    }
    #endregion
}
