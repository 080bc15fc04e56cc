/*
 * Holds the XML-serializable classes for part of a worksheet's presentation and result-format
 * settings: dimension display names, symbolic rendering options, page layout with margins and
 * header/footer panes, colour model, languages, and three number-format variants. Each class
 * stores its values in private fields behind plain get/set properties, and attributes decide
 * whether a property becomes an XML attribute, a child element or text content. Constructor values
 * match the DefaultValue attributes, so a value left at its default is not written and comes back
 * unchanged when the attribute is missing on read. Only the page and colour model classes expose a
 * cached serializer with their own root element name. The three result-format classes also
 * implement a number-format interface, some of whose members convert their string attributes to
 * typed values.
 */
namespace Valbeza.PersistentDataObjects {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Each of the seven dimension properties is a string label written as an XML attribute; the
    /// class is marked as an anonymous schema type, so it appears only nested inside another
    /// element and never as a root.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationMathRenderingDimensionNames {
        
        private string massField;
        
        private string lengthField;
        
        private string timeField;
        
        private string currentField;
        
        private string thermodynamictemperatureField;
        
        private string luminousintensityField;
        
        private string amountofsubstanceField;

        /// <summary>
        /// Controls the display flag written as the "display" attribute; false unless the document
        /// says otherwise.
        /// </summary>
        private bool displayField;
        /// <summary>
        /// Sets each field to the same value named in its property's DefaultValue attribute.
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue and, on read,
        /// leaves a missing attribute at whatever the constructor set, so these two must stay equal
        /// or a default value would not survive a write and read.
        /// </summary>
        public MC14presentationMathRenderingDimensionNames() {
            this.massField = "mass";
            this.lengthField = "length";
            this.timeField = "time";
            this.currentField = "current";
            this.thermodynamictemperatureField = "temperature";
            this.luminousintensityField = "luminosity";
            this.amountofsubstanceField = "substance";
            this.displayField = false;
        }
        
        /// <summary>
        /// The attribute name is the property name, "mass"; a value of "mass" is not written
        /// because it equals the DefaultValue.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("mass")]
        public string mass {
            get {
                return this.massField;
            }
            set {
                this.massField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("length")]
        public string length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("time")]
        public string time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("current")]
        public string current {
            get {
                return this.currentField;
            }
            set {
                this.currentField = value;
            }
        }
        
        /// <summary>
        /// The XML attribute is "thermodynamic-temperature", not the property name, while the
        /// default label is the shorter "temperature"; renaming the property does not change the
        /// XML, but changing the attribute string does.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("thermodynamic-temperature")]
        [System.ComponentModel.DefaultValueAttribute("temperature")]
        public string thermodynamictemperature {
            get {
                return this.thermodynamictemperatureField;
            }
            set {
                this.thermodynamictemperatureField = value;
            }
        }
        
        /// <summary>
        /// Written as "luminous-intensity"; the value "luminosity" is treated as the default and
        /// left out of the output.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("luminous-intensity")]
        [System.ComponentModel.DefaultValueAttribute("luminosity")]
        public string luminousintensity {
            get {
                return this.luminousintensityField;
            }
            set {
                this.luminousintensityField = value;
            }
        }
        
        /// <summary>
        /// Written as "amount-of-substance"; the value "substance" is the default and is not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("amount-of-substance")]
        [System.ComponentModel.DefaultValueAttribute("substance")]
        public string amountofsubstance {
            get {
                return this.amountofsubstanceField;
            }
            set {
                this.amountofsubstanceField = value;
            }
        }
        
        /// <summary>
        /// Because the default is false, only display="true" ever reaches the XML; a document
        /// without the attribute reads back as false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool display {
            get {
                return this.displayField;
            }
            set {
                this.displayField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds three rendering options for symbolic results as hyphenated XML attributes; like the
    /// dimension names, this is an anonymous type used only inside another element.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationMathRenderingSymbolics {
        
        private MC14presentationMathRenderingSymbolicsDerivationstepsstyle derivationstepsstyleField;
        
        private bool showcommentsField;

        private bool evaluateinplaceField;
        /// <summary>
        /// The enum default verticalinsert and the two false flags mirror the DefaultValue
        /// attributes below, so a freshly built instance serializes with none of its three
        /// attributes present.
        /// </summary>
        public MC14presentationMathRenderingSymbolics() {
            this.derivationstepsstyleField = MC14presentationMathRenderingSymbolicsDerivationstepsstyle.verticalinsert;
            this.showcommentsField = false;
            this.evaluateinplaceField = false;
        }
        
        /// <summary>
        /// Serialized as "derivation-steps-style" using the enum member name; verticalinsert is
        /// omitted on write and assumed on read when the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("derivation-steps-style")]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationMathRenderingSymbolicsDerivationstepsstyle.verticalinsert)]
        public MC14presentationMathRenderingSymbolicsDerivationstepsstyle derivationstepsstyle {
            get {
                return this.derivationstepsstyleField;
            }
            set {
                this.derivationstepsstyleField = value;
            }
        }
        
        /// <summary>
        /// Written as "show-comments" only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("show-comments")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showcomments {
            get {
                return this.showcommentsField;
            }
            set {
                this.showcommentsField = value;
            }
        }
        
        /// <summary>
        /// Written as "evaluate-in-place" only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("evaluate-in-place")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool evaluateinplace {
            get {
                return this.evaluateinplaceField;
            }
            set {
                this.evaluateinplaceField = value;
            }
        }
    }
    
    /// <summary>
    /// Describes page layout: the margins and four header/footer blocks become child elements in a
    /// fixed order, and the frame flags, start page, page size, paper code, orientation and
    /// single-page-width flag become attributes. The static XmlSerializer property lets this class
    /// be read or written on its own under a "pageModel" root element.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationPageModel {

        /// <summary>
        /// Null unless set or read from a margins element; a null reference is not written, so a
        /// page model without margins serializes with no margins child.
        /// </summary>
        private MC14presentationPageModelMargins marginsField;
        
        /// <summary>
        /// Header used on pages in general, with pageOneHeader below as a separate block for the
        /// first page; each is null until assigned or read.
        /// </summary>
        private headerFooterType headerField;
        
        private headerFooterType footerField;
        
        /// <summary>
        /// First-page header and footer are independent objects, so changing the general header
        /// does not change them.
        /// </summary>
        private headerFooterType pageOneHeaderField;
        
        private headerFooterType pageOneFooterField;
        
        private bool showpageframeField;
        
        private bool showheaderframeField;
        
        private bool showfooterframeField;
        
        /// <summary>
        /// Kept as a string with the XML schema type positiveInteger rather than as a number, so it
        /// is passed through as text; the default "1" is not written.
        /// </summary>
        private string headerfooterstartpageField;
        
        /// <summary>
        /// Width and height default to 0, and a value of exactly 0 is left out of the XML by the
        /// DefaultValue rule.
        /// </summary>
        private float pagewidthField;
        
        private float pageheightField;
        
        /// <summary>
        /// Also kept as a string, typed integer in the schema, with "1" as the default that is not
        /// written.
        /// </summary>
        private string papercodeField;
        
        private MC14presentationPageModelOrientation orientationField;

        private bool printsinglepagewidthField;

        /// <summary>
        /// Shared by all instances and built on the first read of the XmlSerializer property; stays
        /// null until then.
        /// </summary>
        private static System.Xml.Serialization.XmlSerializer _xmlSerializer;
        /// <summary>
        /// Cached type handle passed to the XmlSerializer constructor so the serializer describes
        /// exactly this class.
        /// </summary>
        private static readonly System.Type _typeOfThis = typeof(MC14presentationPageModel);
        
        /// <summary>
        /// Each assignment repeats the matching DefaultValue so an untouched page model writes none
        /// of these attributes; margins and the header/footer references are left null.
        /// </summary>
        public MC14presentationPageModel() {
            this.showpageframeField = false;
            this.showheaderframeField = false;
            this.showfooterframeField = false;
            this.headerfooterstartpageField = "1";
            this.pagewidthField = 0F;
            this.pageheightField = 0F;
            this.papercodeField = "1";
            this.orientationField = MC14presentationPageModelOrientation.portrait;
            this.printsinglepagewidthField = false;
        }
        
        /// <summary>
        /// The Order values 0 to 4 fix the element sequence margins, header, footer, pageOneHeader,
        /// pageOneFooter; XmlSerializer expects elements in this order on read, so renumbering
        /// changes the accepted document shape.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationPageModelMargins margins {
            get {
                return this.marginsField;
            }
            set {
                this.marginsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public headerFooterType header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public headerFooterType footer {
            get {
                return this.footerField;
            }
            set {
                this.footerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public headerFooterType pageOneHeader {
            get {
                return this.pageOneHeaderField;
            }
            set {
                this.pageOneHeaderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public headerFooterType pageOneFooter {
            get {
                return this.pageOneFooterField;
            }
            set {
                this.pageOneFooterField = value;
            }
        }
        
        /// <summary>
        /// The three frame flags are written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("show-page-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showpageframe {
            get {
                return this.showpageframeField;
            }
            set {
                this.showpageframeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-header-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showheaderframe {
            get {
                return this.showheaderframeField;
            }
            set {
                this.showheaderframeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-footer-frame")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showfooterframe {
            get {
                return this.showfooterframeField;
            }
            set {
                this.showfooterframeField = value;
            }
        }
        
        /// <summary>
        /// Written as "header-footer-start-page"; a value of "1" is omitted.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("header-footer-start-page", DataType="positiveInteger")]
        [System.ComponentModel.DefaultValueAttribute("1")]
        public string headerfooterstartpage {
            get {
                return this.headerfooterstartpageField;
            }
            set {
                this.headerfooterstartpageField = value;
            }
        }
        
        /// <summary>
        /// Floats are written in XML number form; 0 is omitted, any other value including negative
        /// ones is written as given.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("page-width")]
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float pagewidth {
            get {
                return this.pagewidthField;
            }
            set {
                this.pagewidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("page-height")]
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float pageheight {
            get {
                return this.pageheightField;
            }
            set {
                this.pageheightField = value;
            }
        }
        
        /// <summary>
        /// Written as "paper-code" and omitted when equal to "1".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("paper-code", DataType="integer")]
        [System.ComponentModel.DefaultValueAttribute("1")]
        public string papercode {
            get {
                return this.papercodeField;
            }
            set {
                this.papercodeField = value;
            }
        }
        
        /// <summary>
        /// Uses the enum member name as the attribute text; portrait is the default and is not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MC14presentationPageModelOrientation.portrait)]
        public MC14presentationPageModelOrientation orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
            }
        }

        /// <summary>
        /// Written as "print-single-page-width" only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("print-single-page-width")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool printsinglepagewidth {
            get {
                return this.printsinglepagewidthField;
            }
            set {
                this.printsinglepagewidthField = value;
            }
        }

        /// <summary>
        /// Returns one serializer for this type whose root element is "pageModel" in the worksheet
        /// namespace, so a standalone page model reads and writes with that root instead of the
        /// class name.
        /// </summary>
        public static System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                // The serializer is created only on the first call; later calls return the stored
                // instance without rebuilding it.
                if (_xmlSerializer == null)
                {
                    // Creation happens inside this using block, so the wrapper is disposed as soon
                    // as the serializer has been built, whether or not construction throws.
                    using (var xmlInitWrapper = new Valbeza.Xml.XmlSerializerCreationWrapper())
                    {
                        // The XmlRootAttribute overrides the root name and namespace only for this
                        // serializer instance; the class attributes still govern every nested
                        // member.
                        _xmlSerializer =
                            new System.Xml.Serialization.XmlSerializer(
                                _typeOfThis, 
                                new System.Xml.Serialization.XmlRootAttribute("pageModel") {
                                    Namespace = "http://schemas.selnozo.com/worksheet30"
                                });
                    }
                }

                return _xmlSerializer;
            }
        }
    }
    
    /// <summary>
    /// Holds four margin values as attributes. With no constructor and no DefaultValue, each float
    /// starts at 0 and all four attributes are always written, even when 0.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationPageModelMargins {
        
        private float leftField;
        
        private float rightField;
        
        private float topField;
        
        private float bottomField;
        
        /// <summary>
        /// Written as the attribute "left"; right, top and bottom below follow the same rule.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float left {
            get {
                return this.leftField;
            }
            set {
                this.leftField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float top {
            get {
                return this.topField;
            }
            set {
                this.topField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float bottom {
            get {
                return this.bottomField;
            }
            set {
                this.bottomField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds a palette reference element plus background and default highlight colours as string
    /// attributes. Like the page model, it has a cached serializer that uses "colorModel" as the
    /// root element.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationColorModel {

        /// <summary>
        /// Null unless set or read; a null palette produces no palette element.
        /// </summary>
        private MC14presentationColorModelPalette paletteField;
        
        /// <summary>
        /// Colour strings have no default and are stored as raw text; a null string is left out of
        /// the XML, so only colours that were set or read appear.
        /// </summary>
        private string backgroundcolorField;

        private string defaulthighlightcolorField;

        private static System.Xml.Serialization.XmlSerializer _xmlSerializer;
        private static readonly System.Type _typeOfThis = typeof(MC14presentationColorModel);

        /// <summary>
        /// Order 0 is the only element member here; the two colours are attributes and do not take
        /// part in element ordering.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MC14presentationColorModelPalette palette {
            get {
                return this.paletteField;
            }
            set {
                this.paletteField = value;
            }
        }
        
        /// <summary>
        /// Written as "background-color"; the text is neither parsed nor checked by this class.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("background-color")]
        public string backgroundcolor {
            get {
                return this.backgroundcolorField;
            }
            set {
                this.backgroundcolorField = value;
            }
        }
        
        /// <summary>
        /// Written as "default-highlight-color", raw text like the background colour.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("default-highlight-color")]
        public string defaulthighlightcolor {
            get {
                return this.defaulthighlightcolorField;
            }
            set {
                this.defaulthighlightcolorField = value;
            }
        }

        /// <summary>
        /// Same lazy build and reuse as the page model's serializer, but with "colorModel" as the
        /// root element name.
        /// </summary>
        public static System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                if (_xmlSerializer == null)
                {
                    using (var xmlInitWrapper = new Valbeza.Xml.XmlSerializerCreationWrapper())
                    {
                        _xmlSerializer =
                            new System.Xml.Serialization.XmlSerializer(
                                _typeOfThis, 
                                new System.Xml.Serialization.XmlRootAttribute("colorModel") {
                                    Namespace = "http://schemas.selnozo.com/worksheet30"
                                });
                    }
                }

                return _xmlSerializer;
            }
        }
    }
    
    /// <summary>
    /// Holds only a numeric reference to an item, written as an "item-idref" attribute.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationColorModelPalette {
        
        private string itemidrefField;
        
        /// <summary>
        /// Schema type nonNegativeInteger, but the value is kept as a string, so no range check
        /// happens in this class.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("item-idref", DataType="nonNegativeInteger")]
        public string itemidref {
            get {
                return this.itemidrefField;
            }
            set {
                this.itemidrefField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds two language tags, one for math and one for the user interface, each defaulting to
    /// "en".
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14presentationLanguage {
        
        private string mathField;
        
        private string uiField;

        /// <summary>
        /// Both tags start as "en" to match their DefaultValue, so a default language block writes
        /// no attributes.
        /// </summary>
        public MC14presentationLanguage() {
            this.mathField = "en";
            this.uiField = "en";
        }

        /// <summary>
        /// Typed as the XML schema language type; stored as the raw tag string.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="language")]
        [System.ComponentModel.DefaultValueAttribute("en")]
        public string math {
            get {
                return this.mathField;
            }
            set {
                this.mathField = value;
            }
        }
        
        /// <summary>
        /// The attribute name is the property name "UI" in upper case, while the backing field is
        /// uiField; only the property name affects the XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="language")]
        [System.ComponentModel.DefaultValueAttribute("en")]
        public string UI {
            get {
                return this.uiField;
            }
            set {
                this.uiField = value;
            }
        }
    }
    
    /// <summary>
    /// Groups three panes for a header or footer; unlike the anonymous types above, this is a named
    /// schema type, which lets the page model reuse it for all four of its header/footer slots.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class headerFooterType {
        
        private headerFooterPaneType leftField;
        
        private headerFooterPaneType centerField;
        
        private headerFooterPaneType rightField;
        
        private bool usefullpagewidthField;
        
        /// <summary>
        /// Only the full-width flag needs an initial value; the three pane references start null
        /// and are written only when set.
        /// </summary>
        public headerFooterType() {
            this.usefullpagewidthField = false;
        }
        
        /// <summary>
        /// Without an explicit attribute, each pane becomes a child element named after its
        /// property: left, center, right.
        /// </summary>
        public headerFooterPaneType left {
            get {
                return this.leftField;
            }
            set {
                this.leftField = value;
            }
        }
        
        public headerFooterPaneType center {
            get {
                return this.centerField;
            }
            set {
                this.centerField = value;
            }
        }
        
        public headerFooterPaneType right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        /// <summary>
        /// Written as "use-full-page-width" only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("use-full-page-width")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool usefullpagewidth {
            get {
                return this.usefullpagewidthField;
            }
            set {
                this.usefullpagewidthField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds the content of one pane: an optional image reference element plus free text. Marking
    /// Text with XmlText lets the element carry text around the image child.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class headerFooterPaneType {
        
        /// <summary>
        /// Order 0 is set on the only element member; the text content is not an element and takes
        /// no order value.
        /// </summary>
        private headerFooterPaneTypeImage imageField;
        
        private string[] textField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public headerFooterPaneTypeImage image {
            get {
                return this.imageField;
            }
            set {
                this.imageField = value;
            }
        }
        
        /// <summary>
        /// Receives the text nodes of the pane element as an array of strings, one entry per text
        /// run; null when the pane has no text.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    /// <summary>
    /// Image reference inside a pane: only a numeric item id written as "item-idref".
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class headerFooterPaneTypeImage {
        
        private string itemidrefField;
        
        /// <summary>
        /// Kept as a string of schema type nonNegativeInteger; nothing here converts or
        /// range-checks it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("item-idref", DataType="nonNegativeInteger")]
        public string itemidref {
            get {
                return this.itemidrefField;
            }
            set {
                this.itemidrefField = value;
            }
        }
    }
    
    /// <summary>
    /// Result format for the fraction notation. Raw settings are read and written as XML
    /// attributes, and some interface members turn them into typed values: the notation kind, the
    /// precision as an unsigned number, the mixed-number flag and the imaginary-unit name.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14resultFormatFractionType : IMathcad14NumberFormat {
        
        /// <summary>
        /// The fields mirror the engineering and scientific classes, except that this one has a
        /// mixed-numbers flag where those have trailing-zero and e-notation flags.
        /// </summary>
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        /// <summary>
        /// Precision and the two thresholds are kept as strings of schema type nonNegativeInteger
        /// and converted only when a typed member reads them.
        /// </summary>
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;
        
        /// <summary>
        /// Pairs with radix in XmlSerializer's Specified pattern: radix is written only while this
        /// is true, and reading a document that contains a radix attribute sets it to true.
        /// </summary>
        private bool radixFieldSpecified;
        
        private bool usemixednumbersField;
        
        /// <summary>
        /// radix is set to dec but radixSpecified stays false, so a new instance writes no radix
        /// attribute, and a document without one still reads back as dec because this constructor
        /// value is kept.
        /// </summary>
        public MC14resultFormatFractionType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.usemixednumbersField = false;
        }
        
        /// <summary>
        /// Written as "imaginary-value" using the enum member name; i is the default and is
        /// omitted.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        /// <summary>
        /// Default "3" is omitted on write; a document without precision therefore reads back as
        /// "3".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        /// <summary>
        /// Written as "complex-threshold", default "10" omitted.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        /// <summary>
        /// Written as "zero-threshold", default "15" omitted.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        /// <summary>
        /// Has no DefaultValue; whether it is written depends only on radixSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps this flag out of the XML itself; it only steers whether radix is
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Written as "use-mixed-numbers" only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("use-mixed-numbers")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool usemixednumbers {
            get {
                return this.usemixednumbersField;
            }
            set {
                this.usemixednumbersField = value;
            }
        }

        /// <summary>
        /// Fixed at Fraction for this class, whatever the attribute values are.
        /// </summary>
        public Mathcad14NumberFormatNotation NumberFormatNotation
        {
            get { return Mathcad14NumberFormatNotation.Fraction; }
        }

        public bool ShowTrailingZeros
        {
            get { throw new System.NotImplementedException(); }
        }

        public uint Precision
        {
            get { throw new System.NotImplementedException(); }
        }

        public uint ExponentialThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool ShowExponentsInEngineeringFormat
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool ShowExponentsAsE
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Parses the raw precision string, so "3" gives 3; a null string raises
        /// ArgumentNullException, non-digit text raises FormatException, and a negative or
        /// over-large value raises OverflowException.
        /// </summary>
        public uint FractionPrecision
        {
            get { return uint.Parse(this.precision); }
        }

        /// <summary>
        /// Returns the stored flag directly, so it reflects either the XML value or the false
        /// default.
        /// </summary>
        public bool UseMixedNumbers
        {
            get { return this.usemixednumbers; }
        }

        public bool IsNumericOnly
        {
            get { throw new System.NotImplementedException(); }
        }

        public string Radix
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Returns the enum member name, so the default gives "i".
        /// </summary>
        public string Imaginary
        {
            get { return this.imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public uint ComplexThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public string DisplayStyle
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new System.NotImplementedException(); }
        }
    }
    
    /// <summary>
    /// Result format for engineering notation. Same raw attribute layout as the scientific class,
    /// and its typed members expose the notation kind, precision, trailing-zero flag, e-notation
    /// flag and imaginary-unit name.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14resultFormatEngineeringType : IMathcad14NumberFormat {
        
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;
        
        /// <summary>
        /// Specified-pattern companion for radix, working as in the fraction format: radix is
        /// emitted only while this is true.
        /// </summary>
        private bool radixFieldSpecified;
        
        private bool showtrailingzerosField;
        
        private bool useenotationField;
        
        /// <summary>
        /// Every value except radixSpecified matches its DefaultValue, so a new instance writes no
        /// attributes at all; radix is held back by radixSpecified being false.
        /// </summary>
        public MC14resultFormatEngineeringType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useenotationField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }
        
        /// <summary>
        /// Written as "use-e-notation" only when true; exposed through the interface as
        /// ShowExponentsAsE.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("use-e-notation")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool useenotation {
            get {
                return this.useenotationField;
            }
            set {
                this.useenotationField = value;
            }
        }

        /// <summary>
        /// Fixed at Engineering for this class.
        /// </summary>
        public Mathcad14NumberFormatNotation NumberFormatNotation
        {
            get { return Mathcad14NumberFormatNotation.Engineering; }
        }

        /// <summary>
        /// Returns the stored show-trailing-zeros flag unchanged.
        /// </summary>
        public bool ShowTrailingZeros
        {
            get { return this.showtrailingzeros; }
        }

        /// <summary>
        /// Same string-to-uint conversion as FractionPrecision in the fraction format, but exposed
        /// as Precision; "3" gives 3 and null, non-numeric or out-of-range text throws.
        /// </summary>
        public uint Precision
        {
            get { return uint.Parse(this.precision); }
        }

        public uint ExponentialThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool ShowExponentsInEngineeringFormat
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// The interface name differs from the stored name: this returns useenotation.
        /// </summary>
        public bool ShowExponentsAsE
        {
            get { return this.useenotation; }
        }

        public uint FractionPrecision
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool UseMixedNumbers
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsNumericOnly
        {
            get { throw new System.NotImplementedException(); }
        }

        public string Radix
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Enum member name of imaginaryvalue, "i" by default.
        /// </summary>
        public string Imaginary
        {
            get { return this.imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public uint ComplexThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public string DisplayStyle
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new System.NotImplementedException(); }
        }
    }
    
    /// <summary>
    /// Result format for scientific notation. Field for field it matches the engineering class, and
    /// the two differ in which NumberFormatNotation value they report.
    /// </summary>
    [System.SerializableAttribute(), 
     System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.selnozo.com/worksheet30"), 
     System.ComponentModel.DesignerCategoryAttribute("code"), 
     System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038"), 
     System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MC14resultFormatScientificType : IMathcad14NumberFormat {
        
        private MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalueField;
        
        private string precisionField;
        
        private string complexthresholdField;
        
        private string zerothresholdField;
        
        private MC14RadixType radixField;
        
        /// <summary>
        /// Specified-pattern companion for radix, as in the other two formats.
        /// </summary>
        private bool radixFieldSpecified;
        
        private bool showtrailingzerosField;
        
        private bool useenotationField;
        
        /// <summary>
        /// Defaults are identical to the engineering format: precision "3", thresholds "10" and
        /// "15", imaginary i, radix dec but not marked specified, and both flags false.
        /// </summary>
        public MC14resultFormatScientificType() {
            this.imaginaryvalueField = MC14resultFormatGeneralTypeImaginaryvalue.i;
            this.precisionField = "3";
            this.complexthresholdField = "10";
            this.zerothresholdField = "15";
            this.radixField = MC14RadixType.dec;
            this.showtrailingzerosField = false;
            this.useenotationField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("imaginary-value")]
        [System.ComponentModel.DefaultValueAttribute(MC14resultFormatGeneralTypeImaginaryvalue.i)]
        public MC14resultFormatGeneralTypeImaginaryvalue imaginaryvalue {
            get {
                return this.imaginaryvalueField;
            }
            set {
                this.imaginaryvalueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("3")]
        public string precision {
            get {
                return this.precisionField;
            }
            set {
                this.precisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("complex-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("10")]
        public string complexthreshold {
            get {
                return this.complexthresholdField;
            }
            set {
                this.complexthresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("zero-threshold", DataType="nonNegativeInteger")]
        [System.ComponentModel.DefaultValueAttribute("15")]
        public string zerothreshold {
            get {
                return this.zerothresholdField;
            }
            set {
                this.zerothresholdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MC14RadixType radix {
            get {
                return this.radixField;
            }
            set {
                this.radixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radixSpecified {
            get {
                return this.radixFieldSpecified;
            }
            set {
                this.radixFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("show-trailing-zeros")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool showtrailingzeros {
            get {
                return this.showtrailingzerosField;
            }
            set {
                this.showtrailingzerosField = value;
            }
        }
        
        /// <summary>
        /// Written as "use-e-notation" only when true; read back through ShowExponentsAsE.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("use-e-notation")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool useenotation {
            get {
                return this.useenotationField;
            }
            set {
                this.useenotationField = value;
            }
        }

        /// <summary>
        /// Fixed at Scientific, which is the only typed value that tells this class apart from the
        /// engineering format.
        /// </summary>
        public Mathcad14NumberFormatNotation NumberFormatNotation
        {
            get { return Mathcad14NumberFormatNotation.Scientific; }
        }

        /// <summary>
        /// Returns the stored show-trailing-zeros flag.
        /// </summary>
        public bool ShowTrailingZeros
        {
            get { return this.showtrailingzeros; }
        }

        /// <summary>
        /// Parses precision the same way as the engineering format: "3" gives 3, and null,
        /// non-digit or out-of-range text throws.
        /// </summary>
        public uint Precision
        {
            get { return uint.Parse(this.precision); }
        }

        public uint ExponentialThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool ShowExponentsInEngineeringFormat
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Maps the useenotation attribute to the interface's e-notation flag.
        /// </summary>
        public bool ShowExponentsAsE
        {
            get { return this.useenotation; }
        }

        public uint FractionPrecision
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool UseMixedNumbers
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsNumericOnly
        {
            get { throw new System.NotImplementedException(); }
        }

        public string Radix
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Returns the imaginary unit's enum member name, "i" by default.
        /// </summary>
        public string Imaginary
        {
            get { return this.imaginaryvalue.ToString(); }
        }

        public uint ZeroThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public uint ComplexThreshold
        {
            get { throw new System.NotImplementedException(); }
        }

        public string DisplayStyle
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsExpandedNestedArrays
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFormatUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsSimplifyUnits
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsFractionalUnitExponent
        {
            get { throw new System.NotImplementedException(); }
        }
    }
}
