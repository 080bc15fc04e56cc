using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    public static class RegionCommands
    {
        /// <summary>Replaces the text that Find last found, in that region while it is active; the parameter is the new text.</summary>
        public static readonly RoutedUICommand Replace = new RoutedUICommand("Replace", "Replace", typeof(RegionCommands));
    }
}
