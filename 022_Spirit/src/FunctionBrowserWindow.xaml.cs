using System.Collections;
using System.Windows.Data;
using DevComponents.WpfDock;
using Engine;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for FunctionBrowserWindow.xaml
    /// </summary>
    public partial class FunctionBrowserWindow
    {
        /// <summary>
        /// The window is kept once built: with no active document then, its lists take the
        /// built-ins of an engine made for them.
        /// </summary>
        public FunctionBrowserWindow()
        {
            InitializeComponent();
            var byName = (CollectionViewSource)browser.Resources[FunctionBrowser.FunctionViewByName];
            if (byName.Source == null)
                using (IEngine engine = EngineProvider.NewEngine())
                {
                    SortedList functions = VisualFunctionDescriptor.FromBuiltins((IBuiltin)engine);
                    byName.Source = functions;
                    ((CollectionViewSource)browser.Resources[FunctionBrowser.FunctionViewByCategory]).Source = functions;
                }
        }
    }
}
