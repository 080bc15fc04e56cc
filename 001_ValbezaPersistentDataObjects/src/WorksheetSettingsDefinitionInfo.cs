using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Data structure containing information compatible to Math50-schema.
    /// </summary>
    public class WorksheetSettingsDefinitionInfo
    {
        /// <summary>
        /// gets and sets the xml node containing the Worksheet Settings define 'node' according to Mathcad 14 xml
        /// </summary>
        public XmlNode WorksheetSettingDefineXml { get; set; }

        /// <summary>
        /// gets and sets the height of the equation
        /// </summary>
        public double EquationHeight { get; set; }
    }
}
