/*
 * A ribbon bar whose controls and layout are all declared in markup, which the constructor loads.
 */
using System.Windows;
using System.Windows.Controls;


using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// PlotCreationRibbonBar.xaml の相互作用ロジック
    /// </summary>
    public partial class PlotCreationRibbonBar : RibbonBar
    {
        public PlotCreationRibbonBar()
        {
            InitializeComponent();
        }
    }
}
