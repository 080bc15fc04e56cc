using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Represents the Objects ribbon bar.
    /// </summary>
    public partial class ObjectsRibbonBar : RibbonBar
    {
        /// <summary>
        /// Layout is defined entirely in XAML.
        /// </summary>
        public ObjectsRibbonBar()
        {
            InitializeComponent();
        }
    }
}
