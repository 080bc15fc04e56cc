/*
 * Moves one old math tree into the new math namespace and finds what the conversion loses. The
 * MathTransformer constructor does all its work at once. It picks the source element and copies it
 * recursively into a fresh document, lifting out one eval result on the way. It then hands that
 * result to the result manager for an id and writes the copy as an s-expression.
 * MC14MathConversionValidation searches that s-expression together with the XML. The two settings
 * creators deserialize or scan old worksheet settings XML into new settings objects.
 */
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Valbeza.Calculation.Core;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.Xml;

    /// <summary>
    /// Turns old math XML (math30) into the new form (math50): the same tree in the new
    /// namespace, with a result the old math kept moved to the result manager and referred to by
    /// its id. SExpression gives the tree as an s-expression.
    /// </summary>
    public class MathTransformer
    {
        public MathTransformer(XmlNode mathXml, XmlNamespaceManager namespaceManager, IResultManager resultManager)
        {
            // A math wrapper outside the old namespace is replaced by its first child element. A
            // wrapper with no element children makes First throw InvalidOperationException.
            XmlNode source = mathXml.NodeType == XmlNodeType.Element && mathXml.LocalName == "math" && mathXml.NamespaceURI != XmlWorksheetData.Math30Namespace
                ? mathXml.ChildNodes.OfType<XmlElement>().First()
                : mathXml;
            var document = new XmlDocument();
            XmlElement result = null;
            Math50Xml = Transform(document, source, ref result);
            // The copy becomes the document element of its own new document, apart from the source
            // document.
            document.AppendChild(Math50Xml);
            // Without a result manager, a lifted result is dropped, ResultRefId stays 0 and
            // ResultRefIdSpecified stays false.
            if (result != null && resultManager != null)
            {
                ResultRefId = resultManager.AddResult(result);
                ResultRefIdSpecified = true;
            }
            var builder = new StringBuilder();
            WriteSExpression(Math50Xml, builder);
            SExpression = builder.ToString();
        }

        public XmlNode Math50Xml { get; private set; }

        public uint ResultRefId { get; private set; }

        public bool ResultRefIdSpecified { get; private set; }

        public string SExpression { get; private set; }

        private static XmlNode Transform(XmlDocument document, XmlNode node, ref XmlElement result)
        {
            // Text, comments and other non-element nodes are imported deep and unchanged.
            if (node.NodeType != XmlNodeType.Element)
                return document.ImportNode(node, true);
            string ns = node.NamespaceURI == XmlWorksheetData.Math30Namespace ? XmlWorksheetData.Math50Namespace : node.NamespaceURI;
            XmlElement element = document.CreateElement(node.Prefix, node.LocalName, ns);
            // Namespace declarations are not copied, because the new document declares the
            // namespaces of the names created above.
            foreach (XmlAttribute attribute in node.Attributes)
                if (attribute.Prefix != "xmlns" && attribute.Name != "xmlns")
                    element.SetAttribute(attribute.LocalName, attribute.NamespaceURI, attribute.Value);
            foreach (XmlNode child in node.ChildNodes)
            {
                // Each child is converted before the check. So once a result has been lifted, any
                // later result child of an eval stays in the tree.
                XmlNode converted = Transform(document, child, ref result);
                // The result of an evaluation leaves the math; the math keeps its id.
                if (child.LocalName == "result" && node.LocalName == "eval" && result == null)
                    result = (XmlElement)converted;
                else
                    element.AppendChild(converted);
            }
            return element;
        }

        /// <summary>
        /// Only element children count. A leaf writes its trimmed text, or "?" for a placeholder,
        /// and any other element writes "(name child child …)". For example, an apply holding id f
        /// and real 2 gives "(apply f 2)". A leaf with no text adds nothing after its space.
        /// </summary>
        private static void WriteSExpression(XmlNode node, StringBuilder builder)
        {
            var children = node.ChildNodes.OfType<XmlElement>().ToList();
            if (children.Count == 0)
            {
                builder.Append(node.LocalName == "placeholder" ? "?" : node.InnerText.Trim());
                return;
            }
            builder.Append('(').Append(node.LocalName);
            foreach (XmlElement child in children)
            {
                builder.Append(' ');
                WriteSExpression(child, builder);
            }
            builder.Append(')');
        }
    }

    /// <summary>Finds what old math loses in the new form.</summary>
    public static class MC14MathConversionValidation
    {
        public static IList<MC14ConversionAnnotationType> MathValidate(XmlNode mathXml, string sExpression)
        {
            // Each check adds at most one annotation, so math that loses nothing gives an empty
            // list.
            var annotations = new List<MC14ConversionAnnotationType>();
            // An empty string literal is not kept by the new math.
            if (mathXml.SelectNodes(".//*[local-name()='str']").OfType<XmlElement>().Any(s => s.InnerText.Length == 0))
                annotations.Add(MC14ConversionAnnotationType.String_blankstring);
            // Odesolve with a method argument loses the method.
            if (sExpression.Contains("(apply Odesolve") && mathXml.SelectNodes(".//*[local-name()='id' and .='Odesolve']/../*[local-name()='str']").Count > 0)
                annotations.Add(MC14ConversionAnnotationType.String_conversion_note_OdesolveMethod);
            return annotations;
        }
    }

    /// <summary>Calculation settings of the old worksheet in the new settings object.</summary>
    public static class CalculationSettingsDataObjectsCreator
    {
        public static calculation CreateCalculationSettingsFromMC14Xml(XmlElement calculationXml, DataObjectHelper dataObjectHelper)
        {
            // Without calculation XML, the result is a settings object with its defaults.
            if (calculationXml == null) return new calculation();
            MC14calculation old;
            using (var reader = new XmlNodeReader(calculationXml))
                old = (MC14calculation)MC14calculation.XmlSerializer.Deserialize(reader);
            // Only builtInVariables, calculationBehavior and units are carried over.
            return new calculation
            {
                builtInVariables = old.builtInVariables,
                calculationBehavior = old.calculationBehavior,
                units = old.units
            };
        }
    }

    /// <summary>The dimension display names of the old worksheet's math rendering.</summary>
    public static class DimensionsSettingsDataObjectCreator
    {
        public static MC14presentationMathRenderingDimensionNames CreateDimensionsSettingsFromMC14Xml(XmlElement settingsXml)
        {
            // Takes the first dimensionNames in the old worksheet namespace anywhere under
            // settingsXml. XmlNodeList's indexer gives null when there is none, and the next check
            // then returns default names.
            var element = (XmlElement)settingsXml.GetElementsByTagName("dimensionNames", XmlWorksheetData.Worksheet30Namespace)[0];
            var names = new MC14presentationMathRenderingDimensionNames();
            if (element == null) return names;
            foreach (XmlAttribute attribute in element.Attributes)
            {
                // An attribute name with its hyphens removed must match a property name exactly,
                // so "a-b" looks for a property ab. Attributes with no matching property are
                // ignored.
                var property = typeof(MC14presentationMathRenderingDimensionNames).GetProperty(attribute.LocalName.Replace("-", ""));
                // String properties take the text as is. Every other matched property gets the
                // text as an xsd:boolean, which throws a FormatException on other text; SetValue
                // fails if that property is not bool.
                if (property != null && property.PropertyType == typeof(string)) property.SetValue(names, attribute.Value, null);
                else if (property != null) property.SetValue(names, XmlConvert.ToBoolean(attribute.Value), null);
            }
            return names;
        }
    }

    public interface IMathcad14FileInput : IMathcad14FileInputOutputBase
    {
    }
}
