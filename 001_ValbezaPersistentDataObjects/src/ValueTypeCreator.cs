using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.PersistentData;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// So called leaf class with help methods for automatic conversion of persistent data objects from
    /// Mathcad 14 to more recent prime versions.
    /// Prime uses valueType to communicate the value of a variable, a parameter 
    /// or an spectable cell to the client, e.g. the spectable compiler.
    /// </summary>
    public static class ValueTypeCreator
    {
        private const string mathName = "math";

        /// <summary>
        /// Namespace of the placeholder element created for missing 'math' elements.
        /// </summary>
        private const string Math30Namespace = "http://schemas.worksheet-math.example/math30";

        /// <summary>
        /// Creates a valueType from given 'math' XML-node.
        /// </summary>
        /// <param name="mathXml">xml node for the 'math' element</param>
        /// <returns>corresponding valueType</returns>
        public static valueType CreateFromMathXml(
            XmlNode mathXml)
        {
            var dataValue = new valueType();

            dataValue.FillMathXml(mathXml);
            return dataValue;
        }

        /// <summary>
        /// Creates axisTypeMarker from the information in given Plot2DAxis
        /// according to the information in markerNum.
        /// </summary>
        /// <param name="axis">source of formula information for axisTypeMarker</param>
        /// <param name="markerNum">0 if axis.Marker1 will be used as formula information source,
        /// 1 for axis.Marker2 respectively</param>
        /// <returns>corresponding axisBaseTypeMarker</returns>
        public static axisBaseTypeMarker CreateMarkerType(IMathcad14Plot2DAxis axis, int markerNum)
        {
            // Any value other than 0 selects Marker2, because the assertion does not stop
            // execution.
            DebugTools.DevAssert(markerNum == 0 || markerNum == 1);

            var axisMarker = new axisBaseTypeMarker
            {
                color = ConverterUtils.Mc14ColorToString(axis.MarkerColor),
                linestyle = traceLineStyle.Line,
                display = axis.ShowMarkers
            };

            var marker = markerNum == 0 ? axis.Marker1 : axis.Marker2;
            DebugTools.DevAssert(marker != null && marker.LocalName == mathName);

            // The marker is the math element, and its first child holds the formula that is
            // actually transformed.
            axisMarker.FillMathXml(marker.FirstChild);
            return axisMarker;
        }

        /// <summary>
        /// Takes the math-XML and corrects it to make it valid against math50-schema.
        /// </summary>
        /// <param name="dataObject">target object</param>
        /// <param name="mathXml">source node</param>
        private static void FillMathXml(this valueType dataObject, XmlNode mathXml)
        {
            // No result manager is passed, so the transformation runs without one.
            var transformer
                = new MathTransformer(mathXml, XmlWorksheetData.Mathcad14NameSpaceManager, (IResultManager)null);

            dataObject.InnerXml = new XmlNode[] { transformer.Math50Xml };
        }

        /// <summary>
        /// Create valueType (=^= &lt;value&gt;) from xml element &lt;math&gt;. 'null' &lt;math&gt; elements
        /// will be substituted by empty valueTypes. 
        /// </summary>
        /// <param name="mathXml">Parent &lt;value&gt; element.</param>
        /// <returns>New valueType.</returns>
        public static valueType CreateValueTypeByMathXmlElement(
            XmlElement mathXml)
        {
            // A null element is replaced by a placeholder in a fresh document, so the result
            // always has content. A non-null element is not checked for a FirstChild.
            return mathXml != null 
                ? CreateFromMathXml(mathXml.FirstChild)
                : CreateFromMathXml(
                    XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", Math30Namespace));
        }
    }
}
