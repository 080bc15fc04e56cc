using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathFormatRibbonBar.xaml
    /// </summary>
    public partial class MathFormatRibbonBar : RibbonBar
    {
        public MathFormatRibbonBar()
        {
            // Named elements from the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
