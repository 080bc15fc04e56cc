/*
 * Answers the yes-or-no and formatting questions the conversion asks while turning old worksheet
 * regions into new ones. It reads a boolean attribute of old region XML and measures a text
 * document's height at a fixed width. It tests what a converted region holds, either by its Item
 * type or by the first node of its math, and finds spreadsheet and solver function ids by XPath
 * over the math. It also writes old RGB or RGBA colors as hex color strings. No method keeps state
 * between calls.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Xml;

    /// <summary>
    /// Small questions the creators ask of old region XML and of converted regions.
    /// </summary>
    public static class ConverterUtils
    {
        /// <summary>True when the region element has the attribute set to true.</summary>
        public static bool GetMC14RegionAttributeValueAsBoolean(XmlElement region, string attributeName)
        {
            // A null region or a missing attribute gives false. Present text must be xsd:boolean
            // ("true", "false", "1" or "0"), because XmlConvert.ToBoolean throws a FormatException
            // on anything else.
            if (region == null || !region.HasAttribute(attributeName)) return false;
            return XmlConvert.ToBoolean(region.GetAttribute(attributeName));
        }

        /// <summary>The height the document takes at the text region width that areas use.</summary>
        public static double GetTextRegionHeight(FlowDocument document)
        {
            // Measuring at 624 wide with unlimited height makes DesiredSize.Height the height the
            // content needs when it wraps at that width.
            var box = new RichTextBox(document) { Width = 624 };
            box.Measure(new Size(624, double.PositiveInfinity));
            return box.DesiredSize.Height;
        }

        public static bool IsArea(worksheetRegionType region)
        {
            return region.Item is AreaType;
        }

        public static bool IsArea(worksheetRegionType region, out AreaType area)
        {
            area = region.Item as AreaType;
            return area != null;
        }

        public static bool IsPageBreak(worksheetRegionType region)
        {
            return region.Item is worksheetRegionTypePageBreak;
        }

        public static bool IsDefinition(worksheetRegionType region) { return MathRootIs(region, "define"); }

        public static bool IsGlobalDefinition(worksheetRegionType region) { return MathRootIs(region, "globalDefine"); }

        public static bool IsEvaluation(worksheetRegionType region) { return MathRootIs(region, "eval"); }

        public static bool IsSymbolicEvaluation(worksheetRegionType region) { return MathRootIs(region, "symEval"); }

        /// <summary>A region whose content is a spreadsheet component.</summary>
        public static bool IsExcel(worksheetRegionType region)
        {
            var math = region.Item as mathType;
            // Searches every top-level node of the math for any descendant id whose text is
            // READEXCEL or WRITEEXCEL.
            return math != null && math.InnerXml != null &&
                   math.InnerXml.Any(n => n.SelectSingleNode(".//*[local-name()='id' and .='READEXCEL' or local-name()='id' and .='WRITEEXCEL']") != null);
        }

        private static bool MathRootIs(worksheetRegionType region, string localName)
        {
            var math = region.Item as mathType;
            // Only the first node of the math is checked, so a define nested below another root
            // does not count, and empty math gives false.
            return math != null && math.InnerXml != null && math.InnerXml.Length > 0 && math.InnerXml[0].LocalName == localName;
        }

        public static string Mc14ColorToString(Mathcad14RgbColor color)
        {
            // Alpha is fixed at FF. For example, red 255, green 128 and blue 0 give "#FFFF8000".
            return string.Format(CultureInfo.InvariantCulture, "#FF{0:X2}{1:X2}{2:X2}", color.Red, color.Green, color.Blue);
        }

        public static string Mc14ColorToString(Mathcad14RgbaColor color)
        {
            // Alpha comes first, in #AARRGGBB order. For example, alpha 128 with red 255, green 0
            // and blue 0 gives "#80FF0000".
            return string.Format(CultureInfo.InvariantCulture, "#{3:X2}{0:X2}{1:X2}{2:X2}", color.Red, color.Green, color.Blue, color.Alpha);
        }
    }

    /// <summary>The solver functions that close a solve block.</summary>
    public static class SolveBlockXmlElements
    {
        public static readonly string[] SolverFunctions = { "Find", "Minerr", "Maximize", "Minimize", "Odesolve", "Pdesolve" };

        public static bool ContainsSolverFunction(XmlNode mathNode)
        {
            if (mathNode == null) return false;
            // Each id's text is trimmed and compared ignoring case, so " find " matches Find; the
            // first match ends the search.
            foreach (XmlNode id in mathNode.SelectNodes(".//*[local-name()='id']"))
                if (SolverFunctions.Contains(id.InnerText.Trim(), StringComparer.OrdinalIgnoreCase))
                    return true;
            return false;
        }
    }
}
