/*
 * Defines the application's routed commands as shared static fields and gives them keyboard
 * gestures. Several fields are the very same instances as the built-in ApplicationCommands or
 * FunctionalitiesLimitationCommands, so a gesture or binding set on one name applies to the other
 * as well. Commands tied to a limited functionality are built as
 * RoutedUICommandWithFunctionalityKey with an EnumFunctionalityKey, while the two Mru commands
 * carry a MruFileExtensionComparer instead. Field initializers run first and the static
 * constructor then adds gestures, once, on first use of any AppCommands member, so none of these
 * gestures exists until this class is touched.
 */
using System;
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Spirit
{
    public static class AppCommands
    {
        /// <summary>
        /// Static field initializers run in textual order, so this field must stay above every
        /// initializer that passes _typeOfThis as owner type; moved below them, those commands
        /// would get a null owner.
        /// </summary>
        private static readonly Type _typeOfThis = typeof (AppCommands);

        #region commands definitions

        /// <summary>
        /// This is an alias, not a new command: NewEngineeringDocument and ApplicationCommands.New
        /// are one object, so the gesture reset in the static constructor applies to both.
        /// </summary>
        public static readonly RoutedUICommand NewEngineeringDocument = ApplicationCommands.New;
    	public static readonly RoutedUICommand SaveEngineeringDocumentWithInputsOutputs = ApplicationCommands.Save;
        /// <summary>
        /// It is created with no text, name or owner type, so any gesture it gets must be added in
        /// code, as the static constructor does for some of these commands.
        /// </summary>
        public static readonly RoutedUICommand SaveEngineeringDocumentWithoutInputsOutputs = new RoutedUICommand();
        public static readonly RoutedUICommand SaveEngineeringDocumentAs = ApplicationCommands.SaveAs;
        public static readonly RoutedUICommand SaveEngineeringDocumentCopy = new RoutedUICommand();
        public static readonly RoutedUICommand SaveEngineeringDocumentAsXPS = new RoutedUICommand();
        public static readonly RoutedUICommand SaveEngineeringDocumentAsMCDX = new RoutedUICommand();
        public static readonly RoutedUICommand OpenEngineeringDocument = ApplicationCommands.Open;
    	public static readonly RoutedUICommand PrintEngineeringDocument = ApplicationCommands.Print;
    	public static readonly RoutedUICommand CloseEnginneringDocument = ApplicationCommands.Close;
        /// <summary>
        /// Unlike the keyed commands further down, it is built with a MruFileExtensionComparer
        /// instead of a fixed EnumFunctionalityKey.
        /// </summary>
        public static readonly RoutedUICommand MruOpenEngineeringDocWithoutCommandExtender = new RoutedUICommandWithFunctionalityParameterKey(
    		"Mru Open Engineering Doc Without CommandExtender", "MruOpenEngineeringDocWithoutCommandExtender", _typeOfThis, new MruFiles.MruFileExtensionComparer());
        public static readonly RoutedUICommand MruNewEngineeringDocWithoutCommandExtender = new RoutedUICommandWithFunctionalityParameterKey(
            "Mru New Engineering Doc Without CommandExtender", "Mru NewEngineeringDocWithoutCommandExtender", _typeOfThis, new MruFiles.MruFileExtensionComparer());
    	public static readonly RoutedUICommand DisplayHelp = new RoutedUICommand();
        public static readonly RoutedUICommand DisplayAbout = new RoutedUICommand();
        public static readonly RoutedUICommand DisplayHyperlink = new RoutedUICommand();
        public static readonly RoutedUICommand Exit = new RoutedUICommand();
        /// <summary>
        /// This is the shared instance from FunctionalitiesLimitationCommands, so handlers bound to
        /// either name respond to the same command.
        /// </summary>
        public static readonly RoutedUICommand DisplayFreemiumAboutBox = FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox;
        public static readonly RoutedUICommand DisplayLicenseStatusIfNeeded = new RoutedUICommand();
        public static readonly RoutedUICommand FindNext = new RoutedUICommand();
        public static readonly RoutedUICommand FindPrevious = new RoutedUICommand();
        public static readonly RoutedUICommand ReplaceAndFindNext = new RoutedUICommand();
    	public static readonly RoutedUICommand GoToFind = new RoutedUICommand();
		/// <summary>
		/// These debugging commands get a name and owner type but no gesture in this class.
		/// </summary>
		public static readonly RoutedUICommand WorksheetControlVisibleObjectsDebugging = new RoutedUICommand("Visible Objects Debugging Command", "VisibleObjectsCommand", _typeOfThis);
		public static readonly RoutedUICommand WorksheetControlUIDebugging = new RoutedUICommand("WorksheetControl UI Debugging Command", "WorksheetControlUICommand", _typeOfThis);
    	/// <summary>
    	/// Each command from here on carries an EnumFunctionalityKey alongside its text, name and
    	/// owner type.
    	/// </summary>
    	public static readonly RoutedUICommand ImportExcel = new RoutedUICommandWithFunctionalityKey(
        "Import Excel", "ImportExcel", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Add_Excel_Component);
        public static readonly RoutedUICommand OpenInputOutputDesignationWindow = new RoutedUICommandWithFunctionalityKey(
        "Open Input Output Designation Window", "OpenInputOutputDesignationWindow", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Input_Output_Designation);
        public static readonly RoutedUICommand OpenFunctionBrowser = new RoutedUICommandWithFunctionalityKey(
        "Open Function Browser", "OpenFunctionBrowser", _typeOfThis, EnumFunctionalityKey.Document_Use_Function_Browser);
        public static readonly RoutedUICommand LaunchConverter = new RoutedUICommandWithFunctionalityKey(
        "Launch Converter", "LaunchConverter", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Features_or_Tools_Converter);
        public static readonly RoutedUICommand SaveEngineeringDocumentAsRtf = new RoutedUICommandWithFunctionalityKey(
        "Save Engineering Document As RTF", "SaveEngineeringDocumentAsRtf", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Save_As_RTF);
        public static readonly RoutedUICommand SaveEngineeringDocumentAsMCTX = new RoutedUICommandWithFunctionalityKey(
        "Save Engineering Document As MCTX", "SaveEngineeringDocumentAsMCTX", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Save_as_MCTX);
        public static readonly RoutedUICommand NewEngineeringDocumentFromExisting = new RoutedUICommandWithFunctionalityKey(
        "New Engineering Document From Existing", "NewEngineeringDocumentFromExisting", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_New_From_Existing);
        public static readonly RoutedUICommand OpenTemplateDocument = new RoutedUICommandWithFunctionalityKey(
        "Open Template Document", "OpenTemplateDocument", _typeOfThis, EnumFunctionalityKey.ProcessEngineeringDocument_Open_Template);

        #endregion

        #region InputGestures definitions for commands

        /// <summary>
        /// It runs once, before the first access to any static member and after all field
        /// initializers above, so every command it touches already exists.
        /// </summary>
        static AppCommands()
        {
            // F2 is bound at class level on SpiritMainWindow through
            // InputBindingFunctionalityCommandWrapper rather than added to
            // OpenFunctionBrowser.InputGestures, so it fires only while focus is inside a
            // SpiritMainWindow.
            CommandManager.RegisterClassInputBinding(
                typeof(SpiritMainWindow),
                new InputBinding(new InputBindingFunctionalityCommandWrapper(OpenFunctionBrowser), Gestures.F2));

            DisplayAbout.InputGestures.Add(Gestures.CtrlAltF1);
            DisplayHelp.InputGestures.Add(Gestures.F1);

            #region File
            
            // OldDev id : SHEET_NEWWITHCHECK
            ApplicationCommands.New.InputGestures.Clear();
            // Together with the Clear above, this leaves Ctrl+N as the only gesture of the
            // process-wide ApplicationCommands.New, whatever it held before; Save, Open and Close
            // below follow the same pattern.
            ApplicationCommands.New.InputGestures.Add(Gestures.CtrlN);

            // OldDev id : SHEET_SAVE_WITHCHECK
            ApplicationCommands.Save.InputGestures.Clear();
            ApplicationCommands.Save.InputGestures.Add(Gestures.CtrlS);

            ApplicationCommands.Open.InputGestures.Clear();
            ApplicationCommands.Open.InputGestures.Add(Gestures.CtrlO);

            ApplicationCommands.Close.InputGestures.Clear();
            ApplicationCommands.Close.InputGestures.Add(Gestures.CtrlF4);
            // Close keeps two gestures after its reset, so either Ctrl+F4 or Ctrl+W raises it.
            ApplicationCommands.Close.InputGestures.Add(Gestures.CtrlW);

            #endregion

            #region FindAndReplace

            // Only GoToFind and FindNext get keys here; FindPrevious and ReplaceAndFindNext stay
            // without gestures in this class.
            GoToFind.InputGestures.Add(Gestures.CtrlF);
            FindNext.InputGestures.Add(Gestures.F3);

            #endregion

            #region Edit (Cut / Copy / Paste / Undo / Redo)

            // The edit commands get no Clear, so these alternate keys are added next to the
            // gestures the commands already have, and both sets keep working.
            ApplicationCommands.Cut.InputGestures.Add(Gestures.ShiftDelete);
            ApplicationCommands.Copy.InputGestures.Add(Gestures.CtrlInsert);
            ApplicationCommands.Paste.InputGestures.Add(Gestures.ShiftInsert);
            ApplicationCommands.Undo.InputGestures.Add(Gestures.AltBack);
            ApplicationCommands.Redo.InputGestures.Add(Gestures.AltInsert);

            #endregion

        }

        #endregion
    }
}
