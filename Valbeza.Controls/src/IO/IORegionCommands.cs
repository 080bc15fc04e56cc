using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.Controls.IO
{
    public static class IORegionCommands
    {
        /// <summary>Asks the automation client for new values of the designated inputs (bound by the main window).</summary>
        public static readonly RoutedUICommand UpdateInputs = new RoutedUICommand("Update Inputs", "UpdateInputs", typeof(IORegionCommands));

        /// <summary>Designates the active region as an input, or takes its input designation away (bound by the document).</summary>
        public static readonly RoutedUICommand ToggleInputRegion = new RoutedUICommandWithFunctionalityKey(
            "Input", "ToggleInputRegion", typeof(IORegionCommands), EnumFunctionalityKey.ProcessEngineeringDocument_Input_Output_Designation);

        /// <summary>Designates the active region as an output, or takes its output designation away (bound by the document).</summary>
        public static readonly RoutedUICommand ToggleOutputRegion = new RoutedUICommandWithFunctionalityKey(
            "Output", "ToggleOutputRegion", typeof(IORegionCommands), EnumFunctionalityKey.ProcessEngineeringDocument_Input_Output_Designation);

        /// <summary>Shows or hides the designations on the document's regions (bound by the document).</summary>
        public static readonly RoutedUICommand ShowInputOutputDesignation = new RoutedUICommand(
            "Show Designations", "ShowInputOutputDesignation", typeof(IORegionCommands));
    }
}
