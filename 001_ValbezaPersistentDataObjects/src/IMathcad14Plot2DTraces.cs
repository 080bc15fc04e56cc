namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// This interface represents the line style of the trace of the Plot2D resource.
    /// </summary>
    public interface IMathcad14Plot2DTraces
    {
        /// <summary>
        /// The legend label for the chart.
        /// </summary>
        string LegendLabel { get; }

        /// <summary>
        /// How often a point is to be marked on each chart.
        /// The default value is 0 for no markers.
        /// If this value is 4, there is a marker on every fourth point.
        /// </summary>
        uint SymbolFrequency { get; }

        /// <summary>
        /// The type of symbol that the plot is to use for the marker.
        /// </summary>
        Mathcad14TraceSymbols TraceSymbol { get; }

        /// <summary>
        /// The thickness of the marker.
        /// </summary>
        uint SymbolWeight { get; }

        /// <summary>
        /// The style of line for each chart.
        /// </summary>
        Mathcad14LineStyles LineStyle { get; }

        /// <summary>
        /// The default weight of the chart.
        /// </summary>
        uint LineWeight { get; }

        /// <summary>
        /// The color of the chart.
        /// </summary>
        Mathcad14RgbColor TraceColor { get; }

        /// <summary>
        /// The type of chart to display.
        /// </summary>
        Mathcad14TraceStyles TraceStyle { get; }
    }
}
