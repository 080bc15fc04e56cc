/*
 * Converts the presentation section of an MC14 worksheet's XML into a presentation data object,
 * plus separate lists of header and footer regions. CreatePresentationSettingsFromMC14Xml
 * deserializes the results, pageModel, mathRendering and colorModel elements, then CopyConvert
 * builds the math rendering, text rendering and page model. While converting, these methods write
 * settings into the shared DataObjectHelper: highlight color, variable font family and size, page
 * size, orientation and margin type. Header and footer conversion then reads page size and
 * orientation back from that helper, so the page model must be converted first. Each header or
 * footer pane becomes a text region built by loading its RTF into a FlowDocument and, optionally,
 * an image region, placed in three columns across the page width.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using System.Xml.Serialization;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Wpf;
using Valbeza.Xml;


namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Holds only static members; the entry point is CreatePresentationSettingsFromMC14Xml.
    /// </summary>
    public class PresentationSettingsDataObjectCreator
    {
        /// <summary>
        /// Integer paper codes as stored in the MC14 pageModel papercode attribute.
        /// ConvertPaperCode matches the parsed value against these, and both Tabloid and Ledger map
        /// to the Tabloid page size.
        /// </summary>
        public const int DMPAPER_A3 = 8; /* A3 29.7 x 42 cm               */
        public const int DMPAPER_A4 = 9; /* A4 21 x 29.7 cm               */
        public const int DMPAPER_A5 = 11; /* A5 14.8 x 21 cm               */
        public const int DMPAPER_LEDGER = 4; /* Ledger 17 x 11 in             */
        public const int DMPAPER_LEGAL = 5; /* Legal 8.5 x 14 in             */
        public const int DMPAPER_LETTER = 1; /* Letter 8.5 x 11 in            */
        public const int DMPAPER_TABLOID = 3;

        /// <summary>
        /// The initializer converts mathRendering first and pageModel last, and each step records
        /// values on dataObjectHelper. Text rendering reads dataObjectHelper.MC14TextStyles, so the
        /// caller must fill that dictionary before this runs.
        /// </summary>
        private static presentation CopyConvert(MC14presentationMathRendering mc14MathRendering,
            MC14presentationColorModel mc14ColorModel, MC14resultFormatType mc14ResultsFormat, 
            MC14presentationPageModel mc14PageModel, DataObjectHelper dataObjectHelper)
        {
            var presentation = new presentation
            {
                mathRendering = ConvertMathRendering(mc14MathRendering, mc14ColorModel, mc14ResultsFormat, dataObjectHelper),
                textRendering = ConvertTextRendering(dataObjectHelper.MC14TextStyles),
                pageModel =ConvertPageModel(mc14PageModel, dataObjectHelper)
            };
            
            return presentation;
        }

        /// <summary>
        /// Combines the converted font formatting with a result format that ResultFormatTypeCreator
        /// builds from the MC14 results settings.
        /// </summary>
        private static presentationMathRendering ConvertMathRendering(MC14presentationMathRendering mc14MathRendering, 
            MC14presentationColorModel mc14ColorModel, MC14resultFormatType mc14ResultsFormat, DataObjectHelper dataObjectHelper)
        {
            var mathRendering = new presentationMathRendering
            {
                formatting = ConvertFormatting(mc14MathRendering, mc14ColorModel, dataObjectHelper),
                results = ResultFormatTypeCreator.CreateResultFormat(mc14ResultsFormat)
            };

            return mathRendering;
        }

        /// <summary>
        /// Besides building the formatting, this stores the highlight color, font family and font
        /// size on the helper for later use by other converters.
        /// </summary>
        private static mathFormattingType ConvertFormatting(MC14presentationMathRendering mc14MathRendering, MC14presentationColorModel mc14ColorModel, DataObjectHelper dataObjectHelper)
        {
            dataObjectHelper.MC14DefaultHighlightColor = mc14ColorModel.defaulthighlightcolor;
            // Only the first math style is read, as the variables style. An empty mathStyles array
            // throws here.
            MC14presentationMathRenderingMathStyle mc14MathRenderingMathStyle = mc14MathRendering.mathStyles[0];
            string fontFamily = ConvertFontFamily(mc14MathRenderingMathStyle.fontfamily);
            // The helper receives the family after the Courier mapping, so it matches the value
            // written to the formatting.
            dataObjectHelper.MC14VariableStyleFontFamily = fontFamily;
            var formatting = new mathFormattingType
            {
                ForegroundColor = mc14MathRendering.equationcolor,
                FontFamily = fontFamily
            };

            double fontSize;
            // The size string is parsed with the current culture, so "10" gives 10.0. If parsing
            // fails, FontSizeSpecified stays false and the helper keeps its previous size.
            if (double.TryParse(mc14MathRenderingMathStyle.fontsize, out fontSize))
            {
                dataObjectHelper.MC14VariableStyleFontSize= fontSize;
                formatting.FontSize = fontSize;
                formatting.FontSizeSpecified = true;
            }
            else
            {
                DebugTools.DevAssert(false, "MC14 Variables font size could not be parsed to double.");
            }

            return formatting;
        }

        private static presentationTextRendering ConvertTextRendering(Dictionary<string, Mathcad14TextStyle> mc14TextStyles)
        {
            // The text rendering holds just one style, taken from the MC14 "Normal" style. It can
            // be null when that style is missing.
            var presentationTextRendering = new presentationTextRendering(ConvertNormalTextStyle(mc14TextStyles));
            return presentationTextRendering;
        }

        private static presentationTextRenderingTextStyle ConvertNormalTextStyle(Dictionary<string, Mathcad14TextStyle> mc14TextStyles)
        {
            Mathcad14TextStyle normal;
            // Only the "Normal" entry is used; any other MC14 text style is ignored.
            if (mc14TextStyles.TryGetValue("Normal", out normal))
            {
                var normalTextStyle = new presentationTextRenderingTextStyle
                {
                    name = "areaLayoutStyle", //csi9gynuu: areaLayoutStyle is a magic name required for region text implementation
                    fontfamily = ConvertFontFamily(normal.FontFamily.ToString()),
                    fontweight = ConvertFontWeight(normal.FontWeight),
                    fontstyle = ConvertFontStyle(normal.FontStyle),
                    underline = ConvertUnderline(normal.TextDecorations),
                };

                // FontSize and Color are nullable. When they are absent, the corresponding fields
                // keep their defaults.
                if (normal.FontSize != null)
                    normalTextStyle.fontsize = (float)normal.FontSize.Value;

                // A WPF Color formats itself as a "#AARRGGBB" hex string, which becomes the
                // foreground value.
                if (normal.Color != null)
                    normalTextStyle.foreground = normal.Color.Value.ToString();

                return normalTextStyle;

            }

            // A missing Normal style triggers a developer assertion, and then the method returns
            // null instead of throwing.
            DebugTools.DevAssert(false, "Could not find Normal text style, this might possibly be a corrupted worksheet.");
            return null;
        }

        /// <summary>
        /// Returns the XML boolean text "true" or "false", or null when there are no decorations at
        /// all. Any non-null collection that does not compare equal to TextDecorations.Underline,
        /// including an empty one, yields "false".
        /// </summary>
        private static string ConvertUnderline(TextDecorationCollection mc14TextDecorations)
        {
            if (mc14TextDecorations == null)
                return null;

            if(mc14TextDecorations == TextDecorations.Underline)
                return XmlConvert.ToString(true);

            return XmlConvert.ToString(false);
        }

        /// <summary>
        /// Maps a nullable WPF font style onto the math style enum, which is also used for text
        /// styles. Null and Normal give Normal, and Italic gives Italic. Any other style, such as
        /// Oblique, asserts and falls back to Normal.
        /// </summary>
        private static presentationMathRenderingMathStyleFontstyle ConvertFontStyle(FontStyle? mc14Fontstyle)
        {
            if (mc14Fontstyle == null)
                return presentationMathRenderingMathStyleFontstyle.Normal;

            if (mc14Fontstyle == FontStyles.Normal)
                return presentationMathRenderingMathStyleFontstyle.Normal;

            if (mc14Fontstyle == FontStyles.Italic)
                return presentationMathRenderingMathStyleFontstyle.Italic;

            DebugTools.DevAssert(false, $"{mc14Fontstyle} is an unhandled Font Style type");

            return presentationMathRenderingMathStyleFontstyle.Normal;
        }

        /// <summary>
        /// Same pattern as ConvertFontStyle: only Normal and Bold are recognised. A weight such as
        /// SemiBold asserts and becomes Normal.
        /// </summary>
        private static presentationMathRenderingMathStyleFontweight ConvertFontWeight(FontWeight? mc14Fontweight)
        {
            if (mc14Fontweight == null)
                return presentationMathRenderingMathStyleFontweight.Normal;

            if (mc14Fontweight == FontWeights.Normal)
                return presentationMathRenderingMathStyleFontweight.Normal;

            if (mc14Fontweight == FontWeights.Bold)
                return presentationMathRenderingMathStyleFontweight.Bold;

            DebugTools.DevAssert(false, $"{mc14Fontweight} is an unhandled Font Weight type");

            return presentationMathRenderingMathStyleFontweight.Normal;
        }

        /// <summary>
        /// Used for both the math variable font and the Normal text font. Any name other than
        /// "Courier", including null, is returned unchanged.
        /// </summary>
        private static string ConvertFontFamily(string mc14FontfamilyName)
        {
            switch (mc14FontfamilyName)
            {
                case "Courier":
                    // WPF's FontFamily requires a specific font name
                    return "Courier New";
                default:
                    return mc14FontfamilyName;
            }
        }

        /// <summary>
        /// With no page model, a default-constructed object is returned and none of the helper's
        /// page fields are written. Later width and grid calculations then use whatever values the
        /// helper already held.
        /// </summary>
        private static presentationPageModel ConvertPageModel(MC14presentationPageModel mc14PageModel, DataObjectHelper dataObjectHelper)
        {
            if (mc14PageModel == null)
                return new presentationPageModel();

            // Margins, orientation and paper code come from the MC14 model, while grid size and
            // grid visibility are fixed values whatever the input says.
            var presentationPageModel = new presentationPageModel
            {
                margintype = ConvertMarginType(mc14PageModel.margins, dataObjectHelper),
                orientation = ConvertOrientation(mc14PageModel.orientation, dataObjectHelper),
                papercode = ConvertPaperCode(mc14PageModel.papercode, dataObjectHelper),
                gridsize = presentationPageModelGridsize.Item1Div16Inches,
                showgrid = false// alwys false
            };

            return presentationPageModel;
        }

        private static presentationPageModelPapercode ConvertPaperCode(string papercode, DataObjectHelper helper)
        {
            // int.Parse throws on a null or non-numeric code rather than falling back to a
            // default.
            int paperCodeSetting = int.Parse(papercode);

            switch (paperCodeSetting)
            {
                case DMPAPER_A4:
                     helper.PageSize = PageSize.A4;
                     return presentationPageModelPapercode.A4;
                case DMPAPER_A5:
                    helper.PageSize = PageSize.A5;
                    return presentationPageModelPapercode.A5;
                case DMPAPER_A3:
                    helper.PageSize = PageSize.A3;
                    return presentationPageModelPapercode.A3;
                case DMPAPER_LEGAL:
                    helper.PageSize = PageSize.Legal;
                    return presentationPageModelPapercode.Legal;
                case DMPAPER_LETTER:
                    helper.PageSize = PageSize.Letter;
                    return presentationPageModelPapercode.Letter;
                case DMPAPER_TABLOID:
                case DMPAPER_LEDGER:
                    helper.PageSize = PageSize.Tabloid;
                    return presentationPageModelPapercode.Tabloid;
                // An unrecognised numeric code is treated as Letter, on both the helper and the
                // result.
                default:
                    helper.PageSize = PageSize.Letter;
                    return presentationPageModelPapercode.Letter;
            }
        }

        private static presentationPageModelOrientation ConvertOrientation(MC14presentationPageModelOrientation orientation, DataObjectHelper helper)
        {
            switch (orientation)
            {
                case MC14presentationPageModelOrientation.landscape:
                    helper.Orientation = PageOrientation.Landscape;
                    return presentationPageModelOrientation.Landscape;
                case MC14presentationPageModelOrientation.portrait:
                    helper.Orientation = PageOrientation.Portrait;
                    return presentationPageModelOrientation.Portrait;
                // Other orientation values return Landscape without updating helper.Orientation.
                default:
                    return presentationPageModelOrientation.Landscape;
            }
        }

        private static presentationPageModelMargintype ConvertMarginType(MC14presentationPageModelMargins margins, DataObjectHelper helper)
        {
            presentationPageModelMargintype marginType;
            // Margin sums are divided by 72 to get inches. For example, left and right of 108 give
            // 216 / 72 = 3.0 inches, and top and bottom of 90 give 2.5 inches; both are at least 2
            // but below 4, so the result is Type2.
            double horizontalMarginsAsDecimalInches = (margins.left + margins.right)/ 72.0;
            double verticalMarginsAsDecimalInches = (margins.top + margins.bottom) / 72.0;
            // Both the horizontal and the vertical sums must reach a threshold for a type to
            // apply. If either sum is below 2 inches, the result is Type1.
            if (horizontalMarginsAsDecimalInches >= 4.0 && verticalMarginsAsDecimalInches >= 4.0)
            {
                marginType = presentationPageModelMargintype.Type3;
                helper.MarginType = PageMarginType.Type3;
            }
            else if (horizontalMarginsAsDecimalInches >= 2.0 &&  verticalMarginsAsDecimalInches >= 2.0)
            {
                marginType = presentationPageModelMargintype.Type2;
                helper.MarginType = PageMarginType.Type2;
            }
            else
            {
                marginType = presentationPageModelMargintype.Type1;
                helper.MarginType = PageMarginType.Type1;
            }

            return marginType;
        }

        /// <summary>
        /// Placement data for one pane: its header or footer slot, its column index (0 left, 1
        /// center, 2 right), the full-width flag, and the page width and grid cell size taken from
        /// the helper's page settings.
        /// </summary>
        private struct LocationInfo
        {
            internal Mathcad14HeaderFooterType type;
            internal int index;
            internal bool useFullWidth;
            internal double pageWidth;
            internal double gridCellSize;
        }

        private static headerFooterRegionType ConvertHFPaneText(string hfPaneText, LocationInfo locationInfo)
        {
            // We do not support graphics in the text thus we might reuse the graphical regions
            if (hfPaneText.Contains(@"\{image\}"))
                hfPaneText = hfPaneText.Replace(@"\{image\}", "");

            // The RTF string is encoded with Encoding.Default, written to a memory stream and
            // loaded into a TextRange covering the new FlowDocument. The position is reset to 0 so
            // that Load reads from the start of the stream.
            var mc14FlowDocument = new FlowDocument();
            var documentContent = new TextRange(mc14FlowDocument.ContentStart, mc14FlowDocument.ContentEnd);
            using (var stream = new MemoryStream())
            {
                stream.Write(Encoding.Default.GetBytes(hfPaneText), 0, hfPaneText.Length);
                stream.Position = 0;
                documentContent.Load(stream, DataFormats.Rtf);
            }

            //return if RTF content is empty
            if (string.IsNullOrEmpty(documentContent.Text) || (documentContent.Text.Equals("\r\n")))
                return null;

            // The height is measured from the loaded document, whereas the width comes only from
            // the column layout.
            double regionHeight = ConverterUtils.GetTextRegionHeight(mc14FlowDocument);
            // Without full width, each pane gets one third of the page. For example, a page width
            // of 720 gives 240.
            double regionWidth = locationInfo.useFullWidth
                ? locationInfo.pageWidth
                : locationInfo.pageWidth/(double)3;
            
            // Columns start at index times one third of the width, so with 720 the left edges are
            // 0, 240 and 480. With full width, every pane starts at 0 and spans the page.
            var regionLeft = locationInfo.useFullWidth
                ? 0
                : locationInfo.pageWidth*locationInfo.index/(double)3;

            // Every region is placed one grid cell down from the top.
            var headerFooterRegion = new headerFooterRegionType
            {
                Item = new textType()
                {
                    Document = mc14FlowDocument,
                },
                top = (float)locationInfo.gridCellSize,
                left = (float)regionLeft
            };

            // Size is set on the region wrapper through SetWidth and SetHeight.
            headerFooterRegion.SetWidth((float)regionWidth);
            headerFooterRegion.SetHeight((float)regionHeight);

            return headerFooterRegion;
        }

        private static headerFooterRegionType ConvertHFPaneImage(IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap, LocationInfo info)
        {
            // The map is keyed by pane slot, not by the image id. A slot missing from the map
            // throws KeyNotFoundException.
            string path = headerFooterImagesMap[info.type];
            var bitmapImage = ImageUtils.CreateBitmapImageWithCacheOptions(new System.Uri(path));
            //scale the image size by 4/3
            double imageWidth = bitmapImage.Width * (4f / 3f);
            // For example, a bitmap 96 wide becomes a region 128 wide.
            double imageHeight = bitmapImage.Height * (4f / 3f);

            //CSI-9ac4a80d: Region is located at left top corner of each column.  Because the last column has the biggest width
            //we should adjust the position calculation base on the image width.
            double regionLeft = info.useFullWidth
                ? 0
                : (info.pageWidth - imageWidth - info.gridCellSize) * info.index / (double)2;

            // regionLeft splits the space left after the image and one grid cell into halves. With
            // width 720, image 128 and cell 12, that gives (720 - 128 - 12) / 2 = 290, so left
            // edges are 0, 290 and 580, and the right image ends at 708.
            var imageType = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(path);

            var headerFooterRegion = new headerFooterRegionType
            {
                Item = imageType,
                //csi9gynuu: must be inside headerFooterRegionType as the width and height 
                //csi9gynuu: of the data object are ignored in headerFooterRegionType.
                top = (float)info.gridCellSize,
                left = (float)regionLeft
            };
            // As with text regions, the region size comes from the scaled bitmap, not from the
            // picture object.
            headerFooterRegion.SetWidth((float)imageWidth);
            headerFooterRegion.SetHeight((float)imageHeight);
            return headerFooterRegion;
        }

        /// <summary>
        /// A null pane adds nothing. Otherwise the text region is added before the image region, so
        /// a pane can add zero, one or two entries to the shared regions list.
        /// </summary>
        private static void ConvertHFPane(headerFooterPaneType hfPane, LocationInfo locationInfo, 
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap, IList<headerFooterRegionType> regions)
        {
            // Only the first string of the Text array is converted; any further entries are
            // ignored.
            if (hfPane != null)
            {
                //convert the text first
                if (hfPane.Text != null && !string.IsNullOrEmpty(hfPane.Text[0]))
                {
                    var textRegion = ConvertHFPaneText(hfPane.Text[0], locationInfo);
                    if (textRegion != null)
                        regions.Add(textRegion);
                }
                //convert the image if we need to
                if (hfPane.image != null && !string.IsNullOrEmpty(hfPane.image.itemidref) && headerFooterImagesMap != null)
                {
                    var imageRegion = ConvertHFPaneImage(headerFooterImagesMap, locationInfo);
                    if (imageRegion != null)
                        regions.Add(imageRegion);
                }
            }
        }

        /// <summary>
        /// Builds one list for either the header or the footer by walking its three panes in column
        /// order. hf is dereferenced directly, so a null header or footer throws.
        /// </summary>
        private static List<headerFooterRegionType> CollectHFObjects(headerFooterType hf, bool isHeader, 
            double pageWidth, double gridCellSize, IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap)
        {
            var headerFooterRegions = new List<headerFooterRegionType>();
            //the list must be in order left, center then right pane
            var hfPanes = new[] { hf.left, hf.center, hf.right };
            //collect the objects from header or footer
            var panes = isHeader ?
                new [] { Mathcad14HeaderFooterType.HeaderLeft, Mathcad14HeaderFooterType.HeaderCenter, Mathcad14HeaderFooterType.HeaderRight}:
                new []{Mathcad14HeaderFooterType.FooterLeft, Mathcad14HeaderFooterType.FooterCenter, Mathcad14HeaderFooterType.FooterRight}; 
            // The loop index is used both to pick the matching slot type and as the column index
            // that determines horizontal position.
            for (int i = 0; i < hfPanes.Length; i++)
            {
                var info = new LocationInfo
                {
                    type = panes[i],
                    index = i,
                    useFullWidth = hf.usefullpagewidth,
                    pageWidth = pageWidth,
                    gridCellSize = gridCellSize
                };
                ConvertHFPane(hfPanes[i], info, headerFooterImagesMap, headerFooterRegions);
            }

            return headerFooterRegions;
        }

        /// <summary>
        /// Returns null for a null element, which lets callers pass a possibly missing element
        /// straight through. The result still has to be cast to the serializer's type.
        /// </summary>
        internal static object DeserializeXmlElementToObjectData(XmlSerializer xmlSerializer, XmlElement element)
        {
            if (element == null)
                return null;

            using (var reader = new XmlNodeReader(element))
            {
                return xmlSerializer.Deserialize(reader);
            }
        }
        
        /// <summary>
        /// The out lists are null when the pageModel element is absent, and otherwise hold the
        /// header and footer regions in pane order.
        /// </summary>
        public static presentation CreatePresentationSettingsFromMC14Xml(XmlElement presentationXml, DataObjectHelper dataObjectHelper,
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagesMap, 
            out List<headerFooterRegionType> headerRegions, out List<headerFooterRegionType> footerRegions)
        {
            // GetElementsByTagName searches all descendants in the worksheet namespace, and only
            // the first match is used. When no element matches, indexing the list yields null and
            // the deserialized object is null.
            XmlElement resultFormatXmlElement =
                (XmlElement)presentationXml.GetElementsByTagName("results", XmlWorksheetData.Worksheet30Namespace)[0];
            MC14resultFormatType mc14ResultFormatType = (MC14resultFormatType)DeserializeXmlElementToObjectData(MC14resultFormatType.XmlSerializer, resultFormatXmlElement);

            XmlElement pageModelXmlElement =
                (XmlElement)presentationXml.GetElementsByTagName("pageModel", XmlWorksheetData.Worksheet30Namespace)[0];
            MC14presentationPageModel mc14PagePageModel = (MC14presentationPageModel)DeserializeXmlElementToObjectData(MC14presentationPageModel.XmlSerializer, pageModelXmlElement);

            XmlElement mathRenderingXmlElement =
                (XmlElement)presentationXml.GetElementsByTagName("mathRendering", XmlWorksheetData.Worksheet30Namespace)[0];
            MC14presentationMathRendering mc14MathRendering = (MC14presentationMathRendering)DeserializeXmlElementToObjectData(MC14presentationMathRendering.XmlSerializer, mathRenderingXmlElement);
            XmlElement colorModelXmlElement =
                (XmlElement)presentationXml.GetElementsByTagName("colorModel", XmlWorksheetData.Worksheet30Namespace)[0];
            MC14presentationColorModel mc14ColorModel = (MC14presentationColorModel)DeserializeXmlElementToObjectData(MC14presentationColorModel.XmlSerializer, colorModelXmlElement);
            // This call must come before the width and grid size lookups below, because converting
            // the page model is what sets the helper's PageSize and Orientation.
            presentation presentation = CopyConvert(mc14MathRendering, mc14ColorModel, mc14ResultFormatType, mc14PagePageModel, dataObjectHelper);

            //convert header and footer regions from HNF objects
            double pageWidth = PageLayoutConstants.GetHFWidth(dataObjectHelper.PageSize, dataObjectHelper.Orientation);
            // The header and footer width depends on both page size and orientation, while the
            // grid cell size depends on page size alone. Both values are shared by all six panes.
            double gridCellSize = PageLayoutConstants.GetHFGridCellSize(dataObjectHelper.PageSize);
            //initialize the parameters
            headerRegions = null;
            footerRegions = null;
            // The header and footer come from the page model's own properties, so without it both
            // out lists stay null rather than empty.
            if (mc14PagePageModel != null)
            {
                headerRegions = CollectHFObjects(mc14PagePageModel.header, true, pageWidth, gridCellSize, headerFooterImagesMap);
                footerRegions = CollectHFObjects(mc14PagePageModel.footer, false, pageWidth, gridCellSize, headerFooterImagesMap);
            }

            return presentation;
        }

    }
}
