/*
 * Converts between an area region that holds child regions and a flat list of regions.
 * ProduceRegionsListFromArea flattens an area. It puts a begin marker paragraph at the area's top,
 * moves each child down by that marker's height, adds an end marker below, and reports the
 * markers' combined height so the caller can push later regions down. CreateAreaFromRegionsList
 * goes the other way. It moves the listed regions into a new area, drops page breaks and puts the
 * area at the front of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.PersistentData;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using System.Windows.Documents;

namespace Valbeza.PersistentDataObjects
{
    public static class AreaTypeCreator
    {
        const string AreaFontFamilyName = "Mathcad UniMath";
        /// <summary>
        /// Marker texts for the start and end of a flattened area; {0} receives the area name.
        /// </summary>
        const string AreaBeginString = "---\u2193 {0} ---";
        const string AreaEndString = "---\u2191 {0} ---";

        /// <summary>
        /// Wraps text in a text-block region whose FlowDocument carries the font. The height is
        /// measured from that document, so the paragraph reserves the space its text takes. A
        /// non-null annotation is attached to the text itself.
        /// </summary>
        private static worksheetRegionType CreateParagraph(string text, string fontFamily, MC14ConversionAnnotationType? annotation)
        {
            var doc = new FlowDocument { FontFamily = new FontFamily(fontFamily) };
            new TextRange(doc.ContentStart, doc.ContentEnd).Text = text;

            textType textType = new textType { 
                istextblock = true
            ,   Document = doc 
            };

            var paragraphRegion = new worksheetRegionType()
            {
                Item = textType
            };

            paragraphRegion.SetWidth(624); // unit less
            paragraphRegion.SetHeight(ConverterUtils.GetTextRegionHeight(doc));

            if( annotation.HasValue)
            {
                textType.AddAnnotation(annotation.Value);
            }  

            return paragraphRegion;
        }

        /// <summary>
        /// Returns begin marker, shifted children, end marker, in that order. Example: area top 100
        /// and a begin marker 20 high give offsetY 120, so a child at Y 10 moves to 130. An
        /// expanded area 300 high puts the end marker at 420, and a collapsed one puts it at 120.
        /// offsetYToAdd is the two marker heights added together.
        /// </summary>
        public static IList<worksheetRegionType> ProduceRegionsListFromArea(worksheetRegionType areaRegion, out double offsetYToAdd)
        {
            string areaName = string.Empty;
            var area = (AreaType)areaRegion.Item;
            bool isCollapsed = area.IsCollapsed;
            string areaBegin = string.Format(AreaBeginString, areaName);
            // Only the begin marker carries this annotation, which records whether the area was
            // collapsed or expanded.
            var annotation = isCollapsed ? MC14ConversionAnnotationType.LostCollapsedAreaInfo : MC14ConversionAnnotationType.LostExpandedAreaInfo;
            worksheetRegionType beginTextRegion = CreateParagraph(areaBegin, AreaFontFamilyName, annotation);
            beginTextRegion.convertedfrom = applicationVersionType.worksheet20;
            beginTextRegion.convertedfromSpecified = true;

            beginTextRegion.Location = new Point(0, areaRegion.top);

            double offsetY = beginTextRegion.height + areaRegion.top;

            string areaEnd = string.Format(AreaEndString, areaName);

            worksheetRegionType endTextRegion = CreateParagraph(areaEnd, AreaFontFamilyName, null);
            endTextRegion.convertedfrom = applicationVersionType.worksheet20;
            endTextRegion.convertedfromSpecified = true;
                double offsetHeight;
                // A collapsed area takes no height, so the end marker sits right after the begin
                // marker.
                offsetHeight = isCollapsed ? 0 : areaRegion.height;
                endTextRegion.Location = new Point(0, offsetY + offsetHeight);

            var resultRegions = new List<worksheetRegionType>();

            foreach (var areaChild in area.Regions)
            {
                areaChild.Location = new Point(areaChild.Location.X, areaChild.Location.Y + offsetY);
                resultRegions.Add(areaChild);
            }

            resultRegions.Insert(0, beginTextRegion);
            resultRegions.Insert(resultRegions.Count, endTextRegion);
            

            // Every returned region, markers included, gets the source area region as
            // S11NProvider.
            resultRegions.Each((areaChild) => areaChild.S11NProvider = areaRegion);

            offsetYToAdd = beginTextRegion.height + endTextRegion.height;

            return resultRegions;
        }

        /// <summary>
        /// Edits the list in place. Every region it held is removed, non-page-break regions become
        /// the area's children, and page breaks are dropped. The new area region is then inserted
        /// at index 0 with the given height and collapse state.
        /// </summary>
        public static void CreateAreaFromRegionsList(string areaName, IList<worksheetRegionType> regions, double areaTop, double areaHeight, bool isLocked, bool isCollapsed)
        {
            // Locked and collapsed must not both be true.
            DebugTools.DevAssert(!isLocked || !isCollapsed);

            AreaType areaType = new AreaType();

            worksheetRegionType areaRegion = new worksheetRegionType
            {
                Item = areaType,
                Location = new Point(0, areaTop),
                convertedfrom = applicationVersionType.worksheet20,
                convertedfromSpecified = true
            };

            double offsetY = isCollapsed ? 0 : areaTop; //in W3 we save the area offset before the collapsed area

            List<worksheetRegionType> leftoverRegions;
            IEnumerable<worksheetRegionType> areaRegions = GetAreaRegions(regions, out leftoverRegions, areaRegion, offsetY);
            
            areaType.regions = areaRegions.ToArray();

            foreach (var leftoverRegion in leftoverRegions)
            {
                regions.Remove(leftoverRegion);
            }
            foreach (var areaChild in areaRegions)
            {
                regions.Remove(areaChild);
            }

            areaRegion.SetHeight(areaHeight);
            areaType.IsCollapsed = isCollapsed;

            regions.Insert(0, areaRegion);
        }

        /// <summary>
        /// Page breaks go to the out list unchanged. All other regions move up by addedY and take
        /// the area region as S11NProvider. Example: addedY 200 moves a region at Y 250 to 50.
        /// </summary>
        private static IEnumerable<worksheetRegionType> GetAreaRegions(IEnumerable<worksheetRegionType> regions, out List<worksheetRegionType> pageBreakRegionsInArea, worksheetRegionType converterArea, double addedY)
        {
            pageBreakRegionsInArea = new List<worksheetRegionType>();
            List<worksheetRegionType> resultRegions = new List<worksheetRegionType>();
            foreach (var region in regions)
            {
                if (ConverterUtils.IsPageBreak(region))
                {
                    pageBreakRegionsInArea.Add(region);
                }
                else
                {
                    region.Location = new Point(region.Location.X, region.Location.Y - addedY);
                    region.S11NProvider = converterArea;
                    resultRegions.Add(region);
                }
            }

            return resultRegions;
        }
    }
}
