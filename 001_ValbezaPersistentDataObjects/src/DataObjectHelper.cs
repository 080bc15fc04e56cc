/*
 * Holds conversion settings in one mutable object: text styles by name, worksheet setting
 * definitions, variable style font, page layout and a default highlight color.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Transient class containing fields needed for global and CP inner transformations.
    /// </summary>
    public class DataObjectHelper
    {
        /// <summary>
        /// The read-only property returns this same dictionary, so callers add styles to it rather
        /// than replace it.
        /// </summary>
        private Dictionary<string, Mathcad14TextStyle> _textStyles = new Dictionary<string, Mathcad14TextStyle>();

        public Dictionary<string, Mathcad14TextStyle> MC14TextStyles
        {
            get { return _textStyles; }
        }

        /// <summary>
        /// GetMaxEquationHeightInWorksheetSettings throws if it is given this list while it is
        /// empty.
        /// </summary>
        public List<WorksheetSettingsDefinitionInfo> WorksheetSettings = new List<WorksheetSettingsDefinitionInfo>();

        /// <summary>
        /// Null means no variable style font size has been set.
        /// </summary>
        public double? MC14VariableStyleFontSize = null;

        public string MC14VariableStyleFontFamily { get; set; }

        public PageSize PageSize { get; set; }

        public PageOrientation Orientation { get; set; }

        public PageMarginType MarginType { get; set; }

        /// <summary>
        /// Application default highlight color.
        /// </summary>
        public string MC14DefaultHighlightColor { get; set; }
   }
}
