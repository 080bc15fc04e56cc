/*
 * Holds one settable timeout for collecting input and output states.
 */
namespace Valbeza.Controls.Core
{
    public class ApplicationBehaviorOptions : IApplicationBehaviorOptions
    {
        public int CollectInputOutputStatesTimeout { get; set; }
    }
}
