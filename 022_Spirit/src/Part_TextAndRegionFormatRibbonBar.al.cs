/*
 * Ribbon bar for list and paragraph formatting, with bullets, numbering, indentation and four
 * alignment buttons. Its constructor calls InitializeComponent, which loads the layout from a XAML
 * resource once, guarded by _contentLoaded. While loading, WPF calls Connect with a connection id
 * for each named element, and Connect stores that element in the field for its id. These fields
 * are therefore only usable after construction completes.
 */
namespace Spirit
{
    #region using Xaml elements, auto generated
    #pragma warning disable 1591

    public class TextAndRegionFormatRibbonBar : 
            global::DevComponents.WpfRibbon.RibbonBar, 
            global::System.Windows.Markup.IComponentConnector
    {
        #region region information
        /// <summary>
        /// Typed as this class itself; for id 1, Connect assigns the element named in the XAML,
        /// cast to this class.
        /// </summary>
        internal TextAndRegionFormatRibbonBar Part_TextAndRegionFormatRibbonBar;
        /// <summary>
        /// Ids 2 to 9 fill the eight buttons in the order they are declared here, from bullets
        /// through justify.
        /// </summary>
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_ToggleBullets;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_ToggleNumbering;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_IncreaseIndentation;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_DecreaseIndentation;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_AlignLeft;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_AlignCenter;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_AlignRight;
        internal global::DevComponents.WpfRibbon.ButtonEx Part_TextAndRegionFormatRibbonBar_AlignJustify;
        #endregion

        /// <summary>
        /// Set before LoadComponent runs, so any InitializeComponent call made during or after
        /// loading returns early.
        /// </summary>
        private bool _contentLoaded;

        public TextAndRegionFormatRibbonBar() : base()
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
            System.Uri resourceLocater = new System.Uri("/MathcadPrime;component/textandregionformatribbonbar.xaml", System.UriKind.Relative);
            #line 1 "..\..\TextAndRegionFormatRibbonBar.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            #line default
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
          // A mismatch between a XAML element's type and its field type throws an
          // InvalidCastException here during loading.
          switch (connectionId)
            {
#pragma warning disable 618
            // For example, id 6 stores the left-alignment button and id 9 stores the justify
            // button.
            case 1:
              this.Part_TextAndRegionFormatRibbonBar = ((Spirit.TextAndRegionFormatRibbonBar)(target));
              break;
            case 2:
              this.Part_TextAndRegionFormatRibbonBar_ToggleBullets = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 3:
              this.Part_TextAndRegionFormatRibbonBar_ToggleNumbering = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 4:
              this.Part_TextAndRegionFormatRibbonBar_IncreaseIndentation = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 5:
              this.Part_TextAndRegionFormatRibbonBar_DecreaseIndentation = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 6:
              this.Part_TextAndRegionFormatRibbonBar_AlignLeft = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 7:
              this.Part_TextAndRegionFormatRibbonBar_AlignCenter = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 8:
              this.Part_TextAndRegionFormatRibbonBar_AlignRight = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            case 9:
              this.Part_TextAndRegionFormatRibbonBar_AlignJustify = ((global::DevComponents.WpfRibbon.ButtonEx)(target));
              break;
            // Any id below 1 or above 9 binds nothing and only sets the loaded flag.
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
