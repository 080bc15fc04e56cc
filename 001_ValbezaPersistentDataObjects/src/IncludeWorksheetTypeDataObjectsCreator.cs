/*
 * Builds an include-worksheet data object that refers to a file path and fills its other fields
 * with fixed defaults.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Controls.Core.MC14Conversion;
    using Controls.Core.Serialization;
    using PersistentData;

    public static class IncludeWorksheetTypeDataObjectsCreator
    {
        public static includeWorksheetType CreateMC14IncludeWorksheetDataObject(string filePath)
        {
            // The path is stored unchecked. The last-saved date is the maximum DateTime in
            // invariant format, and the loss annotations start with the single empty-marker name.
            includeWorksheetType ret = new includeWorksheetType
            {
                href = filePath,
                lastsaveddate = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture),
                usedcache = false,
                itemidref = null,
                MC14ConversionLossAnnotationsLocal = new List<string> {MC14ConversionAnnotationType.MC14_ESB_EMPTY.ToString()}
            };

            return ret;
        }
    }
}
