using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathRegionsRibbonBar.xaml
    /// </summary>
    public partial class MathRegionsRibbonBar
    {       
        /// <summary>
        /// Builds the region insertion buttons from the XAML.
        /// </summary>
        public MathRegionsRibbonBar()
        {
            InitializeComponent();
        }      
    }
}
