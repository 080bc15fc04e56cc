using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for DebugPropertyWindow.xaml
    /// </summary>
    public partial class DebugPropertyWindow : Window
    {
        public DebugPropertyWindow()
        {
            // Builds the window's visual tree from its markup; the window has no other setup.
            InitializeComponent();
        }
    }
}
