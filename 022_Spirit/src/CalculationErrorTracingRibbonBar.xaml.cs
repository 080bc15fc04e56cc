/*
 * Code-behind for a ribbon bar whose content comes from its XAML.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationErrorTracingRibbonBar.xaml
    /// </summary>
    public partial class CalculationErrorTracingRibbonBar : RibbonBar
    {
        public CalculationErrorTracingRibbonBar()
        {
            // Builds the XAML-defined content; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
