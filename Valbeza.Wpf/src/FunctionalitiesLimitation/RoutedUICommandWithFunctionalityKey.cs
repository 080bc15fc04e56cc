using System;
using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>A command tied to one licence-limited functionality.</summary>
    public class RoutedUICommandWithFunctionalityKey : RoutedUICommand
    {
        public RoutedUICommandWithFunctionalityKey(string text, string name, Type ownerType, EnumFunctionalityKey functionalityKey)
            : base(text, name, ownerType)
        {
            FunctionalityKey = functionalityKey;
        }

        /// <summary>
        /// The UI wrapper reads this key only when built and on a licence change. A later change
        /// goes unseen until then.
        /// </summary>
        public EnumFunctionalityKey FunctionalityKey { get; set; }
    }
}
