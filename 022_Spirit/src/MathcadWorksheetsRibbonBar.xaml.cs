/*
 * Ribbon bar whose content is loaded from its XAML by InitializeComponent.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
  public partial class MathcadWorksheetsRibbonBar : RibbonBar
  {
    public MathcadWorksheetsRibbonBar()
    {
      InitializeComponent();
    }
  }
}
