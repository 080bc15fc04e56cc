using DevComponents.WpfDock;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for FunctionBrowserWindow.xaml
    /// </summary>
    public partial class FunctionBrowserWindow
    {
        /// <summary>
        /// The window's content is declared in XAML only.
        /// </summary>
        public FunctionBrowserWindow()
        {
            InitializeComponent();
        }
    }
}
