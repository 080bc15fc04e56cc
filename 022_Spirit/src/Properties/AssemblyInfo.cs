using System.Runtime.CompilerServices;

// The UI test runner (005) sizes the main window through SpiritMainWindow.SetupMainWindowDimensions.
[assembly: InternalsVisibleTo("Valbeza.FeLines")]
[assembly: InternalsVisibleTo("Spirit.Tests")]
