/*
 * Code-behind for a ribbon bar whose content is defined in its markup.
 */
using DevComponents.WpfRibbon;

namespace Spirit
{
    public partial class MultiLineBinaryLinearNodeDebugFormat : RibbonBar
    {
        public MultiLineBinaryLinearNodeDebugFormat()
        {
            this.InitializeComponent();
        }
    }
}
