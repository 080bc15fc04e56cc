/*
 * A ribbon bar defined in markup; the constructor only loads that markup.
 */
using System.Windows.Controls;

using DevComponents.WpfRibbon;

namespace Spirit
{
	/// <summary>
	/// PlotAxesRibbonBar.xaml の相互作用ロジック
	/// </summary>
	public partial class PlotAxesRibbonBar : RibbonBar
	{
		public PlotAxesRibbonBar()
		{
            InitializeComponent();
        }
    }
}
