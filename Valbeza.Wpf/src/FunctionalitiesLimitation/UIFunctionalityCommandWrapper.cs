using System;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// Stands between a ribbon or menu element and its command: while the command's functionality is
    /// locked by the licence the element shows the freemium box instead of running the command.
    /// </summary>
    public class UIFunctionalityCommandWrapper : ICommand
    {
        private readonly RoutedUICommand _command;
        private readonly FrameworkElement _element;

        public UIFunctionalityCommandWrapper(RoutedUICommand command, FrameworkElement element)
        {
            _command = command;
            _element = element;
            // The behaviour is computed once here and again only when the licence type changes.
            CommandFunctionalityBehaviorKey = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
            // The service's event holds this wrapper, and with it the element, for as long as the
            // service lives.
            FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += OnLicenseTypeChanged;
        }

        /// <summary>A wrapper of the same command for another element (a copy on the quick access toolbar).</summary>
        public UIFunctionalityCommandWrapper(UIFunctionalityCommandWrapper wrapper, FrameworkElement element)
            : this(wrapper._command, element)
        {
            // The target is copied at construction, so later changes to either wrapper's target
            // are not shared.
            CommandTarget = wrapper.CommandTarget;
        }

        public EnumFunctionalityBehaviorKey CommandFunctionalityBehaviorKey { get; private set; }

        public IInputElement CommandTarget { get; set; }

        public event EventHandler FunctionalityBehaviorChanged;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public EnumFunctionalityKey FunctionalityKey
        {
            get
            {
                var keyed = _command as RoutedUICommandWithFunctionalityKey;
                // A plain RoutedUICommand counts as tied to no functionality.
                return keyed != null ? keyed.FunctionalityKey : EnumFunctionalityKey.FKNone;
            }
        }

        public bool CanExecute(object parameter)
        {
            // Under Freemium the element stays enabled, so a click can show the freemium box.
            return CommandFunctionalityBehaviorKey == EnumFunctionalityBehaviorKey.Freemium
                || _command.CanExecute(parameter, CommandTarget ?? _element);
        }

        public void Execute(object parameter)
        {
            if (CommandFunctionalityBehaviorKey == EnumFunctionalityBehaviorKey.Freemium)
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(_element, FunctionalityKey), _element);
            else
                _command.Execute(parameter, CommandTarget ?? _element);
        }

        private void OnLicenseTypeChanged(object sender, EventArgs e)
        {
            var key = FunctionalityServiceWrapper.Instance.GetFunctionalityBehaviorKey(FunctionalityKey);
            // The event is raised only when the behaviour actually changes.
            if (key == CommandFunctionalityBehaviorKey)
                return;
            CommandFunctionalityBehaviorKey = key;
            var handler = FunctionalityBehaviorChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
