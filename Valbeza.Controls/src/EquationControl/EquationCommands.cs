using System.Windows.Input;

namespace Valbeza.Controls
{
    /// <summary>Commands of the math in a worksheet.</summary>
    public static class EquationCommands
    {
        /// <summary>Inserts a call of a built-in function; the parameter is an InsertFunctionCommandParameter.</summary>
        public static readonly RoutedUICommand InsertFunction = new RoutedUICommand("Insert Function", "InsertFunction", typeof(EquationCommands));

        /// <summary>Shows the debugging property window of the focused math (bound by the main window).</summary>
        public static readonly RoutedUICommand ShowDebugPropertyWindow = new RoutedUICommand("Show Debug Property Window", "ShowDebugPropertyWindow", typeof(EquationCommands));
    }
}
