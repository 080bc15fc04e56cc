/*
 * Turns the paragraph XML of a text region into WPF flow content in the region's document, and
 * keeps embedded math regions as separate data objects. Callers use only the static
 * DeserializeText, which builds a one-off instance holding the region, its document, an image
 * resolver, an optional style logger and a map of placeholder containers. Paragraphs are walked in
 * order, child nodes become styled runs recursively, and marked paragraphs are grouped into lists.
 * Only after every block is in place are the placeholders turned into caret offsets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    public class TextRegionMC14DeserializationHelper
    {
        #region private members

        private readonly textType _region;
        private readonly DataObjectHelper _dataObjectHelper;
        private readonly FlowDocument _resultingDoc;
        private readonly DelegateFunction1<BitmapImage, XmlNode> _getRegionAsImage;
        private readonly Action<Mathcad14TextStyle> _logAppliedStyleAction;
        /// <summary>
        /// Maps each placeholder container in the document to the embedded region it stands for. It
        /// is filled while runs are built and read once all paragraphs are added.
        /// </summary>
        private readonly Dictionary<InlineUIContainer, textEmbeddedRegionType> _embeddedRegions;
        /// <summary>
        /// Shared empty fallback so style lookups still work when the helper has no style
        /// dictionary.
        /// </summary>
        private static readonly Dictionary<string, Mathcad14TextStyle> EMPTY_TEXT_STYLES_DICTIONARY = new Dictionary<string, Mathcad14TextStyle>();

        private Dictionary<string, Mathcad14TextStyle> TextStyles
        {
            get { return _dataObjectHelper.MC14TextStyles ?? EMPTY_TEXT_STYLES_DICTIONARY; }
        }

        private void FireLogAppliedStyleAction(Mathcad14TextStyle styleArgument)
        {
            if (_logAppliedStyleAction != null)
            {
                _logAppliedStyleAction.Invoke(styleArgument);
            }
        }

        #endregion

        public static void DeserializeText( XmlElement root, 
                                            DataObjectHelper dataObjectHelper,
                                            DelegateFunction1<BitmapImage, XmlNode> getRegionAsImage,
                                            textType region, 
                                            Action<Mathcad14TextStyle> logAppliedStyleAction)
        {
            // Each call gets a fresh instance, so the embedded-region map never carries over from
            // one region to the next.
            TextRegionMC14DeserializationHelper obj = new TextRegionMC14DeserializationHelper(dataObjectHelper, region, getRegionAsImage, logAppliedStyleAction);
            obj.DoDeserializeText(root);
        }

        private TextRegionMC14DeserializationHelper(DataObjectHelper dataObjectHelper, textType region, DelegateFunction1<BitmapImage, XmlNode> getRegionAsImage, Action<Mathcad14TextStyle> logAppliedStyleAction)
        {
            _region = region;
            _dataObjectHelper = dataObjectHelper;
            // The document is read from the region here, so the region's Document must be set
            // before DeserializeText is called.
            _resultingDoc = region.Document;
            _getRegionAsImage = getRegionAsImage;
            _logAppliedStyleAction = logAppliedStyleAction;
            _embeddedRegions = new Dictionary<InlineUIContainer, textEmbeddedRegionType>();
        }

        #region docloader

        private void AddEmbeddedRegion(XmlNode embeddedRegionXml, InlineCollection inlines)
        {
            textEmbeddedRegionType embeddedRegion = null;
            // The image is built even for math regions: its size sets the size of the placeholder,
            // and it is the fallback content if conversion fails.
            Image imageForRegion = GetEmbeddedRegionAsImage(embeddedRegionXml);

            // Only a region whose first child is a math element is converted; any other content
            // goes straight to the image fallback.
            if (embeddedRegionXml.HasChildNodes && embeddedRegionXml.FirstChild.Name.Equals("math"))
            {
                embeddedRegion = new textEmbeddedRegionType();
                try
                {
                    embeddedRegion.Item = MathTypeCreator.CreateFromMathXml(embeddedRegionXml.FirstChild, embeddedRegion, _dataObjectHelper, embeddedRegionXml as XmlElement);
                }
                catch (MC14ConversionLossException ex)
                {
                    embeddedRegion = null;
                    MC14ConversionAnnotationType parsedAnnotation;
                    // Each message is expected to be an annotation enum name; recognised names
                    // become annotations on the region, and the rest are only logged.
                    foreach (string message in ex.Messages)
                    {
                        if (Enum.TryParse(message, out parsedAnnotation))
                            _region.AddAnnotation(parsedAnnotation);
                        else
                        {
                            DebugTools.LogError(string.Format("Unknown annotation in MC14ConversionLossException: {0}", message));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any other failure is logged and treated like a conversion loss, so the image
                    // is used instead.
                    embeddedRegion = null;
                    DebugTools.LogError(string.Format("Unknown exception thrown when converting an embedded region: {0}", e.Message));
                }

            }

            if (embeddedRegion != null)
            {
                // An empty element with the image's size reserves space in the text, and the
                // region is recorded against this container so its offset can be found later.
                InlineUIContainer embeddedIuic = new InlineUIContainer(new FrameworkElement { Width = imageForRegion.Width, Height = imageForRegion.Height });
                inlines.Add(embeddedIuic);
                _embeddedRegions.Add(embeddedIuic, embeddedRegion);
            }
            else
            {
                // Without a converted region, the picture itself is placed inline and the region
                // is annotated as having an embedded object.
                inlines.Add(new InlineUIContainer(imageForRegion));
                _region.AddAnnotation(MC14ConversionAnnotationType.MC14_ESB_EMBEDDED_OLE_DETECTED_IN_TEXT_REGION);
            }

        }

        private void AddTextRunsFromChildNodes(XmlNode node, InlineCollection inlines, Mathcad14TextStyle baseStyle, bool isHyperlink)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.Equals("region"))
                {
                    AddEmbeddedRegion(childNode, inlines);
                }
                else
                {
                    // Each child works on its own new style object built from the inherited one,
                    // then adjusted by the element's name and attributes.
                    Mathcad14TextStyle currentStyle = new Mathcad14TextStyle(baseStyle);
                    currentStyle.SetInlineTextClassProperty(childNode.Name, childNode.Attributes);

                    isHyperlink = isHyperlink || childNode.Name == "link";

                    // Elements with children pass their style down; only leaf nodes produce runs.
                    if (childNode.HasChildNodes)
                    {
                        AddTextRunsFromChildNodes(childNode, inlines, currentStyle, isHyperlink);
                    }
                    else
                    {
                        Run run = new Run(GetElementStringContent(childNode));

                        if (isHyperlink)
                        {
                            // Hyperlink text gets an empty decoration collection in place of any
                            // inherited decorations.
                            currentStyle.TextDecorations = new TextDecorationCollection();
                        }

                        FireLogAppliedStyleAction(currentStyle);
                        currentStyle.ApplyInlineAttr(run);

                        inlines.Add(run);
                    }
                }
            }
        }

        private static string GetElementStringContent(XmlNode element)
        {
            switch (element.Name)
            {
                case "sp":
                    // Without a count attribute, a space element yields one space.
                    int count = 1;
                    XmlAttribute countAttribute = element.Attributes["count"];
                    // An unparsable count leaves TryParse's result of 0, which gives an empty
                    // string once the error is logged.
                    if (countAttribute != null && !int.TryParse(countAttribute.Value, out count))
                    {
                        DebugTools.LogError("invalid value for sp.count attribute: " + countAttribute.Value);
                    }
                    // Joining count+1 null entries with a space yields exactly count spaces; for
                    // example, count 3 joins four empty entries into three spaces.
                    return string.Join(" ", new string[count + 1]);

                case "br":
                    return "\n";

                case "tab":
                    return "\t";

                default:
                    return element.InnerText;
            }
        }

        private Image GetEmbeddedRegionAsImage(XmlNode embeddedRegion)
        {
            Image imageForRegion = new Image { Source = _getRegionAsImage(embeddedRegion) };
            try
            {
                // must convert points to device independent pixels
                const float conversionFactor = 4.0f / 3.0f;
                // A height of 36 points becomes 48 device-independent pixels; a missing attribute
                // leaves that dimension unset.
                if (embeddedRegion.Attributes["height"] != null)
                {
                    imageForRegion.Height = conversionFactor * double.Parse(embeddedRegion.Attributes["height"].Value, CultureInfo.InvariantCulture);
                }
                if (embeddedRegion.Attributes["width"] != null)
                {
                    imageForRegion.Width = conversionFactor * double.Parse(embeddedRegion.Attributes["width"].Value, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                // A parse failure is logged and not rethrown; if the height fails, the width is
                // not read either, because the exception skips it.
                DebugTools.LogError("Invalid dimensions for image in text region");
            }

            return imageForRegion;
        }

        #endregion

        private void DoDeserializeText(XmlElement root)
        {
            Valbeza.Core.TextFormat defaultFormat = new Valbeza.Core.TextFormat();
            // Default text formatting is applied to the region before any paragraph is read, even
            // when there are none.
            defaultFormat.ApplyAllTextFormatValuesToControl(_region);

            XmlNodeList paragraphs = root.SelectNodes("ws:p", XmlWorksheetData.Mathcad14NameSpaceManager);
            if (paragraphs.Count < 1)
            {
                // With no paragraphs, nothing is added and the region's embedded regions are left
                // as they were.
                return;
            }

            // When the style dictionary is empty, no paragraph style is looked up and paragraphs
            // get no block formatting.
            bool loadParagraphStyles = TextStyles.Count() > 0;
            BlockCollection resultingBlocks = _resultingDoc.Blocks;
            List currentList = null;

            foreach (XmlNode paragraph in paragraphs)
            {
                Mathcad14TextStyle paragraphStyle = loadParagraphStyles ? GetParagraphStyle(paragraph) : null;

                Paragraph resultingParagraph = new Paragraph();
                AddTextRunsFromChildNodes(paragraph, resultingParagraph.Inlines, paragraphStyle, false);
                if (paragraphStyle != null)
                {
                    paragraphStyle.ApplyBlockAttr(resultingParagraph);
                }

                // Consecutive paragraphs with the same non-None marker share one list; for
                // example, bullet, bullet, plain, bullet gives a two-item list, a paragraph and
                // then a new one-item list. A change of marker also starts a new list.
                if (paragraphStyle != null && paragraphStyle.MarkerStyle != null && paragraphStyle.MarkerStyle.Value != TextMarkerStyle.None)
                {
                    if (currentList == null || currentList.MarkerStyle != paragraphStyle.MarkerStyle.Value)
                    {
                        currentList = new List { MarkerStyle = paragraphStyle.MarkerStyle.Value };
                        resultingBlocks.Add(currentList);
                    }

                    ListItem resultingListItem = new ListItem(resultingParagraph);
                    currentList.ListItems.Add(resultingListItem);
                }
                else
                {
                    currentList = null;
                    resultingBlocks.Add(resultingParagraph);
                }
            }

            // Select is deferred, so ProcessesEmbeddedRegion runs whenever the sequence is
            // enumerated, and by then every container is already in the document.
            IEnumerable<IRegionType> embeddedRegionsInTextSort = _embeddedRegions.Select(ProcessesEmbeddedRegion);

            if (!embeddedRegionsInTextSort.IsNullOrEmpty())
            {
                _region.Regions = embeddedRegionsInTextSort;
            }

        }

        private IRegionType ProcessesEmbeddedRegion(KeyValuePair<InlineUIContainer, textEmbeddedRegionType> pair)
        {
            InlineUIContainer referenceToUiContainerInTextBox = pair.Key;
            int offset;
            try
            {
                offset = textType.GetOffsetToPosition(_resultingDoc, referenceToUiContainerInTextBox.ElementStart);
            }
            catch (ArgumentException e)
            {
                // A container missing from the document is logged and rethrown as a general
                // Exception, with the original kept as the inner exception.
                DebugTools.LogError("Container for embedded region in text is not in the resulting document");
                throw new Exception(e.Message, e);
            }
            textEmbeddedRegionType embeddedRegion = pair.Value;
            embeddedRegion.textcaretposition = offset.ToString(CultureInfo.InvariantCulture);
            return embeddedRegion;
        }

        // Assumes that the paragraph node is a ws:p node
        private Mathcad14TextStyle GetParagraphStyle(XmlNode paragraph)
        {
            Mathcad14TextStyle result = null;
            // A paragraph without a style attribute, or whose style name is not in the dictionary,
            // gets null and so receives no block formatting.
            XmlAttribute styleAttr = paragraph.Attributes["style"];
            if (styleAttr != null)
            {
                Mathcad14TextStyle style;
                if (!TextStyles.TryGetValue(styleAttr.Value, out style))
                {
                    DebugTools.LogError(string.Format("Style {0} not found in dictionary", styleAttr.Value));
                }
                else
                {
                    XElement paragraphElement = XmlHelper.XmlNodeToXElement(paragraph);
                    result = new Mathcad14TextStyle(style);
                    result.ReadBlockAttr(paragraphElement);
                }
            }

            return result;
        }

    }
}
