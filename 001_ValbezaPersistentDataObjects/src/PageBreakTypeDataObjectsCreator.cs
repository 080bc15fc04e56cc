/*
 * Creates a page-break region object. Any exception during construction is logged and null is
 * returned, so callers must handle null.
 */
using System;
using Valbeza.PersistentData;

using Valbeza.Serialization;

namespace Valbeza.PersistentDataObjects
{
    public static class PageBreakTypeDataObjectsCreator
    {
        public static worksheetRegionTypePageBreak Create()
        {
            try
            {
                return new worksheetRegionTypePageBreak();
            }
            catch (Exception e)
            {
                DebugTools.LogError("Exception thrown during pageBreakType creation: " + e);
                return null;
            }
        }
    }
}
