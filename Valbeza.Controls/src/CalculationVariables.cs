using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>The system variables of a document's calculation.</summary>
    public class CalculationVariables : IDocCalculationVariables
    {
        public string CurrentWorkingDirectory { get; set; }
    }
}
