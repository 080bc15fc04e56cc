/*
 * A ribbon bar built from markup; its constructor only calls InitializeComponent.
 */
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
	/// <summary>
	/// PlotMarkersRibbonBar.xaml の相互作用ロジック
	/// </summary>
	public partial class PlotMarkersRibbonBar : RibbonBar
	{
		public PlotMarkersRibbonBar()
		{
			this.InitializeComponent();
		}
	}
}
