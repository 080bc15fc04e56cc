// The new worksheet format's region classes (worksheet50 schema), in the form of the generated
// classes beside them, holding the members that the creators and the package writer use.
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using System.Xml.Serialization;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.PersistentData;

    /// <summary>
    /// Holds the XML namespace named by the XmlType and XmlRoot attributes of these classes, so
    /// every type refers to one constant instead of repeating the string.
    /// </summary>
    public static class Worksheet50
    {
        public const string Namespace = "http://schemas.selnozo.com/worksheet50";
    }

    /// <summary>
    /// Keeps the conversion-loss annotations of a region's content; the region writes them out.
    /// </summary>
    public interface IMC14AnnotationProvider
    {
        /// <summary>
        /// Settable so the extension methods below can create the list on first use; a null list
        /// means no annotations have been added yet. Implementers mark it XmlIgnore, so it reaches
        /// the XML only through regionBase.CollectAnnotations.
        /// </summary>
        List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    /// <summary>
    /// Annotations are kept as strings so they can be merged with the string array a region reads
    /// back from XML.
    /// </summary>
    public static class IMC14AnnotationProviderExtensions
    {
        /// <summary>
        /// The cast to IEnumerable is needed: without it the array would bind to this params
        /// overload again and recurse forever.
        /// </summary>
        public static void AddMC14ConversionLossAnnotations(this IMC14AnnotationProvider provider, params MC14ConversionAnnotationType[] annotations)
        {
            AddMC14ConversionLossAnnotations(provider, (IEnumerable<MC14ConversionAnnotationType>)annotations);
        }

        public static void AddMC14ConversionLossAnnotations(this IMC14AnnotationProvider provider, IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            if (provider.MC14ConversionLossAnnotationsLocal == null)
                provider.MC14ConversionLossAnnotationsLocal = new List<string>();
            // Repeats are dropped twice: Distinct removes them within this call, and Contains
            // removes ones already stored. For example, adding [A, A] and then [A, B] leaves [A,
            // B] in first-added order.
            foreach (string annotation in ConvertMC14ConversionLossAnnotationsToStringArray(annotations))
                if (!provider.MC14ConversionLossAnnotationsLocal.Contains(annotation))
                    provider.MC14ConversionLossAnnotationsLocal.Add(annotation);
        }

        /// <summary>
        /// Each value becomes its enum ToString, the member name for a defined value, and Distinct
        /// keeps the first occurrence of each.
        /// </summary>
        public static string[] ConvertMC14ConversionLossAnnotationsToStringArray(IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            return annotations.Select(a => a.ToString()).Distinct().ToArray();
        }
    }

    /// <summary>Base of the region kinds: the content object a region holds.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = Worksheet50.Namespace)]
    public abstract class regionBase : IRegionType
    {
        private double widthField;
        private double heightField;

        [XmlAttribute("region-id")]
        public string regionid { get; set; }

        [XmlAttribute]
        public double left { get; set; }

        [XmlAttribute]
        public double top { get; set; }

        [XmlAttribute]
        public double width { get { return widthField; } set { widthField = value; } }

        [XmlAttribute]
        public double height { get { return heightField; } set { heightField = value; } }

        [XmlArray("mc14-conversion-loss-annotations"), XmlArrayItem("annotation")]
        public string[] mc14conversionlossannotations { get; set; }

        /// <summary>
        /// On writing, Item's runtime type picks the element name: a textType becomes a text
        /// element, an AreaType an area element. On reading, the element name picks the type. An
        /// object of an unlisted type makes XmlSerializer fail.
        /// </summary>
        [XmlElement("math", typeof(mathType))]
        [XmlElement("text", typeof(textType))]
        [XmlElement("plot", typeof(plotType))]
        [XmlElement("picture", typeof(pictureType))]
        [XmlElement("area", typeof(AreaType))]
        [XmlElement("solveblock", typeof(solveBlockType))]
        [XmlElement("includeWorksheet", typeof(includeWorksheetType))]
        [XmlElement("pageBreak", typeof(worksheetRegionTypePageBreak))]
        [XmlElement("spectable", typeof(worksheetRegionTypeSpectable))]
        public object Item { get; set; }

        /// <summary>
        /// Setting Location writes both coordinates; for example, a Point (10, 20) sets left to 10
        /// and top to 20.
        /// </summary>
        [XmlIgnore]
        public Point Location
        {
            get { return new Point(left, top); }
            set { left = value.X; top = value.Y; }
        }

        /// <summary>The object that writes this region (an area or solve block holding it).</summary>
        [XmlIgnore]
        public object S11NProvider { get; set; }

        /// <summary>
        /// A region that never has this set keeps None, the enum's value 0.
        /// </summary>
        [XmlIgnore]
        public SolveBlockMemberType SolveBlockMemberType { get; set; }

        public void SetWidth(double value) { width = value; }

        public void SetHeight(double value) { height = value; }

        /// <summary>The region's own annotations followed by those its content collected.</summary>
        public string[] CollectAnnotations()
        {
            // Only content types that implement IMC14AnnotationProvider contribute. A page break
            // or a null Item contributes nothing.
            var provider = Item as IMC14AnnotationProvider;
            var local = provider == null ? null : provider.MC14ConversionLossAnnotationsLocal;
            // A null side is replaced by an empty sequence. Distinct keeps first occurrences, so
            // own annotations [A] and content annotations [B, A] give [A, B]. The result is a new
            // array, and neither source is changed.
            return (mc14conversionlossannotations ?? new string[0]).Concat(local ?? new List<string>()).Distinct().ToArray();
        }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class worksheetRegionType : regionBase
    {
        /// <summary>
        /// XmlSerializer writes this attribute only when convertedfromSpecified is true, pairing
        /// the two properties by name.
        /// </summary>
        [XmlAttribute("converted-from")]
        public applicationVersionType convertedfrom { get; set; }

        /// <summary>
        /// Defaults to false, so a region without it set carries no converted-from attribute, even
        /// though convertedfrom then holds worksheet20.
        /// </summary>
        [XmlIgnore]
        public bool convertedfromSpecified { get; set; }

        /// <summary>The top that the old worksheet gave the region, before any move.</summary>
        [XmlIgnore]
        public double MC15Top { get; set; }
    }

    /// <summary>
    /// Adds nothing to regionBase. It is a separate class so header and footer regions are written
    /// under their own XML type name.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class headerFooterRegionType : regionBase
    {
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class solveBlockRegionType : worksheetRegionType
    {
        /// <summary>The content kinds a solve block can hold.</summary>
        public static readonly System.Type[] SupportedTypes = { typeof(mathType), typeof(plotType), typeof(textType), typeof(pictureType) };

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances when reading.
        /// </summary>
        public solveBlockRegionType() { }

        /// <summary>
        /// Copies origin member by member so a region can be re-typed as a solve block region. The
        /// copy is shallow: Item, the annotation array and S11NProvider are shared with origin.
        /// convertedfrom, convertedfromSpecified and MC15Top are not copied and keep their
        /// defaults.
        /// </summary>
        public solveBlockRegionType(worksheetRegionType origin)
        {
            regionid = origin.regionid;
            Location = origin.Location;
            width = origin.width;
            height = origin.height;
            Item = origin.Item;
            mc14conversionlossannotations = origin.mc14conversionlossannotations;
            S11NProvider = origin.S11NProvider;
            SolveBlockMemberType = origin.SolveBlockMemberType;
        }
    }

    /// <summary>
    /// This enum has no XmlType and is used only through an XmlIgnore property, so its values never
    /// appear in the XML.
    /// </summary>
    public enum SolveBlockMemberType
    {
        None,
        solveBlockStarter,
        solveBlockEnder,
        Start,
        End,
    }

    /// <summary>
    /// XmlEnum sets the text for each member; for example, Item21 is written and read as 2.1.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public enum applicationVersionType
    {
        [XmlEnum("worksheet20")] worksheet20,
        [XmlEnum("2.1")] Item21,
    }

    /// <summary>
    /// Has no members, so it is written as an empty pageBreak element; only its presence as a
    /// region's Item matters.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class worksheetRegionTypePageBreak
    {
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class worksheetRegionTypeSpectable : IMC14AnnotationProvider
    {
        /// <summary>
        /// XmlElement on an array writes each math entry directly inside spectable, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("math")]
        public mathType[] math { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class AreaType : IMC14AnnotationProvider
    {
        /// <summary>
        /// Written even when false, because there is no IsCollapsedSpecified companion.
        /// </summary>
        [XmlAttribute("is-collapsed")]
        public bool IsCollapsed { get; set; }

        [XmlElement("region")]
        public worksheetRegionType[] regions { get; set; }

        /// <summary>
        /// Replaces a null array with an empty one and returns the array as an IList. Arrays have a
        /// fixed size, so Add or Remove through this list throws NotSupportedException; to change
        /// the count, assign a new regions array.
        /// </summary>
        [XmlIgnore]
        public IList<worksheetRegionType> Regions { get { return regions ?? (regions = new worksheetRegionType[0]); } }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class solveBlockType : IMC14AnnotationProvider
    {
        [XmlElement("region")]
        public worksheetRegionType[] regions { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class includeWorksheetType : IMC14AnnotationProvider
    {
        [XmlAttribute]
        public string href { get; set; }

        [XmlAttribute("item-idref")]
        public string itemidref { get; set; }

        /// <summary>
        /// Kept as a string, so the text is written exactly as set, with no date parsing.
        /// </summary>
        [XmlAttribute("last-saved-date")]
        public string lastsaveddate { get; set; }

        [XmlAttribute("used-cache")]
        public bool usedcache { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class mathType : IMC14AnnotationProvider
    {
        /// <summary>The math in the new form, as MathTransformer gives it.</summary>
        [XmlAnyElement]
        public XmlNode[] InnerXml { get; set; }

        [XmlAttribute("disable-calc")]
        public bool disablecalc { get; set; }

        /// <summary>
        /// Written only when resultRefSpecified is true; otherwise no result-ref attribute appears,
        /// not even 0.
        /// </summary>
        [XmlAttribute("result-ref")]
        public uint resultRef { get; set; }

        [XmlIgnore]
        public bool resultRefSpecified { get; set; }

        /// <summary>
        /// With no Xml attribute, these two are written as child elements named after the
        /// properties, and a null value is left out.
        /// </summary>
        public resultFormatType resultFormat { get; set; }

        public mathFormattingType formattingOverride { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class valueType
    {
        /// <summary>The math in the new form, as MathTransformer gives it.</summary>
        [XmlAnyElement]
        public XmlNode[] InnerXml { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class mathFormattingType
    {
        [XmlAttribute("font-family")]
        public string FontFamily { get; set; }

        [XmlAttribute("font-size")]
        public double FontSize { get; set; }

        /// <summary>
        /// Lets a FontSize of 0 stay unwritten: font-size appears only when this is true.
        /// </summary>
        [XmlIgnore]
        public bool FontSizeSpecified { get; set; }

        [XmlAttribute("foreground-color")]
        public string ForegroundColor { get; set; }

        [XmlAttribute("background-color")]
        public string BackgroundColor { get; set; }
    }

    /// <summary>
    /// Member names must match the element names on pictureType.Item, because XmlChoiceIdentifier
    /// pairs them by name.
    /// </summary>
    public enum ItemChoiceType
    {
        jpg,
        png,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class basePictureType
    {
        /// <summary>The image file the part is written from.</summary>
        [XmlAttribute("item-idref")]
        public string itemidref { get; set; }

        /// <summary>
        /// Not serialized; it links the picture to whatever writes its image.
        /// </summary>
        [XmlIgnore]
        public object S11NProvider { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class pictureTypeJpg : basePictureType
    {
        [XmlAttribute]
        public string quality { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class pictureType : IMC14AnnotationProvider
    {
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public pictureType() { }

        public pictureType(System.Uri pictureUri) { PictureUri = pictureUri; }

        /// <summary>The image file the package part is written from.</summary>
        [XmlIgnore]
        public System.Uri PictureUri { get; set; }

        /// <summary>
        /// A pictureTypeJpg is also a basePictureType, so ItemElementName decides which element is
        /// written, not the runtime type. ItemElementName defaults to jpg, the enum's value 0, so a
        /// png picture needs it set to png.
        /// </summary>
        [XmlElement("jpg", typeof(pictureTypeJpg))]
        [XmlElement("png", typeof(basePictureType))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; }
    }
}
