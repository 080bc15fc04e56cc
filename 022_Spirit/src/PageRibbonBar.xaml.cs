/*
 * A ribbon bar whose contents come entirely from its markup, loaded by the constructor.
 */
using System.Windows;
using System.Windows.Threading;


using DevComponents.WpfRibbon;

namespace Spirit
{
	/// <summary>
	/// PageRibbonBar.xaml の相互作用ロジック
	/// </summary>
	public partial class PageRibbonBar : RibbonBar
	{
		public PageRibbonBar()
		{
			this.InitializeComponent();
		}
	}
}
