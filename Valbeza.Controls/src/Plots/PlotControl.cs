using Valbeza.Controls.Plots.View;

namespace Valbeza.Controls.Plots
{
    /// <summary>A plot region of the worksheet; ActivePlotEquation is the math of the plot that has the focus.</summary>
    public class PlotControl : PlotControlBase
    {
        public PlotControl()
        {
            ActivePlotEquation = new PlotEquation();
        }

        public PlotEquation ActivePlotEquation { get; private set; }
    }
}
