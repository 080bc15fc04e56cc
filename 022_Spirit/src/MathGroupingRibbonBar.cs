using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathGroupingRibbonBar.xaml
    /// </summary>
    public partial class MathGroupingRibbonBar
    {
    	/// <summary>
    	/// Builds the grouping dropdown and its buttons from the XAML.
    	/// </summary>
    	public MathGroupingRibbonBar()
    	{
    		this.InitializeComponent();
    	}
    }
}
