using System;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// The command of a key binding to a licence-limited command: runs the command when its
    /// functionality is usable, else shows the freemium box for it.
    /// </summary>
    public class InputBindingFunctionalityCommandWrapper : ICommand
    {
        private readonly RoutedUICommandWithFunctionalityKey _command;

        public InputBindingFunctionalityCommandWrapper(RoutedUICommand command)
        {
            // Throws InvalidCastException here for a RoutedUICommand that carries no functionality
            // key.
            _command = (RoutedUICommandWithFunctionalityKey)command;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A locked functionality stays executable, so the key still fires and shows the
            // freemium box instead of doing nothing.
            return !FunctionalityServiceWrapper.Instance.IsFunctionalityEnabled(_command.FunctionalityKey)
                || _command.CanExecute(parameter, Keyboard.FocusedElement);
        }

        public void Execute(object parameter)
        {
            // The licence is checked again at each press, and the command is routed from the
            // focused element.
            if (FunctionalityServiceWrapper.Instance.IsFunctionalityEnabled(_command.FunctionalityKey))
                _command.Execute(parameter, Keyboard.FocusedElement);
            else
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(Keyboard.FocusedElement as FrameworkElement, _command.FunctionalityKey),
                    Keyboard.FocusedElement);
        }
    }
}
