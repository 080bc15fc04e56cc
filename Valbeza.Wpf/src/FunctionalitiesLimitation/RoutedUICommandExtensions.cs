using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    public static class RoutedUICommandExtensions
    {
        /// <summary>Registers a parameter's key on a command declared as a plain RoutedUICommand; false when it takes no parameter keys.</summary>
        public static bool AddFunctionalityKeyAccordingParameter(this RoutedUICommand command, object parameter, EnumFunctionalityKey functionalityKey)
        {
            var parameterKeyCommand = command as RoutedUICommandWithFunctionalityParameterKey;
            if (parameterKeyCommand == null)
                return false;
            parameterKeyCommand.AddFunctionalityKeyAccordingParameter(parameter, functionalityKey);
            return true;
        }
    }
}
