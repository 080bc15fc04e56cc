using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots
{
    /// <summary>The math of a plot's axes and traces; FocusedEquation is the one being edited, null when none is.</summary>
    public class PlotEquation
    {
        public IEquationControl FocusedEquation { get; set; }
    }
}
