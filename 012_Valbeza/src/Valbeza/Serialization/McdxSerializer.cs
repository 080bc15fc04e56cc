// Writes a section of the worksheet (the worksheet, its header or its footer) into its package
// part: the section's root, its regions each with its content, and the pictures they show.
namespace Valbeza.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Markup;
    using System.Xml;
    using System.Xml.Serialization;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.IO;
    using Valbeza.PersistentData;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Xml;

    /// <summary>Which regions a section has, and what follows them.</summary>
    public interface ISerializationStrategy
    {
        IList<IRegionType> GetRegions(IS11NProvider s11NProvider);
        void SerializeRegionsEpilog(XmlDocument xmlDocument);
    }

    /// <summary>The root of a section, with the attributes it carries.</summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class regionCollectionType
    {
        /// <summary>
        /// Written as the converted-from attribute of the section root only when
        /// convertedfromSpecified is true; that Specified property follows XmlSerializer's naming
        /// convention, and XmlIgnore keeps it out of the XML itself.
        /// </summary>
        [XmlAttribute("converted-from")]
        public applicationVersionType convertedfrom { get; set; }

        [XmlIgnore]
        public bool convertedfromSpecified { get; set; }
    }

    public interface IRegionCollectionSerializer
    {
        regionCollectionType RegionCollection { get; }
        string ElementName { get; }
    }

    public abstract class RegionCollectionSerializer : IRegionCollectionSerializer
    {
        /// <summary>
        /// One instance per collection serializer, so a caller can set converted-from on it before
        /// Serialize writes it as the section's root element.
        /// </summary>
        private readonly regionCollectionType _regionCollection = new regionCollectionType();

        /// <summary>
        /// The name becomes the root element name. Worksheet, header and footer share
        /// regionCollectionType and differ only here, which also gives each of them its own cached
        /// XmlSerializer.
        /// </summary>
        protected RegionCollectionSerializer(string elementName)
        {
            ElementName = elementName;
        }

        public regionCollectionType RegionCollection { get { return _regionCollection; } }
        public string ElementName { get; private set; }
    }

    public class worksheetRegionCollectionSerializer : RegionCollectionSerializer
    {
        public worksheetRegionCollectionSerializer() : base("worksheet") { }
    }

    public class headerRegionCollectionSerializer : RegionCollectionSerializer
    {
        public headerRegionCollectionSerializer() : base("header") { }
    }

    public class footerRegionCollectionSerializer : RegionCollectionSerializer
    {
        public footerRegionCollectionSerializer() : base("footer") { }
    }

    public class McdxSerializer
    {
        /// <summary>
        /// The relationship type that AddPicturePart puts on each link from the section part to a
        /// picture part.
        /// </summary>
        public const string ImageRelationship = PackageOperationsProvider.RelationshipBase + "image";

        /// <summary>
        /// Serializers keyed by type full name and root name. The framework does not reuse
        /// serializers built with overrides or a root attribute, so building a new one on every
        /// write would generate and load new serialization code each time.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();
        /// <summary>
        /// Maps the empty prefix to the worksheet namespace, so serialized elements take it as
        /// their default namespace instead of a generated prefix.
        /// </summary>
        private static readonly XmlSerializerNamespaces Namespaces = new XmlSerializerNamespaces(new[] { new XmlQualifiedName("", Worksheet50.Namespace) });

        /// <summary>The element name of each content kind, as regionBase.Item declares them.</summary>
        private static readonly Dictionary<Type, string> ItemNames = typeof(regionBase).GetProperty("Item")
            .GetCustomAttributes<XmlElementAttribute>().ToDictionary(a => a.Type, a => a.ElementName);

        /// <summary>
        /// Picture parts are created in this part's package and related from this part, while
        /// Serialize writes the section into the part it is passed.
        /// </summary>
        private readonly PackagePart _part;
        private readonly ISerializationStrategy _strategy;
        private readonly IRegionCollectionSerializer _collectionSerializer;
        private readonly IS11NProvider _s11NProvider;
        private readonly bool _indent;

        public McdxSerializer(PackagePart part, ISerializationStrategy strategy, ISerializationHelper helper,
            IRegionCollectionSerializer collectionSerializer, IS11NProvider s11NProvider, bool indent)
        {
            _part = part;
            _strategy = strategy;
            _collectionSerializer = collectionSerializer;
            _s11NProvider = s11NProvider;
            _indent = indent;
        }

        /// <summary>
        /// Builds the whole section as an XmlDocument in memory and then saves it: the declaration,
        /// the root from RegionCollection, a regions element with each region from the strategy in
        /// order, and then whatever the epilog adds. Picture parts are created while the regions
        /// are written, before the section part itself is saved.
        /// </summary>
        public void Serialize(PackagePart part, bool useTempFile)
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = (XmlElement)document.AppendChild(ToElement(document, _collectionSerializer.RegionCollection,
                GetSerializer(typeof(regionCollectionType), _collectionSerializer.ElementName, false)));
            XmlElement regions = (XmlElement)root.AppendChild(document.CreateElement("regions", Worksheet50.Namespace));
            // A strategy that returns null gives an empty regions element.
            foreach (IRegionType region in _strategy.GetRegions(_s11NProvider) ?? new List<IRegionType>())
                regions.AppendChild(WriteRegion(document, region));
            // The epilog runs after every region is in place and gets the whole document.
            _strategy.SerializeRegionsEpilog(document);

            // Used only on the temporary-file path; both paths save with the same indent setting.
            Action<string> save = fileName =>
            {
                using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = _indent }))
                    document.Save(writer);
            };
            if (useTempFile)
                SerializationHelperUtils.SaveToPartUsingTemporaryFile(save, part, part.Uri.OriginalString);
            else
                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = _indent }))
                    document.Save(writer);
        }

        /// <summary>The region's attributes and annotations, then its content.</summary>
        private XmlElement WriteRegion(XmlDocument document, IRegionType region)
        {
            // The cast requires the region to derive from regionBase. An empty annotation array is
            // stored as null, so a region without annotations carries null rather than an empty
            // array.
            var annotations = ((regionBase)region).CollectAnnotations();
            region.mc14conversionlossannotations = annotations.Length == 0 ? null : annotations;
            // The region's serializer ignores Item, so the content is appended afterwards as a
            // separate child that WriteItem builds.
            XmlElement element = ToElement(document, region, GetSerializer(region.GetType(), "region", true));
            if (region.Item != null)
                element.AppendChild(WriteItem(document, region.Item));
            return element;
        }

        private XmlElement WriteItem(XmlDocument document, object item)
        {
            // The element name comes from the XmlElement attributes on regionBase.Item; a content
            // type that is not listed there throws KeyNotFoundException.
            string name = ItemNames[item.GetType()];
            // Text is told by its name: its type holds WPF's document, loaded only where text is written.
            if (name == "text")
                return WriteText(document, item, name);
            // The picture part is created before the picture is serialized, because AddPicturePart
            // sets itemidref, which the serialized element has to carry.
            var picture = item as pictureType;
            if (picture != null)
                AddPicturePart(picture);
            return ToElement(document, item, GetSerializer(item.GetType(), name, false));
        }

        /// <summary>The text's attributes, its content as XAML and the regions embedded in it.</summary>
        private XmlElement WriteText(XmlDocument document, object item, string name)
        {
            // textType's serializer builds the element itself. The WPF document, turned into XAML
            // by XamlWriter and then parsed to an element, is appended after it, followed by each
            // embedded region through WriteRegion, so pictures inside text also get their own
            // parts.
            var text = (textType)item;
            XmlElement element = ToElement(document, text, GetSerializer(typeof(textType), name, false));
            if (text.Document != null)
                element.AppendChild(document.ImportNode(XmlWorksheetData.XmlElementFromString(XamlWriter.Save(text.Document)), true));
            if (text.Regions != null)
                foreach (IRegionType region in text.Regions)
                    element.AppendChild(WriteRegion(document, region));
            return element;
        }

        /// <summary>Copies the picture's file into a part of its own, which the picture refers to.</summary>
        private void AddPicturePart(pictureType picture)
        {
            // Any choice other than jpg is stored as PNG, both in the part name and in the content
            // type.
            bool jpg = picture.ItemElementName == ItemChoiceType.jpg;
            // A GUID in N format (32 hex digits, no hyphens) gives each picture a distinct part
            // name under /mathcad/media, even when the same picture appears twice.
            Uri partUri = PackUriHelper.CreatePartUri(new Uri("/mathcad/media/" + Guid.NewGuid().ToString("N") + (jpg ? ".jpg" : ".png"), UriKind.Relative));
            PackagePart picturePart = _part.Package.CreatePart(partUri, jpg ? "image/jpeg" : "image/png", CompressionOption.NotCompressed);
            // The picture is read from its local file path, and File.OpenRead throws if that file
            // is gone. The bytes are copied unchanged, and the part is stored uncompressed.
            using (Stream source = File.OpenRead(picture.PictureUri.LocalPath))
            using (Stream target = picturePart.GetStream(FileMode.Create, FileAccess.Write))
                source.CopyTo(target);
            // The relationship runs from the section part with a relative target, and its
            // generated id is what the picture element points to.
            PackageRelationship relationship = _part.CreateRelationship(PackUriHelper.GetRelativeUri(_part.Uri, partUri), TargetMode.Internal, ImageRelationship);
            ((basePictureType)picture.Item).itemidref = relationship.Id;
        }

        private static XmlElement ToElement(XmlDocument document, object value, XmlSerializer serializer)
        {
            // Serializes into a scratch document and then imports the element, because a node
            // created by one XmlDocument cannot be appended to another.
            var scratch = new XmlDocument();
            using (var writer = new XmlNodeWriter(scratch))
                serializer.Serialize(writer, value, Namespaces);
            return (XmlElement)document.ImportNode(scratch.DocumentElement, true);
        }

        /// <summary>
        /// A serializer of type under the root name. A region's serializer leaves its content out,
        /// so that each content kind is written by a serializer of its own.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type, string rootName, bool isRegion)
        {
            // The key leaves isRegion out, so one type and root name pair must always be requested
            // with the same isRegion; here the root name region is used only for regions, with
            // true.
            string key = type.FullName + "/" + rootName;
            // The lock serializes access to the shared static dictionary when several threads
            // write sections at the same time.
            lock (Serializers)
            {
                XmlSerializer serializer;
                if (!Serializers.TryGetValue(key, out serializer))
                {
                    var overrides = new XmlAttributeOverrides();
                    if (isRegion)
                    {
                        // Item is ignored on regionBase and is also registered as ignored for the
                        // concrete region type, so content under either declaration stays out of
                        // the region element.
                        overrides.Add(typeof(regionBase), "Item", new XmlAttributes { XmlIgnore = true });
                        if (type != typeof(regionBase))
                            overrides.Add(type, "Item", new XmlAttributes { XmlIgnore = true });
                    }
                    // The last argument makes the worksheet namespace the default for everything
                    // this serializer writes.
                    serializer = new XmlSerializer(type, overrides, null, new XmlRootAttribute(rootName) { Namespace = Worksheet50.Namespace }, Worksheet50.Namespace);
                    Serializers.Add(key, serializer);
                }
                return serializer;
            }
        }
    }
}
