using System.Windows;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>The locked element that was used, and its functionality.</summary>
    public class DisplayFreemiumAboutBoxCommandParameter
    {
        /// <summary>
        /// lockedItem may be null: the key binding wrapper passes the focused element cast with
        /// "as".
        /// </summary>
        public DisplayFreemiumAboutBoxCommandParameter(FrameworkElement lockedItem, EnumFunctionalityKey functionalityKey)
        {
            LockedItem = lockedItem;
            FunctionalityKey = functionalityKey;
        }

        public FrameworkElement LockedItem { get; private set; }

        public EnumFunctionalityKey FunctionalityKey { get; private set; }
    }
}
