/*
 * Ribbon bar with input and output region buttons whose layout comes from a XAML resource. The
 * constructor calls InitializeComponent, which loads the resource at most once because of the
 * _contentLoaded check. While loading, WPF calls Connect once per named element with its
 * connection id, and Connect stores each element in the matching field. After construction the
 * five fields hold the three drop-down buttons and the two plain buttons declared in the XAML.
 */
namespace Spirit
{
    #region using Xaml elements, auto generated
    #pragma warning disable 1591

    public class MCADRibbonBar : 
            global::DevComponents.WpfRibbon.RibbonBar, 
            global::System.Windows.Markup.IComponentConnector
    {

        #region region information
        /// <summary>
        /// Connect fills these fields for ids 1 to 5 in the order they are declared here; they stay
        /// null until the XAML has been loaded.
        /// </summary>
        internal global::DevComponents.WpfRibbon.ButtonDropDown Part_MCADRibbonBar_ToggleInputRegion;
        internal global::DevComponents.WpfRibbon.ButtonDropDown Part_MCADRibbonBar_ToggleOutputRegion;
        internal global::DevComponents.WpfRibbon.ButtonDropDown Part_MCADRibbonBar_OpenInputOutputDesignationWindow;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_MCADRibbonBar_ShowInputOutputDesignation;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_MCADRibbonBar_RequestToUpdateInputs;
        #endregion

        private bool _contentLoaded;

        public MCADRibbonBar() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MathcadPrime;component/mcadribbonbar.xaml", System.UriKind.Relative);
            #line 1 "..\..\MCADRibbonBar.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            #line default
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Each id maps to exactly one field; the cast throws an InvalidCastException if the
            // element type in the XAML differs from the field type.
            switch (connectionId)
            {
#pragma warning disable 618
            case 1:
              this.Part_MCADRibbonBar_ToggleInputRegion = ((global::DevComponents.WpfRibbon.ButtonDropDown)(target));
              break;
            case 2:
              this.Part_MCADRibbonBar_ToggleOutputRegion = ((global::DevComponents.WpfRibbon.ButtonDropDown)(target));
              break;
            case 3:
              this.Part_MCADRibbonBar_OpenInputOutputDesignationWindow = ((global::DevComponents.WpfRibbon.ButtonDropDown)(target));
              break;
            case 4:
              this.Part_MCADRibbonBar_ShowInputOutputDesignation = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 5:
              this.Part_MCADRibbonBar_RequestToUpdateInputs = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            // Ids outside 1 to 5 are not bound to any field; they only set the loaded flag.
            default:
              this._contentLoaded = true;
              break;
#pragma warning restore 618
            }
        }
    }
    #pragma warning restore 1591
    #endregion
}
