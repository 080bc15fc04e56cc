/*
 * Code-behind for a ribbon bar laid out in XAML; the constructor only loads that markup through
 * InitializeComponent.
 */
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using Valbeza.Controls;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for NumberFormatRibbonBar.xaml
    /// </summary>
    public partial class NumberFormatRibbonBar : RibbonBar
    {
        public NumberFormatRibbonBar()
        {
            InitializeComponent();
        }
    }
}
