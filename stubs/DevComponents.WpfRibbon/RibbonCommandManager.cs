// Stand-in for the ribbon library's command manager (commercial, not served): a command connected
// to an extender lets that extender fill each ButtonDropDown bound to the command before its popup opens.
using System.Collections.Generic;
using System.Windows.Input;

namespace DevComponents.WpfRibbon
{
    public interface IButtonDropDownCommandExtender
    {
        void ExtendButtonDropDown(ButtonDropDown button);
    }

    public static class RibbonCommandManager
    {
        private static readonly Dictionary<ICommand, IButtonDropDownCommandExtender> Extenders =
            new Dictionary<ICommand, IButtonDropDownCommandExtender>();

        public static void Connect(ICommand command, IButtonDropDownCommandExtender extender)
        {
            Extenders[command] = extender;
        }

        internal static void Extend(ButtonDropDown button)
        {
            IButtonDropDownCommandExtender extender;
            if (button.Command != null && Extenders.TryGetValue(button.Command, out extender))
                extender.ExtendButtonDropDown(button);
        }
    }
}
