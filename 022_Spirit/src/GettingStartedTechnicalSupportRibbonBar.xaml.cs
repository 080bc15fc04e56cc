using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// GettingStartedTechnicalSupportRibbonBar is a dynamic ribbon bar used on the Getting Started Page for technical product support.
    /// </summary>
    public partial class GettingStartedTechnicalSupportRibbonBar : RibbonBar
    {
        /// <summary>
        /// GettingStartedTechnicalSupportRibbonBar constructor.
        /// </summary>
        public GettingStartedTechnicalSupportRibbonBar()
        {
            // Loads the XAML definition, which creates the Support Center button with no Click
            // handler or command attached.
            InitializeComponent();
        }
    }
}
