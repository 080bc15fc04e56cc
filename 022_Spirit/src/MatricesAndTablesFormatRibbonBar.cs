using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// A RibbonGroup that displays matrix and array commands
    /// </summary>
    public partial class MatricesAndTablesFormatRibbonBar
    {
        /// <summary>
        /// Builds the heading and nested matrix buttons from the XAML.
        /// </summary>
        public MatricesAndTablesFormatRibbonBar()
        {
            this.InitializeComponent();
        }
    }
}
