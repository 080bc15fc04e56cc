/*
 * Code-behind for a ribbon bar; the constructor only loads the content declared in XAML.
 */
using System.Windows.Controls.Primitives;
using Spirit.Properties;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for DocumentRegionsRibbonBar.xaml
    /// </summary>
    public partial class DocumentRegionsRibbonBar
    {
        public DocumentRegionsRibbonBar()
        {
            InitializeComponent();
        }
    }
}
