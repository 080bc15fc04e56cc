using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Provides help methods for automatic creation and translation of prime spectable data objects,
    /// e.g. which force special layout constants and are compatible to prime.
    /// </summary>
    public static class SpecTableTypeDataObjectsCreator
    {
        /// <summary>
        /// Used for single row and column spectable in prime.
        /// </summary>
        private const string DefaultRowsAndColumn = "1";

        /// <summary>
        /// Namespace of the math elements created for the spectable cells.
        /// </summary>
        private const string Math50Namespace = "http://schemas.worksheet-math.example/math50";

        /// <summary>
        /// Multiplicator needed to scale up MC14 equation content area to prime.
        /// </summary>
        public const double MC14ToPrimeScaleFactor = 1.45;

        /// <summary>
        /// Creates RegionType worksheetRegionType from given set of
        /// Worksheet Setting definitions.
        /// </summary>
        /// <param name="worksheetSettings">
        /// List containing xml nodes with 'define's from a MC14 default worksheet.
        /// May also contain nodes 'undefine' and 'ruledef'.
        /// </param>
        /// <returns>prime spectable filled with given 'define's.</returns>
        public static worksheetRegionType CreateSpecTableFromWorksheetSettings(
            List<WorksheetSettingsDefinitionInfo> worksheetSettings)
        {
            var mathDefines = CreateMathTypeArraysFromWorksheetSettingsDefines(worksheetSettings);

            // prime requires at least one column and row as specifiers in SpecTable
            var specTable = new worksheetRegionTypeSpectable { math = mathDefines.ToArray() };
            specTable.AddMC14ConversionLossAnnotations(
                MC14ConversionAnnotationType.String_conversion_note_NotationDefaults);

            var specTableRegion = new worksheetRegionType()
                    {
                        Location = new Point(0, 0),
                        Item = specTable
                    };

            return specTableRegion;
        }

        /// <summary>
        /// Get's the height of the maximum equation.
        /// </summary>
        /// <param name="worksheetSettings">Worksheet settings info Im 14</param>
        /// <returns>double</returns>
        public static double GetMaxEquationHeightInWorksheetSettings(List<WorksheetSettingsDefinitionInfo> worksheetSettings)
        {
            // Max throws on an empty list, so callers need at least one setting.
            return worksheetSettings.Max(equation => equation.EquationHeight);
        }

        #region utility functions

        /// <summary>
        /// Creates mathType objects from given 'define's. This is basically 
        /// a workaround for an incompatibility of Prime to MC14 XML-schema.
        /// </summary>
        /// <param name="defines"> List of WorksheetSettingsDefinitionInfo structures,
        /// containing xml-string from MC14.
        /// </param>
        /// <returns>List of mathTypes processed for compatibility with Prime</returns>
        private static IList<mathType> CreateMathTypeArraysFromWorksheetSettingsDefines(
            IEnumerable<WorksheetSettingsDefinitionInfo> defines)
        {
            var iList = new List<mathType>();
            foreach (var define in defines)
            {
                // The node is cloned because the correction appends a child to it, which leaves
                // the settings' original XML untouched.
                iList.Add(CorrectXmlForWorksheetSettingDefine(define.WorksheetSettingDefineXml.Clone()));
            }

            return iList;
        }

        /// <summary>
        /// Corrects given xmlNodes from MC14 to pass schema-validation for Prime.
        /// </summary>
        /// <param name="node">xmlNode from MC14</param>
        /// <returns>Corrected mathType which represents a 'define' element.</returns>
        private static mathType CorrectXmlForWorksheetSettingDefine(XmlNode node)
        {
            var xmlNodeList = node == null ? null : node.ChildNodes;
            // A malformed define is logged and returned unchanged inside the mathType, so no
            // exception is raised.
            if (xmlNodeList == null || node.LocalName != "define" || xmlNodeList.Count != 2)
            {
                DebugTools.LogAssert(false, "Worksheet Setting Define was of incorrect format");
            }
            else
            {
                // The second child of a define is its value. The wrapped copy is appended, which
                // moves realNode out of its place, so the define keeps exactly two children.
                var realNode = xmlNodeList[1];
                var enwrappedNode = CreateEnwrappedApplyNode(realNode);
                node.AppendChild(enwrappedNode);
            }

            return new mathType() {InnerXml = new[] {node} };
        }

        /// <summary>
        /// Adds nodes for 'apply'->'scale'->'matrix'->Formula-XML.
        /// Strips Prime incompatibility from MC14 xml and allows xml
        /// to pass schema-validation in Prime.
        /// </summary>
        /// <param name="realNode">
        /// Xml node containing the spectable cell, e.g. a formula.
        /// </param>
        /// <returns>Compatible xmlNode</returns>
        internal static XmlNode CreateEnwrappedApplyNode(XmlNode realNode)
        {
            var parentDoc = realNode.OwnerDocument;
            var apply = XmlWorksheetData.CreateMLElement(parentDoc, "apply", Math50Namespace);
            var scale = XmlWorksheetData.CreateMLElement(parentDoc, "scale", Math50Namespace);
            var matrix = XmlWorksheetData.CreateMLElement(parentDoc, "matrix", Math50Namespace);
            var attrRows = parentDoc.CreateAttribute("rows");
            attrRows.Value = DefaultRowsAndColumn;
            var attrCols = parentDoc.CreateAttribute("cols");
            attrCols.Value = DefaultRowsAndColumn;
            matrix.Attributes.Append(attrRows);
            matrix.Attributes.Append(attrCols);
            // Appending realNode moves it out of its current parent into the single 1 by 1 matrix.
            matrix.AppendChild(realNode);
            var placeholder = XmlWorksheetData.CreateMLElement(parentDoc, "placeholder", Math50Namespace);
            // The child order scale, matrix, placeholder is the order the apply is built in here,
            // so it has to stay as it is.
            apply.AppendChild(scale);
            apply.AppendChild(matrix);
            apply.AppendChild(placeholder);
            return apply;
        }
        #endregion
    }
}
