/*
 * Holds the pieces of a converted worksheet as settable properties: calculation and presentation
 * settings, plus separate region lists for the main sheet, the header and the footer.
 */
using System.Collections.Generic;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXSerializer
{
    #region Converted Document

    public struct ConvertedDocument
    {
        #region Public Properties

        public calculation CalculationSettings { get; set; }
        public presentation PresentationSettings { get; set; }
        public List<worksheetRegionType> Regions { get; set; }
        public List<headerFooterRegionType> HeaderRegions { get; set; }
        public List<headerFooterRegionType> FooterRegions { get; set; }

        #endregion
    }

    #endregion

}
