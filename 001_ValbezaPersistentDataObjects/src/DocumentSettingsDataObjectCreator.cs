/*
 * Reads a settings XML element into presentation and calculation data objects, plus lists of
 * header and footer regions. Text styles are loaded into the helper's style dictionary first. The
 * presentation and calculation child elements are then found by tag name in the worksheet
 * namespace, and each is passed to its own creator together with the same helper. Last, a
 * dimensions creator is given the whole settings element.
 */
namespace Valbeza.PersistentDataObjects
{
    using System.Xml;
    using Valbeza.Controls.Core.MC14Conversion;
    using Valbeza.Controls.ViewModel;
    using Valbeza.PersistentData;
    using System.Collections.Generic;

    public class DocumentSettingsDataObjectCreator
    {
		public static void ReadDocumentSettings( XmlElement settingDataAsXml,
												 DataObjectHelper dataObjectHelper,
                                                 IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagePaths,
                                                 out presentation presentation,
                                                 out calculation calculation,
                                                 out List<headerFooterRegionType> headerRegions,
                                                 out List<headerFooterRegionType> footerRegions)
		{
            Mathcad14TextStyle.LoadTextStylesFromXml(settingDataAsXml, dataObjectHelper.MC14TextStyles);

            // Takes the first matching descendant; if there is none, the list indexer gives null,
            // and that null is passed to the creator as is.
            XmlElement presentationXmlElement = ((XmlElement)settingDataAsXml.GetElementsByTagName("presentation", "http://schemas.selnozo.com/worksheet30")[0]);
			presentation = PresentationSettingsDataObjectCreator.CreatePresentationSettingsFromMC14Xml(presentationXmlElement,
                                                                                                        dataObjectHelper,
                                                                                                        headerFooterImagePaths,
                                                                                                        out headerRegions,
                                                                                                        out footerRegions);

            XmlElement calculationXmlElement = (XmlElement)settingDataAsXml.GetElementsByTagName("calculation", "http://schemas.selnozo.com/worksheet30")[0];
			calculation = CalculationSettingsDataObjectsCreator.CreateCalculationSettingsFromMC14Xml(calculationXmlElement, dataObjectHelper);

            // Called with the whole settings element; nothing it returns is kept here.
            DimensionsSettingsDataObjectCreator.CreateDimensionsSettingsFromMC14Xml(settingDataAsXml);

        }
    }
}
