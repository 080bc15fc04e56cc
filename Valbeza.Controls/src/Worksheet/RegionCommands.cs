using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    public static class RegionCommands
    {
        /// <summary>Replaces the found text in the active region; no handler in the document control yet, so it cannot execute.</summary>
        public static readonly RoutedUICommand Replace = new RoutedUICommand("Replace", "Replace", typeof(RegionCommands));
    }
}
