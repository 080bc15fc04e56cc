/*
 * Code-behind for a ribbon bar whose content is defined in its XAML.
 */
using DevComponents.WpfRibbon;
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationControlRibbonTab.xaml
    /// </summary>
    public partial class CalculationControlRibbonTab : RibbonBar
    {
        public CalculationControlRibbonTab()
        {
            // Loads the XAML-defined content, which must happen before its named elements are
            // used.
            InitializeComponent();
        }
    }
}
