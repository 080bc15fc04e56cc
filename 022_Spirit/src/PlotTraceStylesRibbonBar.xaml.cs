/*
 * A ribbon bar whose contents are declared in markup and loaded by the constructor.
 */
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
	/// <summary>
	/// PlotTraceStylesRibbonBar.xaml の相互作用ロジック
	/// </summary>
	public partial class PlotTraceStylesRibbonBar : RibbonBar
	{
		public PlotTraceStylesRibbonBar()
		{
			this.InitializeComponent();
		}
	}
}
