namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// One 2D plot axis. IsAutoGridded decides whether GridsNumber is used.
    /// </summary>
    public interface IMathcad14Plot2DAxis
    {
        /// <summary>
        /// The axis type.
        /// We are using the AXIS_TYPE argument from the Plot2D::AddAxis command
        /// </summary>
        Mathcad14AxesTypes AxisType { get; }

        /// <summary>
        /// Whether the axis is supposed to be drawn in a logarithmic scale.
        /// </summary>
        bool HasLogScale { get; }

        /// <summary>
        /// Whether the gridlines are supposed to be displayed.
        /// </summary>
        bool HasGridLines { get; }

        /// <summary>
        /// Whether the axis should have the lablels displayed.
        /// </summary>
        bool IsNumbered { get; }

        /// <summary>
        /// Whether the data that is plotted should format the chart.
        /// </summary>
        bool IsAutoScaled { get; }

        /// <summary>
        /// Whether the axis should display negative radii.
        /// </summary>
        bool ShowNegativeRadii { get; }

        /// <summary>
        /// Whether the points in the plot should have markers.
        /// </summary>
        bool ShowMarkers { get; }

        /// <summary>
        /// Whether the grids should have intervals that Mathcad determines.
        /// If true, then GridsNumber will be ignored.
        /// </summary>
        bool IsAutoGridded { get; }

        /// <summary>
        /// The number of gridlines that the user specified.
        /// This is ignored if IsAutoGridded is true.
        /// </summary>
        int GridsNumber { get; }

        /// <summary>
        /// Whether to show the specified title on the graph.
        /// </summary>
        bool ShowTitle { get; }

        /// <summary>
        /// The title of the axis.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The color of the gridlines.
        /// </summary>
        Mathcad14RgbColor GridColor { get; }

        /// <summary>
        /// The color of the data markers.
        /// </summary>
        Mathcad14RgbColor MarkerColor { get; }

        /// <summary>
        /// The lower limit of the axis as a postscript string.
        /// </summary>
        XmlElement LowerLimit { get; }

        /// <summary>
        /// Whether the user set a custom number for the lower bounds.
        /// </summary>
        bool IsDefaultLowerLimit { get; }

        /// <summary>
        /// The upper limit of the axis as a postscript string.
        /// </summary>
        XmlElement UpperLimit { get; }

        /// <summary>
        /// Whether the user set a custom number for the upper bounds.
        /// </summary>
        bool IsDefaultUpperLimit { get; }

        /// <summary>
        /// The first marker that is placed on the axis.
        /// </summary>
        XmlElement Marker1 { get; }

        /// <summary>
        /// The second marker that is placed on the axis.
        /// </summary>
        XmlElement Marker2 { get; }

        /// <summary>
        /// This is the list of axis expresions and their traces that are to be placed
        /// on this axis.
        /// </summary>
        List<IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces { get; }
    }
}
