using System.Windows.Input;

namespace Valbeza.Controls.IO
{
    public static class IORegionCommands
    {
        /// <summary>Asks the automation client for new values of the designated inputs (bound by the main window).</summary>
        public static readonly RoutedUICommand UpdateInputs = new RoutedUICommand("Update Inputs", "UpdateInputs", typeof(IORegionCommands));
    }
}
