/*
 * Reads the old worksheet's named text styles into WPF formatting values and puts them on flow
 * document elements. LoadTextStylesFromXml builds each style once. It first builds the style's
 * base and copies it, so the style's own inlineAttr and blockAttr attributes overwrite the
 * inherited values. A property left null means not set: ApplyInlineAttr and ApplyBlockAttr skip
 * it, so the target element keeps its own or inherited value. SetInlineTextClassProperty changes
 * the style it is called on, so calling it on a shared style changes that style for every later
 * use.
 */
namespace Valbeza.Controls.Core.MC14Conversion
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Xml;
    using System.Xml.Linq;
    using Valbeza.PersistentDataObjects;

    /// <summary>
    /// One text style of the old worksheet (ws:textStyle): its inline and block attributes as WPF
    /// values, with the base style's values under those it leaves out.
    /// </summary>
    public class Mathcad14TextStyle
    {
        /// <summary>
        /// Must match the namespace of the textStyle, inlineAttr and blockAttr elements; otherwise
        /// no style is found.
        /// </summary>
        private const string Worksheet30 = "http://schemas.selnozo.com/worksheet30";

        public FontFamily FontFamily { get; set; }
        public double? FontSize { get; set; }
        public FontWeight? FontWeight { get; set; }
        public FontStyle? FontStyle { get; set; }
        public TextDecorationCollection TextDecorations { get; set; }
        public Color? Color { get; set; }
        public FontVariants Variants { get; set; }
        public TextMarkerStyle? MarkerStyle { get; set; }
        public TextAlignment? TextAlignment { get; set; }
        public Thickness? Margin { get; set; }
        public double? TextIndent { get; set; }

        public Mathcad14TextStyle()
        {
        }

        /// <summary>
        /// Makes a shallow copy, so the TextDecorations collection is shared with other, not
        /// duplicated. A null other gives an empty style.
        /// </summary>
        public Mathcad14TextStyle(Mathcad14TextStyle other)
        {
            if (other == null) return;
            FontFamily = other.FontFamily;
            FontSize = other.FontSize;
            FontWeight = other.FontWeight;
            FontStyle = other.FontStyle;
            TextDecorations = other.TextDecorations;
            Color = other.Color;
            Variants = other.Variants;
            MarkerStyle = other.MarkerStyle;
            TextAlignment = other.TextAlignment;
            Margin = other.Margin;
            TextIndent = other.TextIndent;
        }

        /// <summary>Reads every ws:textStyle under root; a style's base style is read first.</summary>
        public static void LoadTextStylesFromXml(XmlElement root, Dictionary<string, Mathcad14TextStyle> styles)
        {
            // Keyed by the name attribute; two styles with the same name make ToDictionary throw
            // ArgumentException.
            var elements = root.GetElementsByTagName("textStyle", Worksheet30).OfType<XmlElement>()
                .ToDictionary(e => e.GetAttribute("name"));
            // Entries already in styles are kept and not read again, even when another style names
            // them as its base.
            foreach (string name in elements.Keys)
                Load(name, elements, styles);
        }

        private static Mathcad14TextStyle Load(string name, Dictionary<string, XmlElement> elements, Dictionary<string, Mathcad14TextStyle> styles)
        {
            Mathcad14TextStyle style;
            // Because of this lookup, a style used as the base of several others is built only
            // once.
            if (styles.TryGetValue(name, out style)) return style;
            XmlElement element = elements[name];
            string baseName = element.GetAttribute("base-style");
            // A base-style that names no style here is ignored, and the style starts empty.
            Mathcad14TextStyle baseStyle = baseName.Length > 0 && elements.ContainsKey(baseName) ? Load(baseName, elements, styles) : null;
            style = new Mathcad14TextStyle(baseStyle);
            // Reparsed as LINQ to XML so the first inlineAttr and blockAttr children can be looked
            // up by namespace-qualified name.
            XElement x = XElement.Parse(element.OuterXml);
            XNamespace ws = Worksheet30;
            if (x.Element(ws + "inlineAttr") != null) style.ReadInlineAttr(x.Element(ws + "inlineAttr").Attributes());
            if (x.Element(ws + "blockAttr") != null) style.ReadBlockAttr(x.Element(ws + "blockAttr"));
            styles[name] = style;
            return style;
        }

        /// <summary>Applies an inline markup element (b, i, u, sub, sup, f) and its attributes.</summary>
        public void SetInlineTextClassProperty(string name, XmlAttributeCollection attributes)
        {
            // Drops any prefix, so "ws:b" gives "b". A name without a colon stays whole, because
            // IndexOf returns −1. Other names, such as f, change nothing here.
            switch (name.Substring(name.IndexOf(':') + 1))
            {
                case "b": FontWeight = FontWeights.Bold; break;
                case "i": FontStyle = FontStyles.Italic; break;
                case "u": TextDecorations = System.Windows.TextDecorations.Underline; break;
                case "sub": Variants = FontVariants.Subscript; break;
                case "sup": Variants = FontVariants.Superscript; break;
            }
            // The attributes are read after the tag, so they override it. For example, sub with
            // vertical-align baseline ends up Normal.
            if (attributes != null)
                ReadInlineAttr(attributes.OfType<XmlAttribute>().Select(a => new XAttribute(a.LocalName, a.Value)));
        }

        /// <summary>
        /// Unknown attribute names are skipped. A number that does not parse with the invariant
        /// culture throws.
        /// </summary>
        private void ReadInlineAttr(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute a in attributes)
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "font-family": FontFamily = new FontFamily(v); break;
                    case "font-size": FontSize = double.Parse(v, CultureInfo.InvariantCulture); break;
                    // inherit leaves the value as it is. Any weight other than bold, and on the
                    // next line any style other than italic, sets Normal.
                    case "font-weight": if (v != "inherit") FontWeight = v == "bold" ? FontWeights.Bold : FontWeights.Normal; break;
                    case "font-style": if (v != "inherit") FontStyle = v == "italic" ? FontStyles.Italic : FontStyles.Normal; break;
                    // false sets an empty collection, which means explicitly no underline; null
                    // means unset.
                    case "underline": TextDecorations = XmlConvert.ToBoolean(v) ? System.Windows.TextDecorations.Underline : new TextDecorationCollection(); break;
                    // ColorConverter accepts color names and # hex forms and throws on any other
                    // text.
                    case "color": Color = (Color)ColorConverter.ConvertFromString(v); break;
                    case "vertical-align":
                        if (v == "sub") Variants = FontVariants.Subscript;
                        else if (v == "super") Variants = FontVariants.Superscript;
                        else if (v == "baseline") Variants = FontVariants.Normal;
                        break;
                }
            }
        }

        /// <summary>Reads the paragraph attributes (margins, indent, alignment, list style).</summary>
        public void ReadBlockAttr(XElement element)
        {
            // Starts from the current margin, so setting one side here keeps the other side from
            // the base. Thickness is a struct, so each change is stored back into Margin.
            Thickness margin = Margin ?? new Thickness();
            foreach (XAttribute a in element.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "margin-left": margin.Left = double.Parse(v, CultureInfo.InvariantCulture); Margin = margin; break;
                    case "margin-right": margin.Right = double.Parse(v, CultureInfo.InvariantCulture); Margin = margin; break;
                    case "text-indent": TextIndent = double.Parse(v, CultureInfo.InvariantCulture); break;
                    case "text-align":
                        // Any other value leaves the alignment as it was.
                        if (v == "left") TextAlignment = System.Windows.TextAlignment.Left;
                        else if (v == "right") TextAlignment = System.Windows.TextAlignment.Right;
                        else if (v == "center") TextAlignment = System.Windows.TextAlignment.Center;
                        else if (v == "justify") TextAlignment = System.Windows.TextAlignment.Justify;
                        break;
                    case "list-style-type":
                        // Only disc and none are recognised; other list types leave MarkerStyle
                        // unchanged.
                        if (v == "disc") MarkerStyle = TextMarkerStyle.Disc;
                        else if (v == "none") MarkerStyle = TextMarkerStyle.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Only set values are written. Variants at Normal is not written, so the element keeps
        /// whatever Variants it already has.
        /// </summary>
        public void ApplyInlineAttr(TextElement element)
        {
            if (FontFamily != null) element.FontFamily = FontFamily;
            if (FontSize != null) element.FontSize = FontSize.Value;
            if (FontWeight != null) element.FontWeight = FontWeight.Value;
            if (FontStyle != null) element.FontStyle = FontStyle.Value;
            if (Color != null) element.Foreground = new SolidColorBrush(Color.Value);
            if (Variants != FontVariants.Normal) Typography.SetVariants(element, Variants);
            var inline = element as Inline;
            // TextDecorations is written only when the element is an Inline, so a Paragraph coming
            // from ApplyBlockAttr does not get it.
            if (inline != null && TextDecorations != null) inline.TextDecorations = TextDecorations;
        }

        public void ApplyBlockAttr(Paragraph paragraph)
        {
            // Inline values go on the paragraph first, then margin, indent and alignment.
            ApplyInlineAttr(paragraph);
            if (Margin != null) paragraph.Margin = Margin.Value;
            if (TextIndent != null) paragraph.TextIndent = TextIndent.Value;
            if (TextAlignment != null) paragraph.TextAlignment = TextAlignment.Value;
        }
    }
}
