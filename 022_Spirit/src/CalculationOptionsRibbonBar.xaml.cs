using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationOptionsRibbonBar.xaml
    /// </summary>
    public partial class CalculationOptionsRibbonBar : RibbonBar
    {
        public CalculationOptionsRibbonBar()
        {
            // Loads the XAML and creates fields for the five named option buttons.
            InitializeComponent();
        }
    }
}
