/*
 * Ribbon bar code-behind whose constructor only loads its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using System.Windows.Controls.Primitives;
using Valbeza.Wpf;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    public partial class HeadersAndFootersRibbonBar : RibbonBar
    {
        public HeadersAndFootersRibbonBar()
        {
            this.InitializeComponent();
        }
    }
}
