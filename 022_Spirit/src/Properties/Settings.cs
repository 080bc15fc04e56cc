/*
 * Defines the program's stored settings as typed properties on ApplicationSettingsBase and hands
 * out one shared, synchronized instance through Default. One application-scoped value holds the
 * default docking layout and has only a getter. Every other property is user-scoped with a getter
 * and setter, covering the recent-files collection, window bounds and state, zoom, help and
 * template locations, ribbon tab switches, thread counts and several feature flags. Values set
 * here stay in memory until Save runs, and Save passes the actual write to Valbeza.SettingsHelper.
 */
namespace Spirit.Properties {
    
    
    // This class allows you to handle specific events on the settings class:
    //  The SettingChanging event is raised before a setting's value is changed.
    //  The PropertyChanged event is raised after a setting's value is changed.
    //  The SettingsLoaded event is raised after the setting values are loaded.
    //  The SettingsSaving event is raised before the setting values are saved.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, and it is created once in a static
        /// initializer. Every reader of Default, including MruUserConfigPersistance, therefore
        /// shares one object, and a Reload or assignment made by one caller is seen by all.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Calls the Save() Method after updating the versions
        /// </summary>
        public override void Save()
        {
            // base.Save is passed as a delegate rather than called, so SettingsHelper.Save decides
            // whether and when values are written. Every caller of Save, such as
            // MruUserConfigPersistance.Save, goes through the helper.
            Valbeza.SettingsHelper.Save(base.Save);                       
        }

        /// <summary>
        /// ApplicationSettingsBase treats application-scoped values as read-only at run time, which
        /// is why only a getter exists. The default is a small XML layout: one left-docked vertical
        /// split panel marked as the document area, holding one group with the window named
        /// MainDockWindow at full relative size.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<DockSite Version=""1"">
	<SplitPanel Dock=""Left"" DockSize=""100"" Orientation=""Vertical"" IsDocument=""true"">
		<DockWindowGroup RelativeSize=""100,100"">
			<DockWindow Name=""MainDockWindow"" />
		</DockWindowGroup>
	</SplitPanel>
</DockSite>
")]
        public string DefaultWindowsLayout {
            get {
                // Every getter reads through Valbeza.SettingsHelper.GetSettingsProperty, while every
                // setter writes the indexer directly.
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "DefaultWindowsLayout");
            }
        }
        
        /// <summary>
        /// MyMRUItems is the only setting with no default value attribute, so on a profile with
        /// nothing saved the getter can yield null. MruFileManager tests for that and assigns a new
        /// MruObservableCollection before use, and ClearPersistence does the same.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MruObservableCollection MyMRUItems {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<MruObservableCollection>(((global::System.Configuration.ApplicationSettingsBase)(this)), "MyMRUItems");
            }
            set {
                // Assigning stores the reference in the settings table; nothing reaches storage
                // until Save.
                this["MyMRUItems"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to the literal text DEFAULT rather than a path or an empty string, as do
        /// MyTemplatesLocation, SharedTemplatesLocation and PathToDefaultTemplateForNewDocument.
        /// The stored value is therefore a marker, not a path, until it is set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string CWD {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "CWD");
            }
            set {
                this["CWD"] = value;
            }
        }
        
        /// <summary>
        /// A new user profile starts with true; this class only stores the flag and runs no upgrade
        /// of its own.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UpgradeSettings {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "UpgradeSettings");
            }
            set {
                this["UpgradeSettings"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to the word local; HelpPath below is stored as a separate string with its own
        /// default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("local")]
        public string HelpLocation {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "HelpLocation");
            }
            set {
                this["HelpLocation"] = value;
            }
        }
        
        /// <summary>
        /// The C# literal escapes each backslash, so the default text is a dot, two backslash
        /// characters and Help.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".\\\\Help")]
        public string HelpPath {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "HelpPath");
            }
            set {
                this["HelpPath"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 1.3; the attribute holds text that is converted to double when no saved
        /// value exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.3")]
        public double Zoom {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<double>(((global::System.Configuration.ApplicationSettingsBase)(this)), "Zoom");
            }
            set {
                this["Zoom"] = value;
            }
        }
        
        /// <summary>
        /// WinHeight, WinWidth, WinLeft and WinTop all default to NaN. NaN compares unequal to
        /// every number, itself included, so detecting an unset bound needs double.IsNaN rather
        /// than ==.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinHeight {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<double>(((global::System.Configuration.ApplicationSettingsBase)(this)), "WinHeight");
            }
            set {
                this["WinHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinWidth {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<double>(((global::System.Configuration.ApplicationSettingsBase)(this)), "WinWidth");
            }
            set {
                this["WinWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinLeft {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<double>(((global::System.Configuration.ApplicationSettingsBase)(this)), "WinLeft");
            }
            set {
                this["WinLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinTop {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<double>(((global::System.Configuration.ApplicationSettingsBase)(this)), "WinTop");
            }
            set {
                this["WinTop"] = value;
            }
        }
        
        /// <summary>
        /// Stored apart from the four bounds and defaults to false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WinMaximized {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "WinMaximized");
            }
            set {
                this["WinMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DocOptionsEnabled {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "DocOptionsEnabled");
            }
            set {
                this["DocOptionsEnabled"] = value;
            }
        }
        
        /// <summary>
        /// The default is a semicolon-separated list of five part names in order: new document,
        /// open, save, undo and redo.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Part_Qat_NewDocument;Part_Qat_OpenDocument;Part_Qat_SaveDocument;Part_Qat_Undo;Part_Qat_Redo")]
        public string QuickAccessToolbarLayout {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "QuickAccessToolbarLayout");
            }
            set {
                this["QuickAccessToolbarLayout"] = value;
            }
        }
        
        /// <summary>
        /// EnableIntegrationTab and EnableGettingstartedTab both default to true and are stored
        /// independently of each other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableIntegrationTab {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableIntegrationTab");
            }
            set {
                this["EnableIntegrationTab"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableGettingstartedTab {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableGettingstartedTab");
            }
            set {
                this["EnableGettingstartedTab"] = value;
            }
        }
        
        /// <summary>
        /// MaxNumberOfThreads defaults to 16 and NumberOfThreads to 1. This class stores both
        /// independently and applies no relation between them.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public int MaxNumberOfThreads {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<int>(((global::System.Configuration.ApplicationSettingsBase)(this)), "MaxNumberOfThreads");
            }
            set {
                this["MaxNumberOfThreads"] = value;
            }
        }
        
        /// <summary>
        /// OptOutQualityAgent defaults to false, and EnableRssFeed below defaults to true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OptOutQualityAgent {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "OptOutQualityAgent");
            }
            set {
                this["OptOutQualityAgent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableRssFeed {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableRssFeed");
            }
            set {
                this["EnableRssFeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NumberOfThreads {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<int>(((global::System.Configuration.ApplicationSettingsBase)(this)), "NumberOfThreads");
            }
            set {
                this["NumberOfThreads"] = value;
            }
        }
        
        /// <summary>
        /// Each of the three template paths has a matching Enable flag that defaults to false. This
        /// class links each pair only by name, and no getter here checks the flag before returning
        /// the path.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string MyTemplatesLocation {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "MyTemplatesLocation");
            }
            set {
                this["MyTemplatesLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string SharedTemplatesLocation {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "SharedTemplatesLocation");
            }
            set {
                this["SharedTemplatesLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomMyTemplatesLocation {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableCustomMyTemplatesLocation");
            }
            set {
                this["EnableCustomMyTemplatesLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomSharedTemplatesLocation {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableCustomSharedTemplatesLocation");
            }
            set {
                this["EnableCustomSharedTemplatesLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string PathToDefaultTemplateForNewDocument {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<string>(((global::System.Configuration.ApplicationSettingsBase)(this)), "PathToDefaultTemplateForNewDocument");
            }
            set {
                this["PathToDefaultTemplateForNewDocument"] = value;
            }
        }
        
        /// <summary>
        /// The flag paired by name with PathToDefaultTemplateForNewDocument above.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomPathToDefaultTemplate {
            get {
                return Valbeza.SettingsHelper.GetSettingsProperty<bool>(((global::System.Configuration.ApplicationSettingsBase)(this)), "EnableCustomPathToDefaultTemplate");
            }
            set {
                this["EnableCustomPathToDefaultTemplate"] = value;
            }
        }
    }
}
