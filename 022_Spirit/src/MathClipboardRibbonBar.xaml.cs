/*
 * Ribbon bar whose content is loaded from its XAML by InitializeComponent.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
  public partial class MathClipboardRibbonBar : RibbonBar
  {
    public MathClipboardRibbonBar()
    {
      InitializeComponent();
    }
  }
}
