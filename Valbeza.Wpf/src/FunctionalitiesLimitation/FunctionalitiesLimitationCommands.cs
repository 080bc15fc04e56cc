using System.Windows.Input;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>The commands of the licence limits: the program binds them to its windows.</summary>
    public static class FunctionalitiesLimitationCommands
    {
        /// <summary>Shows what a locked functionality offers; the parameter is a DisplayFreemiumAboutBoxCommandParameter.</summary>
        public static readonly RoutedUICommand DisplayFreemiumAboutBox = new RoutedUICommand(
            "Display Freemium About Box", "DisplayFreemiumAboutBox", typeof(FunctionalitiesLimitationCommands));
    }
}
