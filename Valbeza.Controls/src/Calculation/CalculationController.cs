using Valbeza.Controls.Worksheet;

namespace Valbeza.Calculation
{
    /// <summary>The calculation shared by all documents of the process.</summary>
    public static class CalculationController
    {
        /// <summary>Ends the calculation at exit, once every document is disposed: the engine factory and its workers go.</summary>
        public static void Dispose()
        {
            EngineProvider.Shutdown();
        }
    }
}
