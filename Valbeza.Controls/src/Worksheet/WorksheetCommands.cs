using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    public static class WorksheetCommands
    {
        /// <summary>Sets the number of calculation worker threads; the parameter is an Int32 (bound by the main window).</summary>
        public static readonly RoutedUICommand SetNumberOfWorkerThreadsCommand = new RoutedUICommand("Set Number Of Worker Threads", "SetNumberOfWorkerThreads", typeof(WorksheetCommands));
    }
}
