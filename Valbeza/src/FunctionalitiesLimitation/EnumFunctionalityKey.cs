namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// The program's functionalities that a licence may limit. Each has a parent
    /// (FunctionalitiesLimitationDictionary): a limit set on a parent holds for its children.
    /// </summary>
    public enum EnumFunctionalityKey
    {
        NONE,
        FKNone,
        GlobalCategory,
        UpdateMruItemList,
        Document_Use_Function_Browser,
        Save_Worksheet_As_Template,
        Save_As_Rtf,
        Open_Document_As_Template,
        ValidateNewTemplate,
        ValidateOpenTemplate,
        ProcessEngineeringDocument_Save_as_MCTX,
        ProcessEngineeringDocument_Save_As_RTF,
        ProcessEngineeringDocument_Open_Template,
        ProcessEngineeringDocument_New_From_Existing,
        ProcessEngineeringDocument_Input_Output_Designation,
        ProcessEngineeringDocument_Add_Excel_Component,
        ProcessEngineeringDocument_Features_or_Tools_Converter,
    }

    /// <summary>How a functionality behaves under the current licence.</summary>
    public enum EnumFunctionalityBehaviorKey
    {
        /// <summary>Usable.</summary>
        Enabled,
        /// <summary>Usable during a trial, with a note that it is limited after it.</summary>
        Trial,
        /// <summary>Locked: using it offers the upgrade instead.</summary>
        Freemium,
        /// <summary>Not shown.</summary>
        BKHidden,
    }
}
