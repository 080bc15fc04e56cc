/*
 * Code-behind for a ribbon bar; its constructor only loads the content and bindings declared in
 * its XAML.
 */
using DevComponents.WpfRibbon;
using Spirit.Properties;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for GettingStartedAskCommunityRibbonBar.xaml
    /// </summary>
    public partial class GettingStartedAskCommunityRibbonBar
    {
        public GettingStartedAskCommunityRibbonBar()
        {
            InitializeComponent();

        }
    }
}
