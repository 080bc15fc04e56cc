/*
 * Ribbon bar whose content comes entirely from its XAML; the constructor only loads that markup.
 */
using System.Windows;
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for ExperimentalCalculationRibbonBar.xaml
    /// </summary>
    public partial class ExperimentalCalculationRibbonBar : RibbonBar
    {
        public ExperimentalCalculationRibbonBar()
        {
            InitializeComponent();
        }
    }
}
