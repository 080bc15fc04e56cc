/*
 * Builds a text region data object from its XML, and adjusts a display width so the laid-out text
 * matches a recorded line count. The create method sets the text-block flag and a fresh
 * FlowDocument. It then hands parsing to the deserialization helper, with callbacks that resolve
 * embedded region images from an id-to-path map and record subscript, superscript and font use on
 * the region. The width matcher lays the document out in a RichTextBox at trial widths and counts
 * rendered line visuals until the count equals the stored line count.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Core.MC14Conversion;
    using Valbeza.Controls.Core.Serialization;
    using Valbeza.Controls.ViewModel;
    using Valbeza.PersistentData;

    public static class TextTypeDataObjectsCreator
    {
        private static FlowDocument CreateBackingFlowDocument()
        {
            return new FlowDocument();
        }

        private static BitmapImage GetRegionAsImage(XmlNode region, IDictionary<uint, string> includedRegions, textType converted)
        {
            // The region-id attribute must parse as a uint and be a key of the map; otherwise
            // Parse or the dictionary indexer throws.
            uint regionId = uint.Parse(region.Attributes["region-id"].Value);
            string regionPath = includedRegions[regionId];
            return Wpf.ImageUtils.CreateBitmapImageWithCacheOptions(new Uri(regionPath));
        }

        public static textType CreateTextDataObjectFromMC14Xml(XmlNode content, IDictionary<uint, string> includedRegionsFileNames, DataObjectHelper dataObjectHelper, int[] lines)
        {
            DebugTools.DevAssert(lines != null);

            textType textDataObject = new textType();

            XmlElement text = content["text"];
            if (text != null)
            {
                string useWidthString = text.GetAttribute("use-page-width");
                var converter = new XmlBooleanConverter();
                textDataObject.istextblock = (Boolean)converter.ConvertFromString(useWidthString);
            }
            

            // Must come before DeserializeText, because its helper reads the region's Document
            // when it is constructed.
            textDataObject.Document = CreateBackingFlowDocument();

            TextRegionMC14DeserializationHelper.DeserializeText(text,
                                                                dataObjectHelper,
                                                                x => GetRegionAsImage(x, includedRegionsFileNames, textDataObject),
                                                                textDataObject,
                                                                style => LogAppliedStyle(style, textDataObject));

            // The stored line count is the number of entries in lines, not their values.
            textDataObject.VisualNumberOfLines = lines.Length;

            return textDataObject;
        }

        private static void LogAppliedStyle(Mathcad14TextStyle style, textType region)
        {
            switch (style.Variants)
            {
                case FontVariants.Subscript:
                    region.AddAnnotation(MC14ConversionAnnotationType.MC14_ESB_SUBSCRIPT_IN_TEXT_REGION);
                    break;
                case FontVariants.Superscript:
                    region.AddAnnotation(MC14ConversionAnnotationType.MC14_ESB_SUPERSCRIPT_IN_TEXT_REGION);
                    break;
            }

            // Every applied style adds its font family name, whatever its variant.
            region.AddFontName(style.FontFamily.ToString());
        }

        /// <summary>
        /// Checks all direct children before descending into any of them, and matches on the
        /// runtime type's short name, which also finds non-public WPF types; returns null if
        /// nothing matches.
        /// </summary>
        private static DependencyObject GetFirstVisualDescendentOfNamedType(DependencyObject root, string typeName)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            DependencyObject[] children = new DependencyObject[childrenCount];
            for (int childIndex = 0; childIndex < childrenCount; childIndex++)
            {
                children[childIndex] = VisualTreeHelper.GetChild(root, childIndex);
                if (children[childIndex].GetType().Name.Equals(typeName))
                {
                    return children[childIndex];
                }
            }
            for (int childIndex = 0; childIndex < childrenCount; childIndex++)
            {
                DependencyObject result = GetFirstVisualDescendentOfNamedType(children[childIndex], typeName);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts every match in the subtree below root, but not root itself.
        /// </summary>
        private static int CountVisualDescendentsOfType(DependencyObject root, string typeName)
        {
            int count = 0;
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            for (int childIndex = 0; childIndex < childrenCount; childIndex++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, childIndex);
                if (child.GetType().Name.Equals(typeName))
                {
                    count++;
                }
                count += CountVisualDescendentsOfType(child, typeName);
            }
            return count;
        }

        public static int GetRichTextBoxLineCount(RichTextBox richTextBox, double width)
        {
            DebugTools.DevAssert(!double.IsNaN(width) && width > 0);

            // force rendering of layout
            Wpf.WpfUtils.ForceRendering(richTextBox, new Size(width, 1000000));

            // layout must be valid now
            DebugTools.DevAssert(richTextBox.Document.ContentStart.HasValidLayout);

            // get total line count of draw area
            DependencyObject flowDocumentView = GetFirstVisualDescendentOfNamedType(richTextBox, "FlowDocumentView");
            // Each LineVisual under the document view is one rendered line, so their count is the
            // line count at this width.
            int totalVisualLines = CountVisualDescendentsOfType(flowDocumentView, "LineVisual");

            return totalVisualLines;
        }

        public static double MatchWidthToNumberOfLines(textType textRegion, double originalWidth)
        {
            // we need to do layout pass to find out length of text region
            if (textRegion.VisualNumberOfLines == 0)
            {
                // With a stored count of 0, no layout is done and the width is returned unchanged.
                return originalWidth;
            }

            double requestedTextBoxWidth = originalWidth + 4; // add 4 device independent pixels
            RichTextBox rtb = new RichTextBox(textRegion.Document);

            int lineCountAtOriginalWidth = GetRichTextBoxLineCount(rtb, requestedTextBoxWidth);

            if (lineCountAtOriginalWidth != textRegion.VisualNumberOfLines)
            {
                // More lines than stored means the text wraps too often, so the width is
                // increased; fewer lines means the width is decreased.
                bool needNarrowerText = lineCountAtOriginalWidth > textRegion.VisualNumberOfLines;
                int iterationFactor = 1;
                // Stops at the first width where the count is no longer above (or below) the
                // target, which can step past it, or when the step counter reaches 51.
                while ((needNarrowerText
                            ? lineCountAtOriginalWidth > textRegion.VisualNumberOfLines
                            : lineCountAtOriginalWidth < textRegion.VisualNumberOfLines)
                       && iterationFactor < 51)
                {
                    double adjustmentFactor = (needNarrowerText ? 1 : -1) * 0.02 * iterationFactor;
                    // Each step moves a further 2% of the original width; for example, widening
                    // from 200 gives 208, 212 and so on up to 404 at step 50, and narrowing
                    // reaches 4 at step 50.
                    requestedTextBoxWidth = 4 + (originalWidth * (1 + adjustmentFactor));
                    lineCountAtOriginalWidth = GetRichTextBoxLineCount(rtb, requestedTextBoxWidth);
                    iterationFactor++;
                }
                if (iterationFactor == 51)
                {
                    // When the counter hits 51, the stored count is replaced by the count at the
                    // original width, without the 4-pixel margin, and that width is returned.
                    textRegion.VisualNumberOfLines = GetRichTextBoxLineCount(rtb, originalWidth);
                    return originalWidth;
                }
            }
            // The matched width is returned rounded to float precision.
            return (float)requestedTextBoxWidth;
        }
    }
}
