using System.Collections.Generic;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// The tree of functionalities and the ones that need a full licence. A functionality needs
    /// one when it or one of its parents is listed as limited.
    /// </summary>
    public static class FunctionalitiesLimitationDictionary
    {
        private static readonly Dictionary<EnumFunctionalityKey, EnumFunctionalityKey> Parents =
            new Dictionary<EnumFunctionalityKey, EnumFunctionalityKey>
            {
                { EnumFunctionalityKey.ProcessEngineeringDocument_Save_as_MCTX, EnumFunctionalityKey.Save_Worksheet_As_Template },
                { EnumFunctionalityKey.ProcessEngineeringDocument_Save_As_RTF, EnumFunctionalityKey.Save_As_Rtf },
                { EnumFunctionalityKey.ProcessEngineeringDocument_Open_Template, EnumFunctionalityKey.Open_Document_As_Template },
                { EnumFunctionalityKey.ProcessEngineeringDocument_New_From_Existing, EnumFunctionalityKey.Open_Document_As_Template },
                { EnumFunctionalityKey.ValidateOpenTemplate, EnumFunctionalityKey.Open_Document_As_Template },
                { EnumFunctionalityKey.ValidateNewTemplate, EnumFunctionalityKey.Open_Document_As_Template },
            };

        private static readonly HashSet<EnumFunctionalityKey> Limited = new HashSet<EnumFunctionalityKey>
        {
            EnumFunctionalityKey.Save_Worksheet_As_Template,
            EnumFunctionalityKey.Save_As_Rtf,
            EnumFunctionalityKey.Open_Document_As_Template,
            EnumFunctionalityKey.ProcessEngineeringDocument_Input_Output_Designation,
            EnumFunctionalityKey.ProcessEngineeringDocument_Add_Excel_Component,
            EnumFunctionalityKey.ProcessEngineeringDocument_Features_or_Tools_Converter,
        };

        /// <summary>The parent of key: the one named above, GlobalCategory for the others, NONE for GlobalCategory, FKNone and NONE.</summary>
        public static EnumFunctionalityKey GetParentFunctionalityKey(EnumFunctionalityKey key)
        {
            EnumFunctionalityKey parent;
            if (Parents.TryGetValue(key, out parent))
            {
                return parent;
            }
            return key == EnumFunctionalityKey.NONE || key == EnumFunctionalityKey.FKNone || key == EnumFunctionalityKey.GlobalCategory
                ? EnumFunctionalityKey.NONE
                : EnumFunctionalityKey.GlobalCategory;
        }

        /// <summary>Whether key or one of its parents needs a full licence.</summary>
        public static bool IsLimited(EnumFunctionalityKey key)
        {
            for (var current = key; ; current = GetParentFunctionalityKey(current))
            {
                if (Limited.Contains(current))
                {
                    return true;
                }
                if (current == EnumFunctionalityKey.NONE)
                {
                    return false;
                }
            }
        }
    }
}
