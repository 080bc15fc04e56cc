using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// GettingStartedLearningRibbonBar is a dynamic ribbon bar used on the Getting Started Page for learning products.
    /// </summary>
    public partial class GettingStartedLearningRibbonBar : RibbonBar
    {
        /// <summary>
        /// GettingStartedLearningRibbonBar constructor.
        /// </summary>
        public GettingStartedLearningRibbonBar()
        {
            // Loads the XAML definition, which declares no child items, so the bar starts out
            // empty.
            InitializeComponent();
        }
    }
}
