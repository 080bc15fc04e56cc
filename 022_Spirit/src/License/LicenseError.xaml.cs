/*
 * Hosts license error content and keeps its minimum width bound to the button panel's actual
 * width, so it never narrows past those buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Spirit.License
{
	public partial class LicenseError : UserControl
	{
		public LicenseError()
		{
			InitializeComponent();

			SetBinding(MinWidthProperty, new Binding
													{
														Source = buttonPanel,
														Path = new PropertyPath(ActualWidthProperty),
													});
		}
	}
}
