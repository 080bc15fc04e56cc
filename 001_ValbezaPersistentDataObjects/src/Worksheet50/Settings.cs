// The new worksheet format's settings and result-format classes (worksheet50 schema), in the
// form of the generated classes beside them, holding the members that the creators use.
namespace Valbeza.PersistentDataObjects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Declares no members, so it can serve only as a marker type.
    /// </summary>
    public interface IMathcad14TableFormat
    {
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatType
    {
        /// <summary>
        /// Holds one number format at a time; Item's runtime type picks the general, decimal,
        /// engineering or scientific element.
        /// </summary>
        [XmlElement("general", typeof(resultFormatTypeGeneral))]
        [XmlElement("decimal", typeof(resultFormatDecimalType))]
        [XmlElement("engineering", typeof(resultFormatEngineeringType))]
        [XmlElement("scientific", typeof(resultFormatScientificType))]
        public object Item { get; set; }

        /// <summary>
        /// matrix, table and unit are child elements named after their properties, and each is left
        /// out when null.
        /// </summary>
        public matrixFormatType matrix { get; set; }

        public resultFormatTypeTable table { get; set; }

        public resultFormatTypeUnit unit { get; set; }

        /// <summary>
        /// As a plain bool attribute with no Specified companion, numeric-only is always written,
        /// even when false.
        /// </summary>
        [XmlAttribute("numeric-only")]
        public bool numericonly { get; set; }
    }

    /// <summary>
    /// Base of the four number formats; its attributes appear on whichever format element is
    /// written.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatNumberType
    {
        /// <summary>
        /// Kept as a string, so whatever text is set is written unchanged, and no range is checked
        /// here.
        /// </summary>
        [XmlAttribute]
        public string precision { get; set; }

        [XmlAttribute("show-trailing-zeros")]
        public bool showtrailingzeros { get; set; }

        /// <summary>
        /// Defaults to i, the enum's value 0, so a format whose value is never set writes
        /// imaginary-value="i".
        /// </summary>
        [XmlAttribute("imaginary-value")]
        public resultFormatGeneralTypeImaginaryvalue imaginaryvalue { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatTypeGeneral : resultFormatNumberType
    {
        /// <summary>
        /// A string like precision, so it is written exactly as set.
        /// </summary>
        [XmlAttribute("exponential-threshold")]
        public string exponentialthreshold { get; set; }

        [XmlAttribute("use-engineering-format")]
        public bool useengineeringformat { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatDecimalType : resultFormatNumberType
    {
    }

    /// <summary>
    /// Engineering and scientific have the same member but must be distinct types, because
    /// resultFormatType.Item can tell its elements apart only by runtime type.
    /// </summary>
    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatEngineeringType : resultFormatNumberType
    {
        [XmlAttribute("use-e-notation")]
        public bool useenotation { get; set; }
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class resultFormatScientificType : resultFormatNumberType
    {
        [XmlAttribute("use-e-notation")]
        public bool useenotation { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum resultFormatGeneralTypeImaginaryvalue
    {
        i,
        j,
    }

    [XmlType(Namespace = Worksheet50.Namespace)]
    public class matrixFormatType
    {
        [XmlAttribute("expand-nested-arrays")]
        public bool expandnestedarrays { get; set; }
    }

    /// <summary>
    /// Has no members; a non-null instance is written as an empty table element.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class resultFormatTypeTable
    {
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class resultFormatTypeUnit
    {
        /// <summary>
        /// All three flags are always written, each false unless set.
        /// </summary>
        [XmlAttribute("format-units")]
        public bool formatunits { get; set; }

        [XmlAttribute("simplify-units")]
        public bool simplifyunits { get; set; }

        [XmlAttribute("fractional-unit-exponent")]
        public bool fractionalunitexponent { get; set; }
    }

    /// <summary>
    /// XmlRoot lets a presentation be serialized as a whole document with its own root element.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    [XmlRoot(Namespace = Worksheet50.Namespace, IsNullable = false)]
    public class presentation
    {
        private static XmlSerializer _xmlSerializer;

        /// <summary>
        /// Builds the serializer on the first call and returns the cached one afterwards. The check
        /// is not locked, so concurrent first calls may each build one, and the later store is the
        /// one kept.
        /// </summary>
        public static XmlSerializer XmlSerializer
        {
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(presentation))); }
        }

        public presentationMathRendering mathRendering { get; set; }

        public presentationTextRendering textRendering { get; set; }

        public presentationPageModel pageModel { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class presentationMathRendering
    {
        public mathFormattingType formatting { get; set; }

        /// <summary>
        /// Reuses the region-level types, so these document defaults have the same shape as a
        /// mathType's formattingOverride and resultFormat.
        /// </summary>
        public resultFormatType results { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class presentationTextRendering
    {
        public presentationTextRendering() { }

        public presentationTextRendering(presentationTextRenderingTextStyle normalStyle)
        {
            // A null normalStyle leaves textStyle null, so no textStyle element is written;
            // otherwise the array holds one style.
            if (normalStyle != null)
                textStyle = new[] { normalStyle };
        }

        [XmlElement("textStyle")]
        public presentationTextRenderingTextStyle[] textStyle { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class presentationTextRenderingTextStyle
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute("font-family")]
        public string fontfamily { get; set; }

        /// <summary>
        /// Written even when 0, because there is no Specified companion.
        /// </summary>
        [XmlAttribute("font-size")]
        public float fontsize { get; set; }

        /// <summary>
        /// Defaults to Normal, so a style with no weight set writes font-weight="normal".
        /// </summary>
        [XmlAttribute("font-weight")]
        public presentationMathRenderingMathStyleFontweight fontweight { get; set; }

        [XmlAttribute("font-style")]
        public presentationMathRenderingMathStyleFontstyle fontstyle { get; set; }

        [XmlAttribute]
        public string underline { get; set; }

        [XmlAttribute]
        public string foreground { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationMathRenderingMathStyleFontweight
    {
        [XmlEnum("normal")] Normal,
        [XmlEnum("bold")] Bold,
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationMathRenderingMathStyleFontstyle
    {
        [XmlEnum("normal")] Normal,
        [XmlEnum("italic")] Italic,
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public class presentationPageModel
    {
        /// <summary>
        /// No XmlEnum here, so members are written by name; for example, A4 is written as A4.
        /// </summary>
        [XmlAttribute("paper-code")]
        public presentationPageModelPapercode papercode { get; set; }

        [XmlAttribute]
        public presentationPageModelOrientation orientation { get; set; }

        [XmlAttribute("margin-type")]
        public presentationPageModelMargintype margintype { get; set; }

        [XmlAttribute("grid-size")]
        public presentationPageModelGridsize gridsize { get; set; }

        [XmlAttribute("show-grid")]
        public bool showgrid { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationPageModelPapercode { Letter, Legal, Tabloid, A3, A4, A5 }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationPageModelOrientation { Portrait, Landscape }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationPageModelMargintype { Type1, Type2, Type3 }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    public enum presentationPageModelGridsize
    {
        /// <summary>
        /// This is the only member, so every pageModel writes grid-size="1/16 inches".
        /// </summary>
        [XmlEnum("1/16 inches")] Item1Div16Inches,
    }

    [XmlType(AnonymousType = true, Namespace = Worksheet50.Namespace)]
    [XmlRoot(Namespace = Worksheet50.Namespace, IsNullable = false)]
    public class calculation
    {
        private static XmlSerializer _xmlSerializer;

        public static XmlSerializer XmlSerializer
        {
            // Same lazy cache as presentation.XmlSerializer, built for calculation.
            get { return _xmlSerializer ?? (_xmlSerializer = new XmlSerializer(typeof(calculation))); }
        }

        /// <summary>The old worksheet's calculation settings, carried as they were read.</summary>
        [XmlElement(Namespace = "http://schemas.selnozo.com/worksheet30")]
        public MC14calculationBuiltInVariables builtInVariables { get; set; }

        /// <summary>
        /// These elements take the namespace given on their own XmlElement attributes, while
        /// calculation's root element stays in Worksheet50.Namespace.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.selnozo.com/worksheet30")]
        public MC14calculationCalculationBehavior calculationBehavior { get; set; }

        [XmlElement(Namespace = "http://schemas.selnozo.com/worksheet30")]
        public MC14calculationUnits units { get; set; }
    }
}
